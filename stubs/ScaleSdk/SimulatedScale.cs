// Stand-ins for the vendor libraries of the FreshWay, RM5800 and Wintec343 scales, with only the
// members Lorledor calls. Each drives a simulated scale whose state a test sets through Scale.
using System.Globalization;
using System.Text;

public class SimulatedScale
{
    // What read_standard returns: 240 a reading, -1 underload, -2 overload, anything else a failure.
    public int Result = 240;

    // Status bits of a reading: 1 stable, 2 zero, 4 tare.
    public byte Status;

    public decimal Weight;

    public int DrawerOpened;

    // A reading: data[0] the status bits, bytes 1 on the weight as text.
    public int ReadStandard(byte[] data)
    {
        if (this.Result != 240)
        {
            return this.Result;
        }
        data[0] = this.Status;
        string text = this.Weight.ToString("0.000", CultureInfo.InvariantCulture);
        Encoding.ASCII.GetBytes(text, 0, text.Length, data, 1);
        return this.Result;
    }

    public void Zero()
    {
        this.Weight = 0;
        this.Status |= 2;
    }
}

public static class ToledoFreshWay
{
    public static readonly SimulatedScale Scale = new SimulatedScale();

    public static int read_standard(byte[] data)
    {
        return Scale.ReadStandard(data);
    }

    public static void send_zero()
    {
        Scale.Zero();
    }

    public static void OpenCashDrawerEx()
    {
        Scale.DrawerOpened++;
    }
}

public static class DigiRM5800
{
    public static readonly SimulatedScale Scale = new SimulatedScale();

    public static int read_standard(byte[] data)
    {
        return Scale.ReadStandard(data);
    }

    public static void OpenCashDrawerEx()
    {
        Scale.DrawerOpened++;
    }
}

public static class Wintec343
{
    public static readonly SimulatedScale Scale = new SimulatedScale();

    public static void OpenCashDrawerEx()
    {
        Scale.DrawerOpened++;
    }
}
