using System.IO.Ports;

namespace Lorledor
{
    /// <summary>
    /// Maps the stop-bit and parity codes of the settings combos to the SerialPort enums. The codes
    /// are the enums' own values: stop bits 1 One, 2 Two, 3 OnePointFive; parity 0 None, 1 Odd,
    /// 2 Even.
    /// </summary>
    public class enumPortPara
    {
        public static StopBits GetStopBits(int value)
        {
            return (StopBits)value;
        }

        public static Parity GetParity(int value)
        {
            return (Parity)value;
        }
    }
}
