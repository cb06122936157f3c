// Stand-in for the PS1X scale's vendor library, with only the members Lorledor calls. It talks to
// the scale over the serial port that openport names: GetWeight returns what the scale has sent.
using System;
using System.IO.Ports;

namespace AclasPs1x_CSharp
{
    public class AclasPS1X
    {
        private static SerialPort port;

        public static void CreateComm()
        {
            port = new SerialPort();
        }

        public static bool openport(string portName, int rate)
        {
            try
            {
                port.PortName = portName;
                port.BaudRate = rate;
                port.Open();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static string GetWeight()
        {
            // Mono's ReadExisting waits for a byte when none has come, so nothing sent reads as "".
            return port.BytesToRead > 0 ? port.ReadExisting() : "";
        }

        public static void closeport()
        {
            port.Close();
        }

        public static void destoryComm()
        {
            port.Dispose();
            port = null;
        }
    }
}
