using System;
using System.IO;
using System.Windows.Forms;

namespace Lorledor
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // FormSetting saves comfig.xml into this folder and does not create it.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\lorledor");
            Application.Run(new FormMain());
        }
    }
}
