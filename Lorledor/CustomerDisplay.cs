using System.IO.Ports;
using System.Text;

namespace Lorledor
{
    /// <summary>
    /// The lamp lit beside the number on the customer display; Clear blanks the display.
    /// </summary>
    public enum CustomerDispiayType
    {
        Price,
        Total,
        Recive,
        Change,
        Clear
    }

    /// <summary>
    /// Drives a serial LED customer display: ESC s n lights the Price, Total, Recive or Change lamp
    /// (n = '1' to '4'), ESC Q A followed by the digits and CR shows the number, and CLR (0x0C)
    /// clears the display.
    /// </summary>
    public class CustomerDisplay
    {
        public CustomerDisplay(string port, int rate, StopBits stopBits, int dataBits)
        {
            this.serialPort = new SerialPort(port, rate, Parity.None, dataBits, stopBits);
        }

        public CustomerDispiayType DispiayType { get; set; }

        /// <summary>
        /// Shows data with the lamp of DispiayType; the port is opened on first use.
        /// </summary>
        public void DisplayData(string data)
        {
            if (!this.serialPort.IsOpen)
            {
                this.serialPort.Open();
            }
            CustomerDisplay.DisplayData(this.serialPort, this.DispiayType, data);
        }

        public static void DisplayData(SerialPort port, CustomerDispiayType type, string data)
        {
            string command = "\f";
            if (type != CustomerDispiayType.Clear)
            {
                command = "\u001bs" + (char)('1' + (int)type) + "\u001bQA" + data + "\r";
            }
            byte[] bytes = Encoding.ASCII.GetBytes(command);
            port.Write(bytes, 0, bytes.Length);
        }

        private SerialPort serialPort;
    }
}
