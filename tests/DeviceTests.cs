/*
 * Drives the device tests of the settings screens end to end. A serial device is faked with a
 * PtyPair whose Port the form opens, and library-driven scales are faked with shared
 * SimulatedScale objects. Settings opens the screen with a model and port, and StartWeighTest also
 * presses the weigh test and requires that no box appears. Feed pushes device text in chunks and
 * then invokes the form's private receive handler by reflection, and Shown reads back the weigh
 * box lines. DisplaySteps builds the exact bytes a display test must send, so the display end can
 * be compared byte for byte.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static Lorledor.Tests.UiHelper;

namespace Lorledor.Tests
{
    // The settings screens' device tests, each against its own pty pair standing in for the cable.
    public class DeviceTests
    {
        /// <summary>
        /// The owner of every settings screen in one test; xUnit makes a new one for each test.
        /// </summary>
        private readonly FormMain main;

        public DeviceTests()
        {
            // Removes the stored settings first, so each screen opens with its defaults.
            LorledorHome.Delete();
            main = new FormMain();
        }

        private FormSetting Settings(string model, string port)
        {
            FormSetting settings = LorledorHome.OpenSettings(main);
            // The model is picked by value, so a model string must match one of the combo's
            // values.
            Find<ComboBox>(settings, "cb_weighs").SelectedValue = model;
            Find<ComboBox>(settings, "t_port").Text = port;
            return settings;
        }

        private FormSetting StartWeighTest(string model, string port)
        {
            FormSetting settings = Settings(model, port);
            // An empty box list shows the port opened and the test started without an error
            // message.
            Assert.Empty(CatchBoxes(() => Click(settings, "btnWeightTest")));
            return settings;
        }

        private static void Click(Control form, string button)
        {
            Find<Button>(form, button).PerformClick();
        }

        // The weight box's lines after "打开串口成功", without their time stamps.
        private static string[] Shown(FormSetting settings)
        {
            // A line that ends in NULs loses its line break in Mono's TextBox.
            return Regex.Split(Find<TextBox>(settings, "showWeightBox").Text, @"(?:\r\n)?\[\d\d:\d\d:\d\d\.\d{3}\]   ").Skip(2)
                .Select(l => l.TrimEnd('\r', '\n', '\0')).ToArray();
        }

        // The scale end sends text in chunks; after each the program's DataReceived handler runs,
        // as Mono never raises that event itself.
        private static void Feed(FormSetting settings, PtyPair pair, string text, int chunk)
        {
            // The private serial port is read by field name; it must already be open, which a
            // started weigh test ensures.
            SerialPort port = (SerialPort)LorledorHome.Field(settings, "serialPortSetting");
            // The receive handler is private, so it is found by reflection with its exact name and
            // instance binding.
            MethodInfo handler = typeof(FormSetting).GetMethod("SerialPortDataReceive", BindingFlags.NonPublic | BindingFlags.Instance);
            for (int i = 0; i < text.Length; i += chunk)
            {
                // The last chunk may be shorter: 10 characters with chunk 7 give parts of 7 and 3.
                string part = text.Substring(i, Math.Min(chunk, text.Length - i));
                pair.Write(part);
                // Waits up to 100 times 20 ms, about two seconds, for the part to arrive at the
                // program end, and stops early once enough bytes are buffered.
                for (int wait = 0; port.BytesToRead < part.Length && wait < 100; wait++)
                {
                    Thread.Sleep(20);
                }
                // Runs the handler once per chunk, with the port as sender and no event arguments,
                // so a frame split across chunks tests how the form joins them.
                handler.Invoke(settings, new object[] { port, null });
            }
        }

        // What the display end receives from a display test of so many steps: the lamps in turn,
        // the digits so far (the last 14 at most), then a clear.
        private static string DisplaySteps(int steps)
        {
            StringBuilder sent = new StringBuilder();
            string digits = "";
            for (int i = 0; i < steps; i++)
            {
                digits += i % 10;
                // Step i lights lamp '1'+i%4 and appends i%10 to the digits. After 16 steps the
                // digits are "0123456789012345", and only the last 14, "23456789012345", are sent
                // with lamp '4'.
                sent.Append("\x1bs" + (char)('1' + i % 4) + "\x1bQA" + digits.Substring(Math.Max(0, digits.Length - 14)) + "\r");
            }
            return sent.Append("\f").ToString();
        }

        /// <summary>
        /// Each row gives a model, the raw text its scale sends and the expected lines joined by
        /// '|'. The expected lines are not always the frames word for word: text before the first
        /// separator, leading control bytes and some trailing characters do not show.
        /// </summary>
        [Theory]
        [InlineData("ACS-30", "9\n\r0.451\n\r0.452\n\r0.453", "0.451|0.452|0.453")]
        [InlineData("ACS-30-1", "\n\rST,GS,+  1.251kg    \n\rST,GS,+  1.252kg    \n\rST,GS,+  1.253kg    ", "ST,GS,+  1.251kg    |ST,GS,+  1.252kg    |ST,GS,+  1.253kg    ")]
        [InlineData("VIVA4211", "\x02W 0.301kg P 12.50 T 03.76\x02W 0.302kg P 12.50 T 03.77\x02W 0.303kg P 12.50 T 03.79", "W 0.301kg P 12.50 T 03.76|W 0.302kg P 12.50 T 03.77|W 0.303kg P 12.50 T 03.79")]
        [InlineData("WINTEC343", "\r\nST,NT,+   0.820 kg\r\nST,NT,+   0.830 kg\r\nST,NT,+   0.840 kg", "ST,NT,+   0.820 kg|ST,NT,+   0.830 kg|ST,NT,+   0.840 kg")]
        [InlineData("MS1500", "\r\nS  +   2.010 kg\r\nS  +   2.020 kg\r\nS  +   2.030 kg", "S  +   2.010 kg|S  +   2.020 kg|S  +   2.030 kg")]
        [InlineData("PBX-OS2X", "\x01\x02S 0.610kg ABCD\x01\x02S 0.620kg ABCD\x01\x02S 0.630kg ABCD", "S 0.610kg |S 0.620kg |S 0.630kg ")]
        [InlineData("TY-1518", "1.230\n\r1.240\n\r", "1.230|1.240")]
        public void WeighTestShowsTheFramesOfEachScaleFamily(string model, string frames, string lines)
        {
            using (PtyPair pair = new PtyPair())
            {
                FormSetting settings = StartWeighTest(model, pair.Port);
                // Chunks of 7 characters split frames in the middle, so a line must appear only
                // once the handler has gathered a whole frame.
                Feed(settings, pair, frames, 7);
                Assert.Equal(lines.Split('|'), Shown(settings));
                settings.Close();
            }
        }

        /// <summary>
        /// Each row sends frames of a different family from the selected model and expects the
        /// matching error text in the first shown line.
        /// </summary>
        [Theory]
        [InlineData("VIVA4211", "W 0.301kg P 12.50 T 3.76\r\nW 0.302kg P 12.50 T 3.77\r\nW 0.303", "通讯称设置与实际称型号或通讯模式不符")]
        [InlineData("ACS-30", "\n\rST,GS,+  1.251kg    \n\rST,GS,+  1.252kg    ", "请在软件上选择大华ACS-30Ab(RS232-1)")]
        [InlineData("ACS-30-1", "\n\r0.451\n\r0.452\n\r0.453\n\r0.454\n\r0.455\n\r0.456\n\r0.457", "请在软件上选择大华ACS-30Ab(RS232-2)")]
        public void WeighTestShowsAMismatchOnceAndCloseRestoresTheForm(string model, string frames, string error)
        {
            using (PtyPair pair = new PtyPair())
            {
                // Settings is used instead of StartWeighTest because the framing is changed before
                // the test starts.
                FormSetting settings = Settings(model, pair.Port);
                int width = settings.Width;
                Find<ComboBox>(settings, "t_stopbyte").Text = "2";
                Find<ComboBox>(settings, "t_parity").Text = "1";
                Click(settings, "btnWeightTest");
                SerialPort port = (SerialPort)LorledorHome.Field(settings, "serialPortSetting");
                // The combo texts are used as enum values: "2" gives StopBits.Two and "1" gives
                // Parity.Odd.
                Assert.Equal(StopBits.Two, port.StopBits);
                Assert.Equal(Parity.Odd, port.Parity);
                // Starting the test widens the form by 266 pixels and locks the model choice until
                // the test closes.
                Assert.Equal(width + 266, settings.Width);
                Assert.False(Find<ComboBox>(settings, "cb_weighs").Enabled);

                Feed(settings, pair, frames, 60);
                string shown = Find<TextBox>(settings, "showWeightBox").Text;
                // Feeding the same frames a second time must leave the box unchanged, so the
                // mismatch is reported only once.
                Feed(settings, pair, frames, 60);
                Assert.Equal(shown, Find<TextBox>(settings, "showWeightBox").Text);
                string[] lines = Shown(settings);
                // The report is three lines: the error, a hex dump and an ASCII dump of what
                // arrived.
                Assert.Equal(3, lines.Length);
                Assert.StartsWith("错误：", lines[0]);
                Assert.Contains(error, lines[0]);
                Assert.StartsWith("[HEX]   ", lines[1]);
                Assert.StartsWith("[ASCII] ", lines[2]);
                // Takes the 14 characters after the 8-character "[ASCII] " prefix and checks they
                // occur in the sent frames.
                Assert.Contains(lines[2].Substring(8, 14), frames);

                Click(settings, "closeWeighTest");
                // Closing undoes the start: the width is restored, the box is hidden, the model
                // choice is enabled again and the port is closed.
                Assert.Equal(width, settings.Width);
                Assert.False(Find<TextBox>(settings, "showWeightBox").Visible);
                Assert.True(Find<ComboBox>(settings, "cb_weighs").Enabled);
                Assert.False(port.IsOpen);
                settings.Close();
            }
        }

        [Fact]
        public void SendCommandWritesGB2312AndPS1XShowsTheWeightItRead()
        {
            using (PtyPair pair = new PtyPair())
            {
                FormSetting settings = StartWeighTest("ACS-30", pair.Port);
                // The command mixes one ASCII letter with one Chinese character to check the
                // encoding used on the wire.
                Find<TextBox>(settings, "t_command").Text = "P重";
                Click(settings, "sendCommand");
                // Three bytes for two characters show that the non-ASCII character was sent as two
                // bytes.
                Assert.Equal(new byte[] { 0x50, 0xD6, 0xD8 }, pair.Read(3));
                // Sending adds one confirmation line that echoes the command.
                Assert.Equal(new[] { "成功发送指令P重" }, Shown(settings));
                Click(settings, "closeWeighTest");

                Find<ComboBox>(settings, "cb_weighs").SelectedValue = "PS1X";
                Click(settings, "btnWeightTest");
                // The weight text is written before the command and given 200 ms to arrive, so the
                // first send finds it waiting.
                pair.Write("1.235kg");
                Thread.Sleep(200);
                Click(settings, "sendCommand");
                Click(settings, "sendCommand");
                // The first send shows the buffered weight; the second finds nothing left and
                // reports an empty return value.
                Assert.Equal(new[] { "1.235kg", "错误:返回值为[],请选择正确的通讯称" }, Shown(settings));
                Click(settings, "closeWeighTest");
                // The static flag is read through the type, and closing the test must leave it at
                // 0.
                Assert.Equal(0, LorledorHome.Field(typeof(FormSetting), "__ps1xflag"));
                settings.Close();
            }
        }

        [Fact]
        public void FreshWayAndRM5800ShowTheirStatusAndFreshWayZeroes()
        {
            // An empty port is enough, because this model is reached through its library and not
            // through a serial port.
            FormSetting settings = StartWeighTest("TOLEDO-FreshWay", "");
            // The simulated scale is static and shared, so this test sets every value it relies
            // on.
            SimulatedScale scale = ToledoFreshWay.Scale;
            scale.Weight = 1.25m;
            // Status combines bits 1 and 4. With weight 1.25 the first send shows a status line
            // followed by the weight as "1.250".
            scale.Status = 1 | 4;
            Click(settings, "sendCommand");
            // Each result value then adds one line, matching the last three expected entries in
            // order.
            foreach (int result in new[] { -1, -2, 7 })
            {
                scale.Result = result;
                Click(settings, "sendCommand");
            }
            // This result is set before the clear button is used; only the lines already shown are
            // checked next.
            scale.Result = 240;
            Assert.Equal(new[] { "稳定非零位有皮重", "1.250", "欠载", "过载", "失败" }, Shown(settings));

            // The clear button asks for confirmation, and answering No leaves the weight as it
            // was.
            Assert.Equal(new[] { "清零后，当前重量将置为零，请谨慎操作。确认是否清零？" }, CatchBoxes(() => Click(settings, "clearShowWeighScreen"), DialogResult.No));
            Assert.Equal(1.25m, scale.Weight);
            CatchBoxes(() => Click(settings, "clearShowWeighScreen"), DialogResult.Yes);
            // Answering Yes sets the simulated weight to zero.
            Assert.Equal(0m, scale.Weight);
            Click(settings, "closeWeighTest");

            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "RM5800-AD2000";
            // A different status value on the second library scale gives a different status line
            // as the first shown entry.
            DigiRM5800.Scale.Status = 2;
            Click(settings, "btnWeightTest");
            Click(settings, "sendCommand");
            Assert.Equal("动态零位无皮重", Shown(settings)[0]);
            settings.Close();
        }

        [Fact]
        public void CustomerDisplayTestSendsTheTenStepsAndClears()
        {
            using (PtyPair pair = new PtyPair())
            {
                FormSetting settings = Settings("None", "");
                // The display settings take effect only with the display checkbox on.
                Find<CheckBox>(settings, "Cst_LED_Screen").Checked = true;
                Find<ComboBox>(settings, "cst_port").Text = pair.Port;
                Button test = Find<Button>(settings, "btnCstTest");

                // A rate that is no number is shown in a box from the worker, and the button comes back.
                Find<ComboBox>(settings, "cst_rate").Text = "";
                test.PerformClick();
                List<string> boxes = new List<string>();
                // Polls up to 100 times, sleeping 50 ms and pumping messages each time, so that
                // work queued for the UI thread can run and its box be caught.
                for (int wait = 0; boxes.Count == 0 && wait < 100; wait++)
                {
                    boxes = CatchBoxes(() => { Thread.Sleep(50); Application.DoEvents(); });
                }
                // Single also requires that exactly one box appeared.
                Assert.Contains("FormatException", boxes.Single());
                Assert.True(test.Enabled);

                Find<ComboBox>(settings, "cst_rate").Text = "2400";
                test.PerformClick();
                // The button stays disabled while the worker sends the steps.
                Assert.False(test.Enabled);

                string expected = DisplaySteps(10);
                // Reads exactly the bytes of ten steps plus the clear, so any difference in order,
                // lamp or digits fails.
                Assert.Equal(expected, Encoding.ASCII.GetString(pair.Read(expected.Length)));
                // Waits up to about two seconds for the worker to finish and enable the button
                // again.
                for (int wait = 0; !test.Enabled && wait < 100; wait++)
                {
                    Thread.Sleep(20);
                }
                Assert.True(test.Enabled);
                settings.Close();
            }
        }

        [Fact]
        public void CashDrawerOpensOnItsPortOrThroughTheScaleLibrary()
        {
            using (PtyPair pair = new PtyPair())
            {
                FormSetting settings = Settings("None", "");
                Find<CheckBox>(settings, "cashBoxCheck").Checked = true;
                Find<ComboBox>(settings, "cashbox_port").Text = pair.Port;
                Click(settings, "btnOpenCashBox");
                // With no scale model selected, the drawer command is written to the drawer port
                // itself.
                Assert.Equal(new byte[] { 27, 112, 0, 69, 69 }, pair.Read(5));

                SimulatedScale[] scales = { DigiRM5800.Scale, ToledoFreshWay.Scale, Wintec343.Scale };
                // The counters are static and shared with other tests, so the values before are
                // captured and only the increase is compared.
                int[] opened = scales.Select(scale => scale.DrawerOpened).ToArray();
                foreach (string model in new[] { "RM5800-AD2000", "TOLEDO-FreshWay", "WINTEC343" })
                {
                    Find<ComboBox>(settings, "cb_weighs").SelectedValue = model;
                    Click(settings, "btnOpenCashBox");
                }
                // Each library model opens its own scale's drawer exactly once.
                Assert.Equal(opened.Select(n => n + 1), scales.Select(scale => scale.DrawerOpened));
                // Nothing reaches the drawer port while a library model is selected, even though
                // the drawer port is still set.
                Assert.Equal(0, pair.Pending());
                settings.Close();
            }
        }

        [Fact]
        public void OtherVersionScreenSendsTheWeighCommandAndTestsTheDisplay()
        {
            using (PtyPair scale = new PtyPair())
            using (PtyPair display = new PtyPair())
            {
                // This screen is a separate class in another namespace, so it is built and shown
                // directly rather than through the helper.
                lorledor.FormSetting settings = new lorledor.FormSetting(main);
                // Boxes shown while the screen loads are caught and ignored.
                CatchBoxes(() => settings.Show());
                Find<ComboBox>(settings, "t_port").Text = scale.Port;
                Find<TextBox>(settings, "t_command").Text = "P";
                Click(settings, "btnWeightTest");
                // On this screen, starting the weigh test sends the command text at once.
                Assert.Equal("P", Encoding.ASCII.GetString(scale.Read(1)));

                SerialPort port = (SerialPort)LorledorHome.Field(settings, "serialPortSetting");
                MethodInfo handler = typeof(lorledor.FormSetting).GetMethod("SerialPortDataReceive", BindingFlags.NonPublic | BindingFlags.Instance);
                // The reply is written and given 200 ms to arrive before the handler is run by
                // hand.
                scale.Write("=1.250");
                Thread.Sleep(200);
                // A readable reply yields one box carrying the weight.
                Assert.Equal(new[] { "串口指令发送成功，商品重量为：1.250" }, CatchBoxes(() => handler.Invoke(settings, new object[] { port, null })));
                scale.Write("=?.???");
                Thread.Sleep(200);
                // A reply that cannot be parsed yields a different single box instead of a weight.
                Assert.Equal(new[] { "串口指令发送成功,但返回值无法解析，可能原因是重量为负值或示数不稳定" }, CatchBoxes(() => handler.Invoke(settings, new object[] { port, null })));

                Find<CheckBox>(settings, "Cst_LED_Screen").Checked = true;
                Find<ComboBox>(settings, "cst_port").Text = display.Port;
                Click(settings, "btnCstTest");
                // This screen's display test runs 40 steps, so the digits grow past 14 and from
                // then on only the last 14 are sent each step.
                string expected = DisplaySteps(40);
                Assert.Equal(expected, Encoding.ASCII.GetString(display.Read(expected.Length)));
                settings.Close();
            }
        }
    }
}
