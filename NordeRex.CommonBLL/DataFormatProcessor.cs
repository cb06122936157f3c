using System;
using System.Collections.Generic;

namespace NordeRex.CommonBLL
{
    /// <summary>
    /// 数据格式转换的辅助类
    /// </summary>
    public class DataFormatProcessor
    {
        public static int StringToInt(string data, int defaultval)
        {
            int ret;
            return int.TryParse(data, out ret) ? ret : defaultval;
        }

        /// <summary>
        /// Splits data on separator and appends the pieces to list; with excludeempty, pieces that
        /// are empty or white space are left out. False when data is null.
        /// </summary>
        public static bool StringToList(string data, string separator, ref List<string> list, bool excludeempty)
        {
            if (data == null)
                return false;

            foreach (string item in data.Split(new string[] { separator }, StringSplitOptions.None))
            {
                if (excludeempty && item.Trim().Length < 1)
                    continue;
                list.Add(item);
            }
            return true;
        }
    }
}
