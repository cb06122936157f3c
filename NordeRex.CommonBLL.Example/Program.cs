using System;
using System.Collections.Generic;
using System.IO;
using NordeRex.CommonBLL;

namespace NordeRex.CommonBLL.Example
{
    // Writes INI values and a multiline block into the file it is given, then reads them back.
    public class Program
    {
        public static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : "example.ini";
            // ConfigProcessor writes only into an existing file, and a block needs its section.
            File.WriteAllText(file, "[Shop]" + Environment.NewLine);

            ConfigProcessor.Write_String(file, "Shop", "Name", "Corner shop");
            ConfigProcessor.Write_Int(file, "Shop", "Tills", 3);
            ConfigProcessor.Write_Boolean(file, "Shop", "Open", true);
            ConfigProcessor.WriteMultilineContent(file, "Shop", "Notes", new List<string> { "first line", "second line" });

            Console.WriteLine("Name  = " + ConfigProcessor.Read_String(file, "Shop", "Name", ""));
            Console.WriteLine("Tills = " + ConfigProcessor.Read_Int(file, "Shop", "Tills", 0));
            Console.WriteLine("Open  = " + ConfigProcessor.Read_Boolean(file, "Shop", "Open", false));
            List<string> notes = null;
            ConfigProcessor.ReadMultilineContent(file, "Shop", "Notes", ref notes);
            Console.WriteLine("Notes = " + string.Join(" | ", notes));
        }
    }
}
