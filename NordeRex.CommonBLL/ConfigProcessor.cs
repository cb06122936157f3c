/*
 * Reads and writes settings in INI-style files. Single values go through the Windows
 * profile-string API in Read_String and Write_String, and the typed readers and writers convert
 * around those two, falling back to the caller's default. Multiline blocks are stored as
 * <name>...</name> tag pairs after a [section] header and are found by scanning the whole file
 * text instead of using the API. The List overloads split or join lines on Environment.NewLine
 * around the string overloads that do the file work.
 */
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NordeRex.CommonBLL
{
    ////////////////////////////////////////////////////////
    /// 说明：操作.ini文件参数的类
    ////////////////////////////////////////////////////////
    public class ConfigProcessor
    {
        /// <summary>
        /// Used both as the StringBuilder capacity and as the size passed to
        /// GetPrivateProfileString, so the API copies at most this many characters and longer
        /// values come back cut short.
        /// </summary>
        public const int MaxValueStringLength = 4096;

        [DllImport("kernel32")]
        private static extern int WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defaultstr, StringBuilder retVal, int size, string filePath);

        public static string Read_String(string filename, string section, string key, string defaultval)
        {
            string ret = defaultval;
            // A missing file returns the default without calling the API.
            if (!FileProcessor.FileExist(filename))
                return ret;

            StringBuilder keyValue = new StringBuilder(MaxValueStringLength);
            // The API's own default is an empty string, so a missing key returns length 0. A key
            // with an empty value also returns 0, so both cases give defaultval.
            int length = GetPrivateProfileString(section, key, string.Empty, keyValue, MaxValueStringLength, filename);
            bool isExistValue = length == 0 ? false : true;
            if (isExistValue)
            {
                ret = keyValue.ToString();
            }
            
            return ret;
        }

        public static int Read_Int(string filename, string section, string key, int defaultval)
        {
            int ret = defaultval;

            // The default is passed on in text form so a missing key falls back to the same
            // number, and StringToInt gets defaultval as its fallback for text it cannot convert.
            string value = Read_String(filename, section, key, defaultval.ToString());
            ret = DataFormatProcessor.StringToInt(value, defaultval);
            return ret;
        }

        public static bool Read_Boolean(string filename, string section, string key, bool defaultval)
        {
            int paraval = defaultval == true ? 1 : 0;

            int value = Read_Int(filename, section, key, paraval);
            // Only exactly 1 counts as true; a stored "2" or "-1" reads as false.
            bool ret = value == 1 ? true : false;
            return ret;
        }

        public static double Read_Double(string filename, string section, string key, double defaultval)
        {
            string keyval = Read_String(filename, section, key, defaultval.ToString());

            double result = 0;
            // Text that does not parse as a double, such as "abc", gives defaultval instead of 0.
            return double.TryParse(keyval, out result) ? result : defaultval;
        }

        public static bool Write_String(string filename, string section, string key, string paraval)
        {
            // A missing file makes the write return false without calling the API.
            if (!FileProcessor.FileExist(filename))
                return false;

            int ret = WritePrivateProfileString(section, key, paraval, filename);
            // The API returns zero on failure, which maps to false.
            return ret == 0 ? false : true;
        }

        public static bool Write_Int(string filename, string section, string key, int paraval)
        {
            string val = paraval.ToString();
            bool ret = Write_String(filename, section, key, val);
            return ret;
        }

        public static bool Write_Boolean(string filename, string section, string key, bool paraval)
        {
            // Writes "1" or "0", the two values Read_Boolean tells apart.
            string val = paraval == true ? "1" : "0";
            bool ret = Write_String(filename, section, key, val);
            return ret;
        }

        public static bool ReadMultilineContent(string filename, string section, string nodename, bool asutf8, ref List<string> strlist, bool excludeempty = true)
        {
            string strdata = string.Empty;
            bool ret = ReadMultilineContent(filename, section, nodename, asutf8, ref strdata, excludeempty);
            if (!ret)
                return false;

            // The caller's list is replaced only after the block was read, so on failure it keeps
            // its old contents.
            strlist = new List<string>();
            ret = DataFormatProcessor.StringToList(strdata, System.Environment.NewLine, ref strlist, excludeempty);
            return ret;
        }

        public static bool ReadMultilineContent(string filename, string section, string nodename, ref List<string> strlist, bool excludeempty = true)
        {
            string strdata = string.Empty;
            bool ret = ReadMultilineContent(filename, section, nodename, ref strdata, excludeempty);
            if (!ret)
                return false;

            strlist = new List<string>();
            ret = DataFormatProcessor.StringToList(strdata, System.Environment.NewLine, ref strlist, excludeempty);
            return ret;
        }

        public static bool ReadMultilineContent(string filename, string section, string nodename, bool asutf8, ref string strdata, bool excludeempty = true)
        {
            string fileStrdata = string.Empty;
            bool ret = FileProcessor.ReadFileString(filename, out fileStrdata, asutf8);
            if (!ret)
                return false;

            // Each search starts after the previous match but is not limited to the section, so a
            // tag found after a later section header is still used.
            string sectionFormated = "[" + section + "]";
            string nodeheadFormated = "<" + nodename + ">";
            string nodetailFormated = "</" + nodename + ">";

            int section_start_index = fileStrdata.IndexOf(sectionFormated);
            if (section_start_index < 0)
                return false;

            int nodehead_start_index = fileStrdata.IndexOf(nodeheadFormated, section_start_index + sectionFormated.Length);
            if (nodehead_start_index < 0)
                return false;

            // The closing tag is looked for right after the opening one, so an empty block ends
            // at its own closing tag.
            int data_end_index = fileStrdata.IndexOf(nodetailFormated, nodehead_start_index + nodeheadFormated.Length);
            if (data_end_index < 0)
                return false;

            // Content begins right after the opening tag. For "<n></n>" the start equals the end
            // index, datalen is 0 and the method returns false even when excludeempty is false.
            int data_start_index = nodehead_start_index + nodeheadFormated.Length;
            int datalen = data_end_index - data_start_index;
            if (datalen < 1)
                return false;

            strdata = fileStrdata.Substring(data_start_index, datalen);
            // Trimming removes the line breaks next to the tags, so a block written by the List
            // overload comes back without its leading newline.
            strdata = strdata.Trim();

            bool isemptydocument = strdata.Length < 1 ? true : false;
            // A block of only whitespace returns false when excludeempty is true; otherwise it
            // returns true with strdata set to an empty string.
            if (isemptydocument && excludeempty)
                return false;

            return true;
        }

        public static bool ReadMultilineContent(string filename, string section, string nodename, ref string strdata, bool excludeempty = true)
        {
            // Reads the file as non-UTF-8 by passing false for asutf8.
            bool ret = ReadMultilineContent(filename, section, nodename, false, ref strdata, excludeempty);
            return ret;
        }

        /// <summary>
        /// Tags are looked up after the section header, as ReadMultilineContent does; a missing
        /// section returns false.
        /// </summary>
        public static bool WriteMultilineContent(string filename, string section, string nodename, string strdata)
        {
            string filedata = string.Empty;
            bool ret = FileProcessor.ReadFileString(filename, out filedata, false);
            if (!ret)
                return false;

            string nodeheadFormated = "<" + nodename + ">";
            string nodetailFormated = "</" + nodename + ">";

            string sectionFormated = "[" + section + "]";
            int section_start_index = filedata.IndexOf(sectionFormated);

            // An existing block is replaced only when both tags are found after the section
            // header and the opening tag comes first.
            int nodehead_start_index = section_start_index < 0 ? -1 : filedata.IndexOf(nodeheadFormated, section_start_index);
            int nodetail_start_index = nodehead_start_index < 0 ? -1 : filedata.IndexOf(nodetailFormated, nodehead_start_index);

            string head_data = string.Empty;
            string tail_data = string.Empty;

            // 如果文件中已经存在这个节点
            if (nodehead_start_index > -1 && nodetail_start_index > -1 && nodehead_start_index < nodetail_start_index)
            {
                // The old content between the tags is dropped: head keeps everything before the
                // opening tag and tail everything after the closing tag.
                head_data = filedata.Substring(0, nodehead_start_index);
                tail_data = filedata.Substring(nodetail_start_index + nodetailFormated.Length);
            }
            // 如果文件中不存在这个节点
            else
            {
                // With no block found the new one is inserted right after the header. For
                // "[S]\r\nk=1", head becomes "[S]\r\n" and tail "\r\nk=1", giving
                // "[S]\r\n<n>data</n>\r\nk=1".
                if (section_start_index < 0)
                {
                    return false;
                }

                // 把头部信息，节点写到文件内容中
                head_data = filedata.Substring(0, section_start_index + sectionFormated.Length);
                head_data += System.Environment.NewLine;
                tail_data = filedata.Substring(section_start_index + sectionFormated.Length);
            }

            // 合并数据
            filedata = head_data + nodeheadFormated + strdata + nodetailFormated + tail_data;

            // 写数据到磁盘
            ret = FileProcessor.WriteFileString(filename, filedata, true);

            return ret;
        }

        public static bool WriteMultilineContent(string filename, string section, string nodename, List<string> strlist)
        {
            // 2048 is only the starting capacity; the builder grows as needed.
            StringBuilder strBuild = new StringBuilder(2048);
            string strdata = string.Empty;

            if (strlist != null && strlist.Count > 0)
            {
                // The leading newline puts each item on its own line. ["a","b"] gives
                // "\r\na\r\nb\r\n", written as "<n>\r\na\r\nb\r\n</n>". A null or empty list
                // writes "<n></n>", which the readers treat as no content.
                strBuild.Append(System.Environment.NewLine);
                for (int i = 0; i < strlist.Count; i++)
                {
                    strBuild.Append(strlist[i]);
                    strBuild.Append(System.Environment.NewLine);
                }
                strdata = strBuild.ToString();
            }
            
            bool ret = WriteMultilineContent(filename, section, nodename, strdata);
            return ret;
        }
    }
}
