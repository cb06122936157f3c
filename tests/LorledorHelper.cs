using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Lorledor.Tests
{
    // The program's settings folder, moved to a temporary home before any form reads its path, and
    // the comfig.xml files that the tests write and read there. The home is also the current
    // folder, where the other-version screen keeps its own comfig.xml.
    public static class LorledorHome
    {
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "lorledor-home-" + Guid.NewGuid().ToString("N"));

        public static readonly string Config = Path.Combine(Dir, "lorledor", "comfig.xml");

        public const string DefaultUrl = "https://cashier.example/admin/cashier";

        static LorledorHome()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Dir);
            Directory.CreateDirectory(Path.GetDirectoryName(Config));
            Environment.CurrentDirectory = Dir;
        }

        // Writes comfig.xml with the given Name=value settings.
        public static void Write(params string[] settings)
        {
            XElement appsetting = new XElement("Appsetting", settings.Select(s => new XElement(s.Split('=')[0], s.Substring(s.IndexOf('=') + 1))));
            new XDocument(new XElement("comfig", appsetting)).Save(Config);
        }

        public static Dictionary<string, string> Read()
        {
            return XDocument.Load(Config).Root.Element("Appsetting").Elements().ToDictionary(e => e.Name.LocalName, e => e.Value);
        }

        public static void Delete()
        {
            File.Delete(Config);
        }

        public static object Field(object owner, string name)
        {
            Type type = owner as Type ?? owner.GetType();
            return type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(owner is Type ? null : owner);
        }

        // The settings screen as the main window opens it, shown without blocking the test.
        public static FormSetting OpenSettings(FormMain main, List<string> boxes = null)
        {
            FormSetting settings = new FormSetting(main);
            List<string> shown = UiHelper.CatchBoxes(() => settings.Show());
            if (boxes != null)
            {
                boxes.AddRange(shown);
            }
            return settings;
        }
    }
}
