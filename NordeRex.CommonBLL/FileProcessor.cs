using System;
using System.IO;
using System.Text;

namespace NordeRex.CommonBLL
{
    /// <summary>
    /// 文件读写的辅助类
    /// </summary>
    public class FileProcessor
    {
        public static bool FileExist(string filename)
        {
            return File.Exists(filename);
        }

        /// <summary>
        /// Reads the whole file as UTF-8, or in the system code page when asutf8 is false; false
        /// when the file cannot be read.
        /// </summary>
        public static bool ReadFileString(string filename, out string data, bool asutf8)
        {
            data = string.Empty;
            try
            {
                data = File.ReadAllText(filename, asutf8 ? Encoding.UTF8 : Encoding.Default);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the whole file as UTF-8 (with its byte order mark), or in the system code page
        /// when asutf8 is false; false when the file cannot be written.
        /// </summary>
        public static bool WriteFileString(string filename, string data, bool asutf8)
        {
            try
            {
                File.WriteAllText(filename, data, asutf8 ? Encoding.UTF8 : Encoding.Default);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The file name without its folder and extension, e.g. "C:\App\run.exe" gives "run".
        /// </summary>
        public static string GetPureFileNameNoSuffix(string filename)
        {
            string name = filename.Substring(filename.LastIndexOfAny(new char[] { '\\', '/' }) + 1);
            int dot = name.LastIndexOf('.');
            return dot > 0 ? name.Substring(0, dot) : name;
        }
    }
}
