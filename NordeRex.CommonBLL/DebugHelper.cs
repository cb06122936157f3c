/*
 * Writes a message to the console, by default headed by the local time, with a blank line after
 * it.
 */
using System;


namespace NordeRex.CommonBLL
{
    public class DebugHelper
    {
        public static void Print(string msg,bool showtime=true)
        {
            if (showtime)
            {
                msg = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n" + msg;
            }
            Console.WriteLine(msg + "\r\n");
        }
    }
}
