/*
 * Starts the pair script in a private temporary folder and reads two lines of its output. It then
 * opens the device end at 9600 baud, so a test can write to the program and read what it sends.
 * Dispose closes that end, stops the script's process and removes the folder, so Port is unusable
 * afterwards.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Lorledor.Tests
{
    // A serial cable from stubs/serial/pty-pair.sh: Port is the end the program opens; the test
    // plays the device at the other end.
    public sealed class PtyPair : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "pty-" + Guid.NewGuid().ToString("N"));
        private readonly Process socat;
        private readonly SerialPort device;

        public PtyPair()
        {
            Directory.CreateDirectory(dir);
            Port = Path.Combine(dir, "port");
            ProcessStartInfo start = new ProcessStartInfo("sh", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pty-pair.sh") + " " + Port + " " + Path.Combine(dir, "device"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            socat = Process.Start(start);
            // The first output line is skipped and the second names the device end. Each ReadLine
            // blocks until the script has printed that line.
            socat.StandardOutput.ReadLine();
            // ISO-8859-1 maps each char to one byte, so text the test writes reaches the program
            // byte for byte, including 0x80 to 0xFF.
            device = new SerialPort(socat.StandardOutput.ReadLine(), 9600) { ReadTimeout = 5000, Encoding = Encoding.GetEncoding("ISO-8859-1") };
            device.Open();
        }

        public string Port { get; private set; }

        public void Write(string text)
        {
            device.Write(text);
        }

        // Reads count bytes that the program sent.
        public byte[] Read(int count)
        {
            byte[] bytes = new byte[count];
            for (int done = 0; done < count;)
            {
                // Read may return fewer bytes than asked for, so the loop resumes at done. Any
                // read throws a TimeoutException after 5 s of silence.
                done += device.Read(bytes, done, count - done);
            }
            return bytes;
        }

        public int Pending()
        {
            // Waits so that bytes still in flight are counted; a check made right after a write
            // could read 0.
            Thread.Sleep(100);
            return device.BytesToRead;
        }

        public void Dispose()
        {
            device.Close();
            // Waits for the script to exit so that the folder holding the port links is deleted
            // only afterwards.
            Process.Start("kill", socat.Id.ToString()).WaitForExit();
            socat.WaitForExit();
            Directory.Delete(dir, true);
        }
    }
}
