/*
 * Runs the application's windows against the stored settings file. It covers startup through the
 * assembly's entry point, loading defaults and saved values into the settings form, how the form
 * reshapes with model and option choices, the checks that block a save, and the other settings
 * screen with its own file. LorledorHome supplies the file location, reads and writes its pairs
 * and opens the settings form. Browsed reads which address the main window last loaded, so a test
 * can tell when the window reloaded from the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static Lorledor.Tests.UiHelper;

namespace Lorledor.Tests
{
    public class LorledorTests
    {
        /// <summary>
        /// Reads the main window's private browse field by name.
        /// </summary>
        private static string Browsed(FormMain main)
        {
            return (string)LorledorHome.Field(main, "__browseUrl");
        }

        [Fact]
        public void StartOpensTheMainWindowWhoseButtonOpensTheSettings()
        {
            string folder = Path.GetDirectoryName(LorledorHome.Config);
            // The whole settings folder is removed, so startup must create it again.
            Directory.Delete(folder, true);
            Exception failure = null;
            // The assertions inside run while the entry point is still running, so an exception is
            // kept in failure and checked only after the entry point returns.
            Later(() =>
            {
                FormMain main = Application.OpenForms.OfType<FormMain>().Single();
                try
                {
                    Assert.True(Directory.Exists(folder));
                    Assert.Equal(LorledorHome.DefaultUrl, Browsed(main));
                    // New values are written before the settings open, so the reload on close
                    // reads them.
                    LorledorHome.Write("Url=http://localhost/cashier-a", "CbWeigh=None");
                    bool opened = false;
                    // Queued before the click, because the modal dialog keeps PerformClick from
                    // returning until it closes.
                    Later(() =>
                    {
                        FormSetting settings = Application.OpenForms.OfType<FormSetting>().Single();
                        // Modal is true only for a form shown with ShowDialog.
                        opened = settings.Modal;
                        settings.Close();
                    });
                    Find<Button>(main, "btnSetting").PerformClick();
                    Assert.True(opened);
                    // Closing the settings reloads the main window from the file.
                    Assert.Equal("http://localhost/cashier-a", Browsed(main));
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
                // The main window is closed outside the try, so the program ends even when an
                // assertion failed.
                main.Close();
            });
            // Invoking the entry point runs the whole program and blocks until the main window
            // closes.
            typeof(FormMain).Assembly.EntryPoint.Invoke(null, null);
            Assert.Null(failure);
        }

        [Fact]
        public void SettingsLoadTheDefaultsAndSaveEveryField()
        {
            LorledorHome.Delete();
            FormMain main = new FormMain();
            main.Show();
            Assert.Equal(LorledorHome.DefaultUrl, Browsed(main));
            FormSetting settings = LorledorHome.OpenSettings(main);
            // With no file, the defaults appear.
            Assert.Equal("ACS-30", Find<ComboBox>(settings, "cb_weighs").SelectedValue);
            Assert.Equal("None", Find<ComboBox>(settings, "cb_scalebars").SelectedValue);
            // Pairs each expected default text with its control name in the same order.
            Assert.Equal(new[] { "COM1", "9600", "8", "1", "0", "P", "COM2", "2400", "8", "1", "0", "COM3" },
                new[] { "t_port", "t_rate", "t_bytesize", "t_stopbyte", "t_parity", "t_command", "cst_port", "cst_rate", "cst_bytesize", "cst_stopbyte", "cst_parity", "cashbox_port" }
                    .Select(n => Find<Control>(settings, n).Text));
            Assert.True(Find<GroupBox>(settings, "weighBox").Visible);
            // The barcode hint and the display and drawer groups stay hidden until their options
            // are chosen.
            Assert.False(Find<Label>(settings, "lab_scale").Visible);
            Assert.False(Find<GroupBox>(settings, "cstSettingBox").Visible);
            Assert.False(Find<GroupBox>(settings, "groupBox_cb").Visible);

            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "VIVA4211";
            Find<ComboBox>(settings, "cb_scalebars").SelectedValue = "Weigh";
            Find<CheckBox>(settings, "Cst_LED_Screen").Checked = true;
            Find<CheckBox>(settings, "cashBoxCheck").Checked = true;
            Find<ComboBox>(settings, "t_port").Text = "/dev/ttyS_a";
            Find<ComboBox>(settings, "t_rate").Text = "19200";
            Find<ComboBox>(settings, "cst_port").Text = "/dev/ttyS_b";
            Find<ComboBox>(settings, "cst_stopbyte").Text = "2";
            Find<ComboBox>(settings, "cashbox_port").Text = "/dev/ttyS_c";
            Find<TextBox>(settings, "t_command").Text = "W&<1>";
            // A valid save shows no box and closes the form.
            Assert.Empty(CatchBoxes(() => Find<Button>(settings, "btnSave").PerformClick()));

            Assert.True(settings.IsDisposed);
            Dictionary<string, string> saved = LorledorHome.Read();
            // Joins the saved values in key order; checked boxes are stored as "1", and the main
            // address keeps its default.
            Assert.Equal("VIVA4211|/dev/ttyS_a|19200|8|1|0|" + LorledorHome.DefaultUrl + "|W&<1>|1|/dev/ttyS_b|2400|8|2|0|Weigh|1|/dev/ttyS_c",
                string.Join("|", new[] { "CbWeigh", "Port", "Rate", "Size", "StopBits", "Parity", "Url", "Command", "IfCstScreen", "CstPort", "CstRate", "CstSize", "CstStopBits", "CstParity", "CbScaleBar", "IfCashBox", "CashBoxPort" }.Select(k => saved[k])));
            // HostUrl is written even though the form has no control for it.
            Assert.Equal("https://i.cashier.example", saved["HostUrl"]);
            main.Close();
        }

        [Fact]
        public void SettingsLoadFromTheFileReshapeTheFormAndReloadTheMainWindow()
        {
            LorledorHome.Delete();
            FormMain main = new FormMain();
            main.Show();
            // Every key gets a value other than its default, including WaitTime and IfLog, which
            // the form has no control for.
            LorledorHome.Write("CbWeigh=TOLEDO-FreshWay", "Port=/dev/ttyS_a", "Rate=38400", "Size=7", "StopBits=2", "Parity=1",
                "Url=http://localhost/cashier-b", "Command=Q", "WaitTime=300", "IfCstScreen=1", "CstPort=/dev/ttyS_b", "CstRate=9600",
                "CstSize=8", "CstStopBits=1", "CstParity=2", "CbScaleBar=Money", "IfCashBox=1", "CashBoxPort=/dev/ttyS_c", "IfLog=1");
            FormSetting settings = LorledorHome.OpenSettings(main);
            Assert.Equal(new[] { "/dev/ttyS_a", "38400", "7", "2", "1", "Q", "/dev/ttyS_b", "9600", "8", "1", "2", "/dev/ttyS_c" },
                new[] { "t_port", "t_rate", "t_bytesize", "t_stopbyte", "t_parity", "t_command", "cst_port", "cst_rate", "cst_bytesize", "cst_stopbyte", "cst_parity", "cashbox_port" }
                    .Select(n => Find<Control>(settings, n).Text));

            // FreshWay talks through its library: no port settings, and the clear button zeroes.
            GroupBox weighBox = Find<GroupBox>(settings, "weighBox");
            Button clear = Find<Button>(settings, "clearShowWeighScreen");
            Label barcodeHint = Find<Label>(settings, "lab_scale");
            // This model hides the port group but keeps the weigh test button, and the clear
            // button becomes a zeroing button.
            Assert.False(weighBox.Visible);
            Assert.True(Find<Button>(settings, "btnWeightTest").Visible);
            Assert.Equal("重量清零", clear.Text);
            // The scale bar value makes the hint visible.
            Assert.True(barcodeHint.Visible);
            Assert.Contains("商品总价", barcodeHint.Text);
            Assert.True(Find<GroupBox>(settings, "cstSettingBox").Visible);
            Assert.True(Find<GroupBox>(settings, "groupBox_cb").Visible);

            int height = settings.Height;
            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "WINTEC343";
            Assert.True(weighBox.Visible);
            Assert.Equal("清空显示", clear.Text);
            Assert.False(Find<TextBox>(settings, "t_command").Visible);
            // Switching to a serial model shows the port group, hides the command box and grows
            // the form by 104. Turning the scale bar off then hides the hint and shrinks it by 32,
            // so the height ends at the original plus 72.
            Assert.Equal(height + 104, settings.Height);
            Find<ComboBox>(settings, "cb_scalebars").SelectedValue = "None";
            Assert.False(barcodeHint.Visible);
            Assert.Equal(height + 104 - 32, settings.Height);

            // Saving carries over what has no control, and the main window reloads the Url.
            Assert.Equal(LorledorHome.DefaultUrl, Browsed(main));
            Find<Button>(settings, "btnSave").PerformClick();
            Dictionary<string, string> saved = LorledorHome.Read();
            // The keys without controls keep the values they had in the file.
            Assert.Equal("WINTEC343|None|http://localhost/cashier-b|300|1", string.Join("|", saved["CbWeigh"], saved["CbScaleBar"], saved["Url"], saved["WaitTime"], saved["IfLog"]));
            Assert.Equal("http://localhost/cashier-b", Browsed(main));
            main.Close();
        }

        [Fact]
        public void EachSaveCheckStopsTheSave()
        {
            LorledorHome.Delete();
            FormMain main = new FormMain();
            main.Show();
            FormSetting settings = LorledorHome.OpenSettings(main);
            ComboBox port = Find<ComboBox>(settings, "t_port");
            ComboBox displayPort = Find<ComboBox>(settings, "cst_port");
            ComboBox drawerPort = Find<ComboBox>(settings, "cashbox_port");
            Button save = Find<Button>(settings, "btnSave");
            // Each attempt returns the texts of the boxes it showed, one for each failed check.
            Func<List<string>> trySave = () => CatchBoxes(() => save.PerformClick());

            // A weigh test in progress (FreshWay opens no port).
            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "TOLEDO-FreshWay";
            Find<Button>(settings, "btnWeightTest").PerformClick();
            // A running weigh test blocks the save before any port is checked.
            Assert.Equal(new[] { "请先结束称重测试，然后保存配置" }, trySave());
            Find<Button>(settings, "closeWeighTest").PerformClick();

            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "ACS-30";
            Find<CheckBox>(settings, "Cst_LED_Screen").Checked = true;
            Find<CheckBox>(settings, "cashBoxCheck").Checked = true;
            port.Text = "";
            // The checks run in order: empty weigh port, empty display port, empty drawer port,
            // then each pair of equal ports. Each field is corrected before the next check is
            // reached.
            Assert.Equal(new[] { "请设置称重串口号" }, trySave());
            port.Text = "/dev/ttyS_a";
            displayPort.Text = "";
            Assert.Equal(new[] { "请设置客显串口号" }, trySave());
            displayPort.Text = "/DEV/TTYS_A";
            drawerPort.Text = "";
            Assert.Equal(new[] { "请设置钱箱串口号" }, trySave());
            drawerPort.Text = "/dev/ttyS_c";
            // Ports are compared ignoring case: "/DEV/TTYS_A" counts as equal to "/dev/ttyS_a".
            Assert.Equal(new[] { "称重串口号与客显串口号不能设置成一样,请重新设置" }, trySave());
            displayPort.Text = "/dev/ttyS_b";
            drawerPort.Text = "/dev/ttyS_a";
            Assert.Equal(new[] { "称重串口号与钱箱串口号不能设置成一样,请重新设置" }, trySave());
            drawerPort.Text = "/dev/ttyS_b";
            Assert.Equal(new[] { "客显串口号与钱箱串口号不能设置成一样,请重新设置" }, trySave());
            // No failed attempt wrote the file or closed the form.
            Assert.False(File.Exists(LorledorHome.Config));
            Assert.False(settings.IsDisposed);

            // A scale that is switched off is left out of the checks.
            Find<ComboBox>(settings, "cb_weighs").SelectedValue = "None";
            Find<CheckBox>(settings, "cashBoxCheck").Checked = false;
            // With the scale and the drawer both off, the remaining ports pass and the save writes
            // the file.
            Assert.Empty(trySave());
            Assert.Equal("None", LorledorHome.Read()["CbWeigh"]);
            main.Close();
        }

        [Fact]
        public void OtherVersionScreenLoadsAndSavesItsOwnFile()
        {
            string config = Path.Combine(LorledorHome.Dir, "comfig.xml");
            // Deleting the file makes the screen load its defaults.
            File.Delete(config);
            FormMain main = new FormMain();
            lorledor.FormSetting settings = new lorledor.FormSetting(main);
            CatchBoxes(() => settings.Show());
            Assert.Equal(new[] { "COM3", "9600", "http://cashier.example/admin/cashier", "COM2", "2400" },
                new[] { "t_port", "t_rate", "t_url", "cst_port", "cst_rate" }.Select(n => Find<Control>(settings, n).Text));
            Assert.False(Find<GroupBox>(settings, "cstSettingBox").Visible);
            // With the display settings hidden the form is 232 high; checking the box adds 106,
            // giving 338.
            Assert.Equal(232, settings.Height);

            Find<CheckBox>(settings, "Cst_LED_Screen").Checked = true;
            Assert.Equal(338, settings.Height);
            Find<ComboBox>(settings, "cst_port").Text = "com3";
            // The comparison ignores case, so "com3" clashes with the weigh port "COM3", and
            // nothing is saved.
            Assert.Equal(new[] { "称重串口号与客显串口号不能设置成一样,请重新设置" }, CatchBoxes(() => Find<Button>(settings, "btnSave").PerformClick()));
            Assert.False(File.Exists(config));
            Find<ComboBox>(settings, "cst_port").Text = "/dev/ttyS_b";
            Find<ComboBox>(settings, "t_rate").Text = "19200";
            Find<TextBox>(settings, "t_command").Text = "P&<1>";
            // A valid save writes the file and closes the form.
            Find<Button>(settings, "btnSave").PerformClick();
            Assert.True(settings.IsDisposed);

            // A new screen reads back the saved values, while the display rate stays at its
            // default.
            settings = new lorledor.FormSetting(main);
            CatchBoxes(() => settings.Show());
            Assert.Equal(new[] { "COM3", "19200", "http://cashier.example/admin/cashier", "P&<1>", "/dev/ttyS_b", "2400" },
                new[] { "t_port", "t_rate", "t_url", "t_command", "cst_port", "cst_rate" }.Select(n => Find<Control>(settings, n).Text));
            // The checked display option is restored as well, so its group is shown.
            Assert.True(Find<GroupBox>(settings, "cstSettingBox").Visible);
            settings.Close();
            main.Close();
        }
    }
}
