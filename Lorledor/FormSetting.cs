/*
 * Lets the user choose and test the serial devices a point-of-sale client uses: a weighing scale,
 * a barcode-scale format, a customer display and a cash drawer. On load it fills the choice lists
 * and port lists, then reads comfig.xml or falls back to defaults. Saving checks the port choices,
 * rewrites the whole XML file and closes the form, and closing asks FormMain to reload. A weighing
 * test opens a port, and incoming data is gathered in static buffers and cut into frames per scale
 * model before being shown. Sections appear and hide by moving the rows below them and resizing
 * the form.
 */
using AclasPs1x_CSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Security;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Lorledor
{
    /// <summary>
    /// Settings dialog; each change of section visibility shifts later rows through flex_move, so
    /// shown and hidden states must stay paired.
    /// </summary>
    public class FormSetting : Form
    {
        public FormSetting(FormMain fM)
        {
            this.InitializeComponent();
            // Serial DataReceived events and the customer-display test run off the UI thread and
            // still write to controls, which this switch permits.
            Control.CheckForIllegalCrossThreadCalls = false;
            this.__formMain = fM;
            // InitializeComponent subscribes both combo handlers; they are detached so that
            // binding data and setting saved values during Load do not fire layout changes before
            // Load applies them once itself.
            this.cb_weighs.SelectedIndexChanged -= this.cb_weighs_Changed;
            this.cb_scalebars.SelectedIndexChanged -= this.cb_scalebars_Changed;
        }

        private void FormSetting_Load(object sender, EventArgs e)
        {
            // The lists must be bound before SelectedValue is set below, or the value has nothing
            // to match.
            this.get_avail_weighs();
            this.get_avail_scalebars();
            // With no config file, WaitTime and IfLog keep their static defaults ("200" and 0).
            if (File.Exists(FormSetting.strComfigFile))
            {
                this.serPortSetting(FormSetting.strComfigFile);
            }
            else
            {
                this.cb_weighs.SelectedValue = "ACS-30";
                this.t_port.Text = "COM1";
                this.t_rate.Text = "9600";
                this.t_bytesize.Text = "8";
                this.t_stopbyte.Text = "1";
                this.t_parity.Text = "0";
                FormSetting.__url = "https://cashier.example/admin/cashier";
                this.t_command.Text = "P";
                // Both check boxes start checked in the designer, so setting false here fires
                // CheckedChanged and collapses their sections by 94 and 41 pixels.
                this.Cst_LED_Screen.Checked = false;
                this.cst_port.Text = "COM2";
                this.cst_rate.Text = "2400";
                this.cst_bytesize.Text = "8";
                this.cst_stopbyte.Text = "1";
                this.cst_parity.Text = "0";
                this.cb_scalebars.SelectedValue = "None";
                this.cashBoxCheck.Checked = false;
                this.cashbox_port.Text = "COM3";
            }
            // With the handlers still detached, the layout for the loaded scale and barcode choice
            // is applied exactly once here.
            string sw_value = this.get_sw_key();
            this.Weigh_Change(sw_value);
            string scale_value = this.get_scale_key();
            this.Scalebars_Change(scale_value);
            // Handlers are reattached only now, so later user picks re-run Weigh_Change and
            // Scalebars_Change.
            this.cb_weighs.SelectedIndexChanged += new EventHandler(this.cb_weighs_Changed);
            this.cb_scalebars.SelectedIndexChanged += this.cb_scalebars_Changed;
            // getPCPort also fills the three port lists. The warning appears only when no port
            // exists and a scale or customer display is in use; the cash drawer is not counted
            // here.
            if (!this.getPCPort() && (!string.Equals(sw_value, "None") || this.Cst_LED_Screen.Checked))
            {
                MessageBox.Show("\r\n没有可用串口，请检查是否已连接设备，并安装好驱动！");
            }
        }

        private void FormSetting_Closing(object sender, CancelEventArgs e)
        {
            // Releases the PS1X library connection only if weighTest opened it (flag 1). Then
            // FormMain reloads, whether or not anything was saved.
            string key = this.get_sw_key();
            if (string.Equals(key, "PS1X") && FormSetting.__ps1xflag == 1)
            {
                AclasPS1X.closeport();
                AclasPS1X.destoryComm();
                FormSetting.__ps1xflag = 0;
            }
            this.serialPortSettingCS.Close();
            this.serialPortSettingCashbox.Close();
            this.__formMain.Refresh_Load();
            this.__formMain.init_WebBrowser("");
        }

        /// <summary>
        /// Appends every port name to the three port combos on each call and returns false when the
        /// machine reports none.
        /// </summary>
        private bool getPCPort()
        {
            string[] ports = SerialPort.GetPortNames();
            if (ports.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < ports.Length; i++)
            {
                this.t_port.Items.Add(ports[i]);
                this.cst_port.Items.Add(ports[i]);
                this.cashbox_port.Items.Add(ports[i]);
            }
            return true;
        }

        /// <summary>
        /// Each key is what gets saved as CbWeigh and compared by get_sw_key; the value is the text
        /// shown. dictItem.Add throws on a repeated key.
        /// </summary>
        private void get_avail_weighs()
        {
            this.listItem.Add(new KeyValuePair<string, string>("None", "无串口秤"));
            this.listItem.Add(new KeyValuePair<string, string>("ACS-30-1", "大华ACS-30Ab(RS232-1)"));
            this.listItem.Add(new KeyValuePair<string, string>("ACS-30", "大华ACS-30Ab(RS232-2)"));
            this.listItem.Add(new KeyValuePair<string, string>("DR-CRD700", "顶然-CRD700"));
            this.listItem.Add(new KeyValuePair<string, string>("TY-1518", "淘裕TY-1518"));
            this.listItem.Add(new KeyValuePair<string, string>("YSASC-30A", "友声ACS-30A"));
            this.listItem.Add(new KeyValuePair<string, string>("VIVA4211", "托利多VIVA4211定制版"));
            this.listItem.Add(new KeyValuePair<string, string>("WINTEC343", "中科英泰343"));
            this.listItem.Add(new KeyValuePair<string, string>("MS1500", "安仕达1500"));
            this.listItem.Add(new KeyValuePair<string, string>("TOLEDO-FreshWay", "托利多FreshWay"));
            this.listItem.Add(new KeyValuePair<string, string>("RM5800-AD2000", "寺冈RM5800"));
            this.listItem.Add(new KeyValuePair<string, string>("PS1X", "顶尖PS1X"));
            this.listItem.Add(new KeyValuePair<string, string>("PBX-OS2X", "顶尖PBX"));
            this.listItem.Add(new KeyValuePair<string, string>("YX-VTOP15T", "云信VTOP15T"));
            this.listItem.Add(new KeyValuePair<string, string>("TY-1528", "陶裕1528"));
            this.dictItem.Add("None", "无串口秤");
            this.dictItem.Add("ACS-30-1", "大华ACS-30Ab(RS232-1)");
            this.dictItem.Add("ACS-30", "大华ACS-30Ab(RS232-2)");
            this.dictItem.Add("DR-CRD700", "顶然-CRD700");
            this.dictItem.Add("TY-1518", "淘裕TY-1518");
            this.dictItem.Add("YSASC-30A", "友声ACS-30A");
            this.dictItem.Add("VIVA4211", "托利多VIVA4211定制版");
            this.dictItem.Add("WINTEC343", "中科英泰343");
            this.dictItem.Add("MS1500", "安仕达1500");
            this.dictItem.Add("PS1X", "顶尖PS1X");
            this.dictItem.Add("PBX-OS2X", "顶尖PBX");
            this.dictItem.Add("YX-VTOP15T", "云信VTOP15T");
            this.dictItem.Add("TY-1528", "陶裕1528");
            this.dictItem.Add("TOLEDO-FreshWay", "托利多FreshWay");
            this.dictItem.Add("RM5800-AD2000", "寺冈RM5800");
            // ValueMember "Key" makes SelectedValue the key string, which is what serPortSetting
            // assigns and get_sw_key reads.
            this.cb_weighs.DataSource = this.listItem;
            this.cb_weighs.ValueMember = "Key";
            this.cb_weighs.DisplayMember = "Value";
        }

        /// <summary>
        /// Keys None, Weigh and Money are the values saved as CbScaleBar and tested in
        /// Scalebars_Change.
        /// </summary>
        private void get_avail_scalebars()
        {
            this.listItem_scalebar.Add(new KeyValuePair<string, string>("None", "无条码秤"));
            this.listItem_scalebar.Add(new KeyValuePair<string, string>("Weigh", "商品编码+商品重量"));
            this.listItem_scalebar.Add(new KeyValuePair<string, string>("Money", "商品编码+商品总价"));
            this.dictItem_scalebar.Add("None", "无条码秤");
            this.dictItem_scalebar.Add("Weigh", "商品编码+商品重量");
            this.dictItem_scalebar.Add("Money", "商品编码+商品总价");
            this.cb_scalebars.DataSource = this.listItem_scalebar;
            this.cb_scalebars.ValueMember = "Key";
            this.cb_scalebars.DisplayMember = "Value";
        }

        /// <summary>
        /// Reads each setting from the root element comfig; an absent node yields "" through
        /// getAppsetting.
        /// </summary>
        private void serPortSetting(string comfigFile)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(comfigFile);
            XmlNode root = doc.SelectSingleNode("comfig");
            string cb_weigh = this.getAppsetting(root, "CbWeigh");
            // An empty CbWeigh falls back to ACS-30, the same model used when no file exists.
            cb_weigh = (string.IsNullOrEmpty(cb_weigh) ? "ACS-30" : cb_weigh);
            this.cb_weighs.SelectedValue = cb_weigh;
            this.t_port.Text = this.getAppsetting(root, "Port");
            this.t_rate.Text = this.getAppsetting(root, "Rate");
            this.t_bytesize.Text = this.getAppsetting(root, "Size");
            this.t_stopbyte.Text = this.getAppsetting(root, "StopBits");
            this.t_parity.Text = this.getAppsetting(root, "Parity");
            // Url and WaitTime go only into statics; no control shows them, and saveSetting writes
            // them back unchanged.
            FormSetting.__url = this.getAppsetting(root, "Url");
            this.t_command.Text = this.getAppsetting(root, "Command");
            FormSetting.__waitTime = this.getAppsetting(root, "WaitTime");
            // Only the exact text "1" turns these options on; anything else, including a missing
            // node, leaves them off.
            this.Cst_LED_Screen.Checked = string.Equals(this.getAppsetting(root, "IfCstScreen"), "1");
            this.cst_port.Text = this.getAppsetting(root, "CstPort");
            this.cst_rate.Text = this.getAppsetting(root, "CstRate");
            this.cst_bytesize.Text = this.getAppsetting(root, "CstSize");
            this.cst_stopbyte.Text = this.getAppsetting(root, "CstStopBits");
            this.cst_parity.Text = this.getAppsetting(root, "CstParity");
            string cb_scalebar = this.getAppsetting(root, "CbScaleBar");
            cb_scalebar = (string.IsNullOrEmpty(cb_scalebar) ? "None" : cb_scalebar);
            this.cb_scalebars.SelectedValue = cb_scalebar;
            string ifLog = this.getAppsetting(root, "IfLog");
            // An empty IfLog gives 0; any other text goes through int.Parse.
            if (string.IsNullOrEmpty(ifLog))
            {
                FormSetting.__ifLog = 0;
            }
            else
            {
                FormSetting.__ifLog = int.Parse(ifLog);
            }
            this.cashBoxCheck.Checked = string.Equals(this.getAppsetting(root, "IfCashBox"), "1");
            this.cashbox_port.Text = this.getAppsetting(root, "CashBoxPort");
        }

        /// <summary>
        /// Looks up root/Appsetting/&lt;nodeName&gt;; a missing node becomes "" rather than null.
        /// </summary>
        private string getAppsetting(XmlNode root, string nodeName)
        {
            XmlNode node = root.SelectSingleNode("Appsetting/" + nodeName);
            string appsetting;
            if (node == null)
            {
                appsetting = "";
            }
            else
            {
                appsetting = node.InnerText;
            }
            return appsetting;
        }

        /// <summary>
        /// Checks run in order and the first failure shows a message and returns without writing
        /// anything.
        /// </summary>
        private void saveSetting(object sender, EventArgs e)
        {
            // A running weighing test must be ended by the user first.
            if (this.showWeightBox.Visible)
            {
                MessageBox.Show("请先结束称重测试，然后保存配置");
                return;
            }
            string key = this.get_sw_key();
            string scale_value = this.get_scale_key();
            if (!string.Equals(key, "None") && string.IsNullOrEmpty(this.t_port.Text))
            {
                MessageBox.Show("请设置称重串口号");
                return;
            }
            if (this.Cst_LED_Screen.Checked && string.IsNullOrEmpty(this.cst_port.Text))
            {
                MessageBox.Show("请设置客显串口号");
                return;
            }
            if (this.cashBoxCheck.Checked && string.IsNullOrEmpty(this.cashbox_port.Text))
            {
                MessageBox.Show("请设置钱箱串口号");
                return;
            }
            // Port names are compared ignoring case, so "com1" and "COM1" count as the same port.
            // A pair is compared only when both of its devices are enabled.
            if (!string.Equals(key, "None") && this.Cst_LED_Screen.Checked && string.Equals(this.t_port.Text, this.cst_port.Text, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("称重串口号与客显串口号不能设置成一样,请重新设置");
                return;
            }
            if (!string.Equals(key, "None") && this.cashBoxCheck.Checked && string.Equals(this.t_port.Text, this.cashbox_port.Text, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("称重串口号与钱箱串口号不能设置成一样,请重新设置");
                return;
            }
            if (this.Cst_LED_Screen.Checked && this.cashBoxCheck.Checked && string.Equals(this.cst_port.Text, this.cashbox_port.Text, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("客显串口号与钱箱串口号不能设置成一样,请重新设置");
                return;
            }
            // Unlike Load, this check also counts the cash drawer, and returning here keeps the
            // form open.
            if (!this.getPCPort() && (!string.Equals(key, "None") || this.Cst_LED_Screen.Checked || this.cashBoxCheck.Checked))
            {
                MessageBox.Show("\r\n没有可用串口，请检查是否已连接设备，并安装好驱动！");
                return;
            }
            // Closes the test port and any PS1X connection before the file is rewritten.
            this.closeWeighTest_Click(this.closeWeighTest, new EventArgs());
            if (File.Exists(FormSetting.strComfigFile))
            {
                FileInfo f = new FileInfo(FormSetting.strComfigFile);
                // Read-only, hidden and archive flags are cleared so Delete can remove the file;
                // the file is then written fresh.
                f.Attributes &= ~(FileAttributes.Archive | FileAttributes.Hidden | FileAttributes.ReadOnly);
                f.Delete();
            }
            StringBuilder buider = new StringBuilder();
            buider.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            buider.AppendLine("<comfig>");
            buider.AppendLine(" <Appsetting>");
            // Values are escaped for XML. Url and WaitTime come from the statics filled at load,
            // so a save carries them over unchanged. HostUrl is always written with the fixed
            // value.
            buider.AppendLine("     <CbWeigh>" + key + "</CbWeigh>");
            // Example: a port text of "COM1" is written as <Port>COM1</Port>.
            buider.AppendLine("     <Port>" + SecurityElement.Escape(this.t_port.Text) + "</Port>");
            buider.AppendLine("     <Rate>" + SecurityElement.Escape(this.t_rate.Text) + "</Rate>");
            buider.AppendLine("     <Size>" + SecurityElement.Escape(this.t_bytesize.Text) + "</Size>");
            buider.AppendLine("     <StopBits>" + SecurityElement.Escape(this.t_stopbyte.Text) + "</StopBits>");
            buider.AppendLine("     <Parity>" + SecurityElement.Escape(this.t_parity.Text) + "</Parity>");
            buider.AppendLine("     <Url>" + SecurityElement.Escape(FormSetting.__url) + "</Url>");
            buider.AppendLine("     <Command>" + SecurityElement.Escape(this.t_command.Text) + "</Command>");
            buider.AppendLine("     <WaitTime>" + SecurityElement.Escape(FormSetting.__waitTime) + "</WaitTime>");
            buider.AppendLine("     <IfCstScreen>" + (this.Cst_LED_Screen.Checked ? "1" : "0") + "</IfCstScreen>");
            buider.AppendLine("     <CstPort>" + SecurityElement.Escape(this.cst_port.Text) + "</CstPort>");
            buider.AppendLine("     <CstRate>" + SecurityElement.Escape(this.cst_rate.Text) + "</CstRate>");
            buider.AppendLine("     <CstSize>" + SecurityElement.Escape(this.cst_bytesize.Text) + "</CstSize>");
            buider.AppendLine("     <CstStopBits>" + SecurityElement.Escape(this.cst_stopbyte.Text) + "</CstStopBits>");
            buider.AppendLine("     <CstParity>" + SecurityElement.Escape(this.cst_parity.Text) + "</CstParity>");
            buider.AppendLine("     <CbScaleBar>" + scale_value + "</CbScaleBar>");
            buider.AppendLine("     <IfCashBox>" + (this.cashBoxCheck.Checked ? "1" : "0") + "</IfCashBox>");
            buider.AppendLine("     <CashBoxPort>" + SecurityElement.Escape(this.cashbox_port.Text) + "</CashBoxPort>");
            buider.AppendLine("     <IfLog>" + FormSetting.__ifLog.ToString() + "</IfLog>");
            buider.AppendLine("     <HostUrl>https://i.cashier.example</HostUrl>");
            buider.AppendLine(" </Appsetting>");
            buider.AppendLine("</comfig>");
            // The lorledor folder must already exist, because WriteAllText does not create it.
            File.WriteAllText(FormSetting.strComfigFile, buider.ToString());
            // Closing fires FormSetting_Closing, which makes FormMain reload the file just
            // written.
            base.Close();
        }

        /// <summary>
        /// Prefixes a 12-hour clock time; a message at 15:04:05.006 becomes "[03:04:05.006]   msg"
        /// followed by a line break.
        /// </summary>
        private string formatShowMessage(string msg)
        {
            return DateTime.Now.ToString("[hh:mm:ss.fff]   ") + msg + "\r\n";
        }

        /// <summary>
        /// Writes each byte as hex with no zero padding, each followed by a space. For example
        /// "A\n" gives "41 A ". Characters outside ASCII come out as the encoder's replacement
        /// byte.
        /// </summary>
        private string str2HEX(string strRet)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(strRet);
            string s = "";
            for (int i = 0; i < bytes.Length; i++)
            {
                s = s + string.Format("{0:X}", bytes[i]) + " ";
            }
            return s;
        }

        /// <summary>
        /// The caller must set the port up before Open.
        /// </summary>
        private void serPortPara(SerialPort Port, string strPort, int iRate, byte bSize, byte bStopBits, byte bParity)
        {
            // The stop-bit and parity codes from the combos are mapped by enumPortPara.
            Port.PortName = strPort;
            Port.BaudRate = iRate;
            Port.DataBits = bSize;
            Port.StopBits = enumPortPara.GetStopBits(bStopBits);
            Port.Parity = enumPortPara.GetParity(bParity);
        }

        /// <summary>
        /// Closing first lets a retry reopen the same port without an already-open error. Bad
        /// numeric text in the fields throws inside the try and is shown as an error.
        /// </summary>
        private void weighTest(object sender, EventArgs e)
        {
            this.serialPortSetting.Close();
            try
            {
                string strPort = this.t_port.Text;
                int iRate = Convert.ToInt32(this.t_rate.Text);
                byte bSize = Convert.ToByte(this.t_bytesize.Text, 10);
                byte bStopBits = Convert.ToByte(this.t_stopbyte.Text, 10);
                byte bParity = Convert.ToByte(this.t_parity.Text, 10);
                string key = this.get_sw_key();
                // PS1X goes through its own library and the flag stops a second open; FreshWay and
                // RM5800 open nothing here, since sendCommand_Click reads them on demand.
                if (string.Equals(key, "PS1X"))
                {
                    if (FormSetting.__ps1xflag == 0)
                    {
                        AclasPS1X.CreateComm();
                        bool opened = AclasPS1X.openport(strPort, iRate);
                        if (!opened)
                        {
                            MessageBox.Show("串口打开失败");
                            return;
                        }
                        FormSetting.__ps1xflag = 1;
                    }
                }
                else if (!string.Equals(key, "TOLEDO-FreshWay") && !string.Equals(key, "RM5800-AD2000"))
                {
                    this.serPortPara(this.serialPortSetting, strPort, iRate, bSize, bStopBits, bParity);
                    this.serialPortSetting.Open();
                    // Stale input is dropped and the shared frame buffer and first-frame flag
                    // reset, so parsing starts from a clean state.
                    this.serialPortSetting.DiscardInBuffer();
                    FormSetting.__tempReturn = "";
                    FormSetting.__received_port_ret = false;
                }
                this.IfShowWeightBox(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误：" + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. Once an error line is in the output box, further
        /// data is ignored until the box is cleared.
        /// </summary>
        private void SerialPortDataReceive(object sender, SerialDataReceivedEventArgs e)
        {
            if (this.showWeightBox.Text.IndexOf("错误") >= 0)
            {
                return;
            }
            LogHelper log = new LogHelper();
            Encoding code = Encoding.GetEncoding("ASCII");
            this.serialPortSetting.Encoding = code;
            string strReturn = "";
            try
            {
                // A read failure is swallowed and an empty string is still passed on for parsing.
                strReturn = this.serialPortSetting.ReadExisting();
            }
            catch (Exception)
            {
            }
            this.ResolveScaleRet(strReturn);
        }

        private void showError(string first_msg, string strReturn)
        {
            this.showWeightBox.AppendText(this.formatShowMessage(first_msg));
            this.showWeightBox.AppendText(this.formatShowMessage("[HEX]   " + this.str2HEX(strReturn)));
            this.showWeightBox.AppendText(this.formatShowMessage("[ASCII] " + strReturn));
        }

        /// <summary>
        /// Appends the new chunk to the static buffer, then picks per model a start marker set, a
        /// frame length and a separator. One frame is cut from the buffer per call, split on the
        /// separator, and each piece is shown.
        /// </summary>
        private void ResolveScaleRet(string strReturn)
        {
            Encoding code = Encoding.GetEncoding("ASCII");
            FormSetting.__tempReturn += strReturn;
            int tempLen = FormSetting.__tempReturn.Length;
            byte[] start_bytes = new byte[0];
            int total_len = 0;
            byte[] end_bytes = new byte[0];
            string key = this.get_sw_key();
            // Models that return early below (None, PS1X, FreshWay, RM5800) still have had the
            // chunk added to the buffer.
            if (string.Equals(key, "VIVA4211"))
            {
                start_bytes = new byte[]
                {
                    2
                };
                total_len = 26;
                end_bytes = new byte[]
                {
                    2
                };
            }
            else if (string.Equals(key, "WINTEC343"))
            {
                start_bytes = new byte[]
                {
                    13,
                    10
                };
                total_len = 20;
                end_bytes = new byte[]
                {
                    13,
                    10
                };
            }
            else if (string.Equals(key, "MS1500"))
            {
                start_bytes = new byte[]
                {
                    13,
                    10
                };
                total_len = 17;
                end_bytes = new byte[]
                {
                    13,
                    10
                };
            }
            else if (string.Equals(key, "YSASC-30A") || string.Equals(key, "ACS-30-1"))
            {
                start_bytes = new byte[]
                {
                    10
                };
                total_len = 22;
                end_bytes = new byte[]
                {
                    10,
                    13
                };
            }
            else if (string.Equals(key, "ACS-30") || string.Equals(key, "DR-CRD700"))
            {
                start_bytes = new byte[]
                {
                    10
                };
                total_len = 7;
                end_bytes = new byte[]
                {
                    10,
                    13
                };
            }
            else if (FormSetting.pbxScales.Contains(key))
            {
                start_bytes = new byte[]
                {
                    1,
                    2
                };
                total_len = 16;
                end_bytes = new byte[]
                {
                    1,
                    2
                };
            }
            else if (string.Equals(key, "TY-1518"))
            {
                end_bytes = new byte[]
                {
                    10,
                    13
                };
            }
            else
            {
                return;
            }
            if (!string.Equals(key, "TY-1518"))
            {
                // Before the first frame is shown, twice the frame length is gathered so a whole
                // frame follows any offset. After that one frame length is enough. For ACS-30,
                // with length 7, that means 14 chars first and 7 later.
                if (tempLen < total_len * 2 && !FormSetting.__received_port_ret)
                {
                    return;
                }
                if (tempLen < total_len && FormSetting.__received_port_ret)
                {
                    return;
                }
                char[] start_chars = code.GetChars(start_bytes);
                // IndexOfAny matches any single one of the start characters, not the whole
                // sequence.
                int startIndex = FormSetting.__tempReturn.IndexOfAny(start_chars);
                if (startIndex == -1)
                {
                    this.showError("错误：通讯称设置与实际称型号或通讯模式不符。请选择正确的通讯称", strReturn);
                    return;
                }
                // For these models the next frame must start exactly 7 chars later; otherwise the
                // scale is in the other output mode. A too-short buffer makes Substring throw, and
                // the check is then skipped.
                if (string.Equals(key, "ACS-30") || string.Equals(key, "DR-CRD700"))
                {
                    try
                    {
                        if (FormSetting.__tempReturn.Substring(startIndex + 7, 1).ToCharArray()[0] != '\n')
                        {
                            this.showError("错误：通讯称设置与称的通讯模式不符,请在软件上选择大华ACS-30Ab(RS232-1)", strReturn);
                            return;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                try
                {
                    // Throws when fewer than total_len chars remain after startIndex, which is
                    // reported as a model mismatch.
                    strReturn = FormSetting.__tempReturn.Substring(startIndex, total_len);
                    // A second start character past position 2 inside an ACS-30-1 frame means the
                    // scale is sending the shorter frame layout.
                    if (string.Equals(key, "ACS-30-1") && strReturn.IndexOfAny(start_chars, 1) > 2)
                    {
                        this.showError("错误：通讯称设置与称的通讯模式不符,请在软件上选择大华ACS-30Ab(RS232-2)", strReturn);
                        return;
                    }
                    // Drops everything through the end of the extracted frame, so any leading
                    // noise is lost too.
                    FormSetting.__tempReturn = FormSetting.__tempReturn.Substring(startIndex + total_len);
                }
                catch (Exception)
                {
                    this.showError("错误：通讯称设置与实际称型号或通讯模式不符。请选择正确的通讯称", strReturn);
                    return;
                }
            }
            string[] sArray = new string[]
            {
                code.GetString(end_bytes)
            };
            // The separator is matched as a whole string, and empty pieces are dropped.
            string[] rets = strReturn.Split(sArray, StringSplitOptions.RemoveEmptyEntries);
            int len = rets.Length;
            int i = 0;
            while (i < len)
            {
                if (this.showWeightBox.Text.IndexOf("错误") >= 0)
                {
                    break;
                }
                // Set on the first piece handled, after which the shorter wait rule above applies.
                FormSetting.__received_port_ret = true;
                string item = rets[i];
                if (FormSetting.pbxScales.Contains(key))
                {
                    try
                    {
                        byte[] retBytes = code.GetBytes(item);
                        byte[] subBytes = new byte[10];
                        // Only the first 10 bytes of a PBX-family piece are shown; a shorter piece
                        // throws here and stops the loop.
                        Array.Copy(retBytes, 0, subBytes, 0, 10);
                        item = code.GetString(subBytes);
                    }
                    catch (Exception)
                    {
                        break;
                    }
                }
                this.showWeightBox.AppendText(this.formatShowMessage(item));
                i++;
            }
        }

        /// <summary>
        /// What "send" does depends on the model; models not named here do nothing.
        /// </summary>
        private void sendCommand_Click(object sender, EventArgs e)
        {
            string key = this.get_sw_key();
            if (string.Equals(key, "ACS-30") || string.Equals(key, "DR-CRD700") || string.Equals(key, "ACS-30-1"))
            {
                char[] bytes = this.t_command.Text.ToCharArray();
                try
                {
                    int iSendLen = bytes.Length;
                    // Write(char[]) encodes the command with the port's Encoding, so it is set
                    // just before writing.
                    this.serialPortSetting.Encoding = Encoding.GetEncoding("GB2312");
                    try
                    {
                        this.serialPortSetting.Write(bytes, 0, iSendLen);
                        this.showWeightBox.Text += this.formatShowMessage("成功发送指令" + this.t_command.Text);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("\r\n写入串口的时候出错，错误原因是" + ex.Message);
                    }
                }
                catch
                {
                    MessageBox.Show("\r\n发送失败！");
                }
                return;
            }
            if (string.Equals(key, "PS1X"))
            {
                try
                {
                    string str = AclasPS1X.GetWeight();
                    if (string.IsNullOrEmpty(str))
                    {
                        // An empty reply is written with the error marker text, which
                        // SerialPortDataReceive and ResolveScaleRet also check for.
                        this.showWeightBox.AppendText(this.formatShowMessage("错误:返回值为[" + str + "],请选择正确的通讯称"));
                    }
                    else
                    {
                        this.showWeightBox.AppendText(this.formatShowMessage(str));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("取重出错：" + ex.Message);
                }
                return;
            }
            if (string.Equals(key, "TOLEDO-FreshWay") || string.Equals(key, "RM5800-AD2000"))
            {
                string text = string.Empty;
                string message = string.Empty;
                byte[] data = new byte[32];
                int result = 0;
                try
                {
                    if (string.Equals(key, "TOLEDO-FreshWay"))
                    {
                        // Both libraries fill the 32-byte buffer and return a status code. Only
                        // 240 reads the buffer, -1 and -2 map to underload and overload, and any
                        // other code reports failure.
                        result = ToledoFreshWay.read_standard(data);
                    }
                    else
                    {
                        result = DigiRM5800.read_standard(data);
                    }
                    switch (result)
                    {
                        case -1:
                            text = "欠载";
                            break;
                        case -2:
                            text = "过载";
                            break;
                        case 240:
                            {
                                byte sign = data[0];
                                // data[0] holds bit flags: bit 0 is stable or moving, bit 1 is
                                // zero, and bit 2 is tare present. The other 31 bytes are decoded
                                // as the reading text.
                                if ((sign & 1) == 1)
                                {
                                    text = "稳定";
                                }
                                else
                                {
                                    text = "动态";
                                }
                                if ((sign & 2) == 2)
                                {
                                    text += "零位";
                                }
                                else
                                {
                                    text += "非零位";
                                }
                                if ((sign & 4) == 4)
                                {
                                    text += "有皮重";
                                }
                                else
                                {
                                    text += "无皮重";
                                }
                                message += Encoding.Default.GetString(data, 1, data.Length - 1);
                                break;
                            }
                        default:
                            text = "失败";
                            break;
                    }
                }
                catch (Exception ex)
                {
                    message = "异常" + ex.Message;
                }
                this.showWeightBox.AppendText(this.formatShowMessage(text));
                if (!string.IsNullOrEmpty(message))
                {
                    this.showWeightBox.AppendText(this.formatShowMessage(message));
                }
            }
        }

        private void closeWeighTest_Click(object sender, EventArgs e)
        {
            string key = this.get_sw_key();
            if (string.Equals(key, "PS1X") && FormSetting.__ps1xflag == 1)
            {
                AclasPS1X.closeport();
                AclasPS1X.destoryComm();
                FormSetting.__ps1xflag = 0;
            }
            this.serialPortSetting.Close();
            // saveSetting calls this with no test running; the form is narrowed only if it was
            // widened.
            if (this.showWeightBox.Visible)
            {
                this.IfShowWeightBox(false);
            }
        }

        /// <summary>
        /// The port is closed so the background test can reopen it. The button stays disabled until
        /// DoAsyncEvent finishes on a pool thread.
        /// </summary>
        private void btnCstTest_Click(object sender, EventArgs e)
        {
            this.serialPortSettingCS.Close();
            FormSetting.CstTestAsyncDelegate cstDele = new FormSetting.CstTestAsyncDelegate(this.DoAsyncEvent);
            this.btnCstTest.Enabled = false;
            cstDele.BeginInvoke(new AsyncCallback(this.CallBack), null);
        }

        private string DoAsyncEvent()
        {
            // Index i % 4 cycles these four fields, so step 5 shows "012345" as Total.
            CustomerDispiayType[] disItems = new CustomerDispiayType[]
            {
                CustomerDispiayType.Price,
                CustomerDispiayType.Total,
                CustomerDispiayType.Recive,
                CustomerDispiayType.Change
            };
            try
            {
                // A blank or non-numeric field is reported through the catch like a port error.
                string strPort = this.cst_port.Text;
                int iRate = Convert.ToInt32(this.cst_rate.Text);
                byte bSize = Convert.ToByte(this.cst_bytesize.Text, 10);
                byte bStopBits = Convert.ToByte(this.cst_stopbyte.Text, 10);
                byte bParity = Convert.ToByte(this.cst_parity.Text, 10);
                this.serPortPara(this.serialPortSettingCS, strPort, iRate, bSize, bStopBits, bParity);
                this.serialPortSettingCS.Open();
                string s = "";
                // The string grows one digit per step ("0", "01", ... "0123456789"), with 100 ms
                // between updates. A value over 14 chars would keep only its last 14.
                for (int i = 0; i < 10; i++)
                {
                    s += i.ToString();
                    if (s.Length > 14)
                    {
                        CustomerDisplay.DisplayData(this.serialPortSettingCS, disItems[i % 4], s.Remove(0, s.Length - 14));
                    }
                    else
                    {
                        CustomerDisplay.DisplayData(this.serialPortSettingCS, disItems[i % 4], s);
                    }
                    Thread.Sleep(100);
                }
                // The port stays open afterwards; FormSetting_Closing or the next test closes it.
                CustomerDisplay.DisplayData(this.serialPortSettingCS, CustomerDispiayType.Clear, "");
            }
            catch (Exception ex)
            {
                // The button is re-enabled on both paths, and the returned text tells CallBack
                // whether to report an error.
                this.btnCstTest.Enabled = true;
                return ex.ToString();
            }
            this.btnCstTest.Enabled = true;
            return "";
        }

        /// <summary>
        /// Runs on the pool thread after DoAsyncEvent. EndInvoke returns its string, and a
        /// non-empty one is shown.
        /// </summary>
        private void CallBack(IAsyncResult iasync)
        {
            AsyncResult res = (AsyncResult)iasync;
            FormSetting.CstTestAsyncDelegate cstDele = (FormSetting.CstTestAsyncDelegate)res.AsyncDelegate;
            string str = cstDele.EndInvoke(iasync);
            if (!string.IsNullOrEmpty(str))
            {
                MessageBox.Show(str);
            }
        }

        private void btnOpenMoneyBox_Click(object sender, EventArgs e)
        {
            string key = this.get_sw_key();
            // These three models open the drawer through their own libraries; all others use the
            // cash-box serial port.
            if (string.Equals(key, "RM5800-AD2000"))
            {
                DigiRM5800.OpenCashDrawerEx();
                return;
            }
            if (string.Equals(key, "TOLEDO-FreshWay"))
            {
                ToledoFreshWay.OpenCashDrawerEx();
                return;
            }
            if (string.Equals(key, "WINTEC343"))
            {
                Wintec343.OpenCashDrawerEx();
                return;
            }
            // The port is opened once with fixed 9600/8/1/0 parameters and left open for later
            // clicks, then closed in FormSetting_Closing.
            if (!this.serialPortSettingCashbox.IsOpen)
            {
                this.serPortPara(this.serialPortSettingCashbox, this.cashbox_port.Text, 9600, 8, 1, 0);
                this.serialPortSettingCashbox.Open();
            }
            byte[] bytes = new byte[]
            {
                27,
                112,
                0,
                69,
                69
            };
            this.serialPortSettingCashbox.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// With ValueMember set, SelectedValue is the key string, so the cast fails and the catch
        /// returns it via ToString. The cast works only if the whole pair is the value.
        /// </summary>
        private string get_sw_key()
        {
            string temp;
            try
            {
                temp = ((KeyValuePair<string, string>)this.cb_weighs.SelectedValue).Key;
            }
            catch
            {
                temp = this.cb_weighs.SelectedValue.ToString();
            }
            return temp;
        }

        private string get_scale_key()
        {
            string temp;
            try
            {
                temp = ((KeyValuePair<string, string>)this.cb_scalebars.SelectedValue).Key;
            }
            catch
            {
                temp = this.cb_scalebars.SelectedValue.ToString();
            }
            return temp;
        }

        /// <summary>
        /// Rows whose group number is at or above interface_sort move by height: 1 is the barcode
        /// row, 2 the display, 3 the cash box, 4 the buttons. The form and output box also grow by
        /// height. For example, flex_move(3, 94) moves the cash box and button rows down 94 and
        /// makes the form 94 taller.
        /// </summary>
        private void flex_move(int interface_sort, int height)
        {
            if (interface_sort <= 1)
            {
                this.lab_ScaleBar.Location = new Point(this.lab_ScaleBar.Location.X, this.lab_ScaleBar.Location.Y + height);
                this.cb_scalebars.Location = new Point(this.cb_scalebars.Location.X, this.cb_scalebars.Location.Y + height);
                this.lab_scale.Location = new Point(this.lab_scale.Location.X, this.lab_scale.Location.Y + height);
            }
            if (interface_sort <= 2)
            {
                this.Cst_LED_Screen.Location = new Point(this.Cst_LED_Screen.Location.X, this.Cst_LED_Screen.Location.Y + height);
                this.cstSettingBox.Location = new Point(this.cstSettingBox.Location.X, this.cstSettingBox.Location.Y + height);
            }
            if (interface_sort <= 3)
            {
                this.cashBoxCheck.Location = new Point(this.cashBoxCheck.Location.X, this.cashBoxCheck.Location.Y + height);
                this.groupBox_cb.Location = new Point(this.groupBox_cb.Location.X, this.groupBox_cb.Location.Y + height);
            }
            if (interface_sort <= 4)
            {
                this.btnBox.Location = new Point(this.btnBox.Location.X, this.btnBox.Location.Y + height);
                this.showBtnGroup.Location = new Point(this.showBtnGroup.Location.X, this.showBtnGroup.Location.Y + height);
            }
            base.Size = new Size(base.Size.Width, base.Size.Height + height);
            this.showWeightBox.Size = new Size(this.showWeightBox.Size.Width, this.showWeightBox.Size.Height + height);
        }

        private void cb_weighs_Changed(object sender, EventArgs e)
        {
            string sw_value = this.get_sw_key();
            this.Weigh_Change(sw_value);
        }

        /// <summary>
        /// Each flex_move here happens only when weighBox actually changes visibility, so the ±104
        /// shifts stay balanced.
        /// </summary>
        private void Weigh_Change(string sw_value)
        {
            if (string.Equals(sw_value, "None"))
            {
                // A running test view is closed first so its width change is undone.
                if (this.showWeightBox.Visible)
                {
                    this.IfShowWeightBox(false);
                }
                if (this.weighBox.Visible)
                {
                    this.weighBox.Visible = false;
                    this.flex_move(1, -104);
                }
                this.btnWeightTest.Visible = false;
            }
            else if (string.Equals(sw_value, "TOLEDO-FreshWay") || string.Equals(sw_value, "RM5800-AD2000"))
            {
                if (this.weighBox.Visible)
                {
                    this.weighBox.Visible = false;
                    this.flex_move(1, -104);
                }
                this.btnWeightTest.Visible = true;
                this.clearShowWeighScreen.Text = "清空显示";
                if (string.Equals(sw_value, "TOLEDO-FreshWay"))
                {
                    this.clearShowWeighScreen.Text = "重量清零";
                }
            }
            else
            {
                this.clearShowWeighScreen.Text = "清空显示";
                if (!this.weighBox.Visible)
                {
                    this.weighBox.Visible = true;
                    this.btnWeightTest.Visible = true;
                    this.flex_move(1, 104);
                }
                // The command field is shown only for models that send text commands; the send
                // button is also hidden for models read purely from incoming data.
                if (string.Equals(sw_value, "PS1X") || string.Equals(sw_value, "TY-1518") || string.Equals(sw_value, "WINTEC343") || string.Equals(sw_value, "MS1500") || FormSetting.pbxScales.Contains(sw_value))
                {
                    this.label_command.Visible = false;
                    this.t_command.Visible = false;
                }
                else
                {
                    this.label_command.Visible = true;
                    this.t_command.Visible = true;
                }
                if (string.Equals(sw_value, "TY-1518") || string.Equals(sw_value, "WINTEC343") || string.Equals(sw_value, "MS1500") || FormSetting.pbxScales.Contains(sw_value))
                {
                    this.sendCommand.Visible = false;
                    return;
                }
                this.sendCommand.Visible = true;
            }
        }

        private void cb_scalebars_Changed(object sender, EventArgs e)
        {
            string scale_value = this.get_scale_key();
            this.Scalebars_Change(scale_value);
        }

        /// <summary>
        /// Any choice other than None shows the barcode format note; the ±32 shift runs only when
        /// visibility actually changes.
        /// </summary>
        private void Scalebars_Change(string scale_key)
        {
            if (!string.Equals(scale_key, "None"))
            {
                if (string.Equals(scale_key, "Money"))
                {
                    this.lab_scale.Text = "    请保证条形码的格式为13位的条码，第2-7位为商品编码，第8-12位不含小数点的商品总价(单位:分)。";
                }
                else
                {
                    this.lab_scale.Text = "    请保证条形码的格式为13位的条码，第2-7位为商品编码，第8-12位不含小数点的商品重量(单位:g)。";
                }
                if (this.lab_scale.Visible)
                {
                    return;
                }
                this.lab_scale.Visible = true;
                this.flex_move(2, 32);
                return;
            }
            else
            {
                if (!this.lab_scale.Visible)
                {
                    return;
                }
                this.lab_scale.Visible = false;
                this.lab_scale.Text = "";
                this.flex_move(2, -32);
                return;
            }
        }

        private void Cst_LED_Screen_CheckedChanged(object sender, EventArgs e)
        {
            this.Cst_Led_Check(this.Cst_LED_Screen.Checked);
        }

        /// <summary>
        /// Each call shifts by 94, so it relies on CheckedChanged firing only on real changes.
        /// </summary>
        private void Cst_Led_Check(bool if_check)
        {
            if (if_check)
            {
                this.cstSettingBox.Visible = true;
                this.btnCstTest.Visible = true;
                this.flex_move(3, 94);
                return;
            }
            this.cstSettingBox.Visible = false;
            this.btnCstTest.Visible = false;
            this.flex_move(3, -94);
        }

        private void moneyBoxCheck_CheckedChanged(object sender, EventArgs e)
        {
            this.cashbox_Check(this.cashBoxCheck.Checked);
        }

        /// <summary>
        /// Shifts by 41 per change, and pairs with the designer's checked default as in
        /// Cst_Led_Check.
        /// </summary>
        private void cashbox_Check(bool if_check)
        {
            if (if_check)
            {
                this.groupBox_cb.Visible = true;
                this.btnOpenCashBox.Visible = true;
                this.flex_move(4, 41);
                return;
            }
            this.groupBox_cb.Visible = false;
            this.btnOpenCashBox.Visible = false;
            this.flex_move(4, -41);
        }

        /// <summary>
        /// Widens or narrows the form and setBox by 266 to reveal the output box placed at x 436,
        /// and locks the scale fields while testing. Clearing the box also resets the error guard
        /// used by the data handlers.
        /// </summary>
        private void IfShowWeightBox(bool if_show)
        {
            int plus_width = 266;
            this.showWeightBox.Visible = if_show;
            this.showBtnGroup.Visible = if_show;
            this.btnWeightTest.Visible = !if_show;
            this.cb_weighs.Enabled = !if_show;
            this.t_port.Enabled = !if_show;
            this.t_rate.Enabled = !if_show;
            this.t_bytesize.Enabled = !if_show;
            this.t_stopbyte.Enabled = !if_show;
            this.t_parity.Enabled = !if_show;
            this.t_command.Enabled = !if_show;
            this.showWeightBox.Clear();
            if (if_show)
            {
                base.Size = new Size(base.Size.Width + plus_width, base.Size.Height);
                this.setBox.Size = new Size(this.setBox.Size.Width + plus_width, this.setBox.Size.Height);
                this.showWeightBox.AppendText(this.formatShowMessage("打开串口成功"));
                return;
            }
            base.Size = new Size(base.Size.Width - plus_width, base.Size.Height);
            this.setBox.Size = new Size(this.setBox.Size.Width - plus_width, this.setBox.Size.Height);
        }

        private void clearShowWeighScreen_Click(object sender, EventArgs e)
        {
            // For FreshWay this button zeroes the scale after a Yes confirmation; otherwise it
            // clears the output, which lets data processing resume after an error.
            string key = this.get_sw_key();
            if (string.Equals(key, "TOLEDO-FreshWay"))
            {
                if (MessageBox.Show("清零后，当前重量将置为零，请谨慎操作。确认是否清零？", "确认清零", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ToledoFreshWay.send_zero();
                    return;
                }
            }
            else
            {
                this.showWeightBox.Clear();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls. It subscribes both combo handlers that the constructor then
        /// detaches, starts both option check boxes checked, and places the output box and its
        /// buttons beyond the initial width so that only IfShowWeightBox's widening shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSetting));
            this.serialPortSetting = new SerialPort(this.components);
            this.serialPortSettingCS = new SerialPort(this.components);
            this.cst_port = new ComboBox();
            this.cst_parity = new ComboBox();
            this.cst_stopbyte = new ComboBox();
            this.cst_rate = new ComboBox();
            this.cst_bytesize = new ComboBox();
            this.label_cstp = new Label();
            this.label_cstr = new Label();
            this.label1_cstbyte = new Label();
            this.label_cststop = new Label();
            this.label_cstparity = new Label();
            this.cstSettingBox = new GroupBox();
            this.Cst_LED_Screen = new CheckBox();
            this.weighBox = new GroupBox();
            this.t_port = new ComboBox();
            this.t_parity = new ComboBox();
            this.t_stopbyte = new ComboBox();
            this.t_rate = new ComboBox();
            this.t_bytesize = new ComboBox();
            this.t_command = new TextBox();
            this.label_command = new Label();
            this.label_port = new Label();
            this.label_rate = new Label();
            this.label_bytesize = new Label();
            this.label_stopbyte = new Label();
            this.label_parity = new Label();
            this.setBox = new GroupBox();
            this.groupBox_cb = new GroupBox();
            this.btnOpenCashBox = new Button();
            this.cashbox_port = new ComboBox();
            this.label_cbp = new Label();
            this.cashBoxCheck = new CheckBox();
            this.cb_scalebars = new ComboBox();
            this.lab_ScaleBar = new Label();
            this.cb_weighs = new ComboBox();
            this.lab_weigh = new Label();
            this.lab_scale = new Label();
            this.btnBox = new GroupBox();
            this.btnSave = new Button();
            this.btnWeightTest = new Button();
            this.btnCstTest = new Button();
            this.lab_remark = new Label();
            this.showBtnGroup = new GroupBox();
            this.clearShowWeighScreen = new Button();
            this.closeWeighTest = new Button();
            this.sendCommand = new Button();
            this.showWeightBox = new TextBox();
            this.serialPortSettingCashbox = new SerialPort(this.components);
            this.cstSettingBox.SuspendLayout();
            this.weighBox.SuspendLayout();
            this.setBox.SuspendLayout();
            this.groupBox_cb.SuspendLayout();
            this.btnBox.SuspendLayout();
            this.showBtnGroup.SuspendLayout();
            base.SuspendLayout();
            this.serialPortSetting.DataReceived += this.SerialPortDataReceive;
            this.cst_port.FlatStyle = FlatStyle.Popup;
            this.cst_port.FormattingEnabled = true;
            this.cst_port.Location = new Point(106, 12);
            this.cst_port.Name = "cst_port";
            this.cst_port.Size = new Size(80, 20);
            this.cst_port.TabIndex = 25;
            this.cst_parity.FlatStyle = FlatStyle.Popup;
            this.cst_parity.FormattingEnabled = true;
            this.cst_parity.Items.AddRange(new object[]
            {
                "0",
                "1",
                "2"
            });
            this.cst_parity.Location = new Point(106, 69);
            this.cst_parity.Name = "cst_parity";
            this.cst_parity.Size = new Size(80, 20);
            this.cst_parity.TabIndex = 24;
            this.cst_stopbyte.FlatStyle = FlatStyle.Popup;
            this.cst_stopbyte.FormattingEnabled = true;
            this.cst_stopbyte.Items.AddRange(new object[]
            {
                "1",
                "2",
                "3"
            });
            this.cst_stopbyte.Location = new Point(303, 39);
            this.cst_stopbyte.Name = "cst_stopbyte";
            this.cst_stopbyte.Size = new Size(80, 20);
            this.cst_stopbyte.TabIndex = 23;
            this.cst_rate.BackColor = SystemColors.Window;
            this.cst_rate.Cursor = Cursors.Default;
            this.cst_rate.FlatStyle = FlatStyle.Popup;
            this.cst_rate.ForeColor = SystemColors.WindowText;
            this.cst_rate.FormattingEnabled = true;
            this.cst_rate.Items.AddRange(new object[]
            {
                "2400",
                "9600"
            });
            this.cst_rate.Location = new Point(302, 12);
            this.cst_rate.Name = "cst_rate";
            this.cst_rate.Size = new Size(81, 20);
            this.cst_rate.TabIndex = 22;
            this.cst_bytesize.FlatStyle = FlatStyle.Popup;
            this.cst_bytesize.FormattingEnabled = true;
            this.cst_bytesize.Items.AddRange(new object[]
            {
                "5",
                "6",
                "7",
                "8"
            });
            this.cst_bytesize.Location = new Point(106, 43);
            this.cst_bytesize.Name = "cst_bytesize";
            this.cst_bytesize.Size = new Size(80, 20);
            this.cst_bytesize.TabIndex = 21;
            this.label_cstp.Location = new Point(28, 17);
            this.label_cstp.Name = "label_cstp";
            this.label_cstp.Size = new Size(81, 16);
            this.label_cstp.TabIndex = 16;
            this.label_cstp.Text = "客显串口号：";
            this.label_cstr.Location = new Point(230, 14);
            this.label_cstr.Name = "label_cstr";
            this.label_cstr.Size = new Size(91, 16);
            this.label_cstr.TabIndex = 17;
            this.label_cstr.Text = "客显波特率：";
            this.label1_cstbyte.Location = new Point(28, 43);
            this.label1_cstbyte.Name = "label1_cstbyte";
            this.label1_cstbyte.Size = new Size(81, 16);
            this.label1_cstbyte.TabIndex = 18;
            this.label1_cstbyte.Text = "客显数据位：";
            this.label_cststop.Location = new Point(230, 43);
            this.label_cststop.Name = "label_cststop";
            this.label_cststop.Size = new Size(91, 16);
            this.label_cststop.TabIndex = 19;
            this.label_cststop.Text = "客显停止位：";
            this.label_cstparity.Location = new Point(28, 72);
            this.label_cstparity.Name = "label_cstparity";
            this.label_cstparity.Size = new Size(81, 16);
            this.label_cstparity.TabIndex = 20;
            this.label_cstparity.Text = "客显校验位：";
            this.cstSettingBox.Controls.Add(this.cst_port);
            this.cstSettingBox.Controls.Add(this.cst_parity);
            this.cstSettingBox.Controls.Add(this.label_cstparity);
            this.cstSettingBox.Controls.Add(this.cst_stopbyte);
            this.cstSettingBox.Controls.Add(this.label_cststop);
            this.cstSettingBox.Controls.Add(this.cst_rate);
            this.cstSettingBox.Controls.Add(this.label1_cstbyte);
            this.cstSettingBox.Controls.Add(this.cst_bytesize);
            this.cstSettingBox.Controls.Add(this.label_cstr);
            this.cstSettingBox.Controls.Add(this.label_cstp);
            this.cstSettingBox.Location = new Point(11, 222);
            this.cstSettingBox.Name = "cstSettingBox";
            this.cstSettingBox.Size = new Size(414, 94);
            this.cstSettingBox.TabIndex = 5;
            this.cstSettingBox.TabStop = false;
            this.Cst_LED_Screen.AutoSize = true;
            this.Cst_LED_Screen.Checked = true;
            this.Cst_LED_Screen.CheckState = CheckState.Checked;
            this.Cst_LED_Screen.Location = new Point(11, 203);
            this.Cst_LED_Screen.Name = "Cst_LED_Screen";
            this.Cst_LED_Screen.Size = new Size(180, 16);
            this.Cst_LED_Screen.TabIndex = 15;
            this.Cst_LED_Screen.Text = "客显串口设置(双屏请勿勾选)";
            this.Cst_LED_Screen.UseVisualStyleBackColor = true;
            this.Cst_LED_Screen.CheckedChanged += this.Cst_LED_Screen_CheckedChanged;
            this.weighBox.Controls.Add(this.t_port);
            this.weighBox.Controls.Add(this.t_parity);
            this.weighBox.Controls.Add(this.t_stopbyte);
            this.weighBox.Controls.Add(this.t_rate);
            this.weighBox.Controls.Add(this.t_bytesize);
            this.weighBox.Controls.Add(this.t_command);
            this.weighBox.Controls.Add(this.label_command);
            this.weighBox.Controls.Add(this.label_port);
            this.weighBox.Controls.Add(this.label_rate);
            this.weighBox.Controls.Add(this.label_bytesize);
            this.weighBox.Controls.Add(this.label_stopbyte);
            this.weighBox.Controls.Add(this.label_parity);
            this.weighBox.Location = new Point(11, 32);
            this.weighBox.Name = "weighBox";
            this.weighBox.Size = new Size(414, 108);
            this.weighBox.TabIndex = 17;
            this.weighBox.TabStop = false;
            this.t_port.FlatStyle = FlatStyle.Popup;
            this.t_port.FormattingEnabled = true;
            this.t_port.Location = new Point(94, 11);
            this.t_port.Name = "t_port";
            this.t_port.Size = new Size(80, 20);
            this.t_port.TabIndex = 28;
            this.t_parity.FlatStyle = FlatStyle.Popup;
            this.t_parity.FormattingEnabled = true;
            this.t_parity.Items.AddRange(new object[]
            {
                "0",
                "1",
                "2"
            });
            this.t_parity.Location = new Point(94, 72);
            this.t_parity.Name = "t_parity";
            this.t_parity.Size = new Size(80, 20);
            this.t_parity.TabIndex = 27;
            this.t_stopbyte.FlatStyle = FlatStyle.Popup;
            this.t_stopbyte.FormattingEnabled = true;
            this.t_stopbyte.Items.AddRange(new object[]
            {
                "1",
                "2",
                "3"
            });
            this.t_stopbyte.Location = new Point(305, 39);
            this.t_stopbyte.Name = "t_stopbyte";
            this.t_stopbyte.Size = new Size(80, 20);
            this.t_stopbyte.TabIndex = 26;
            this.t_rate.BackColor = SystemColors.Window;
            this.t_rate.Cursor = Cursors.Default;
            this.t_rate.FlatStyle = FlatStyle.Popup;
            this.t_rate.ForeColor = SystemColors.WindowText;
            this.t_rate.FormattingEnabled = true;
            this.t_rate.Items.AddRange(new object[]
            {
                "9600",
                "19200",
                "38400",
                "57600",
                "115200"
            });
            this.t_rate.Location = new Point(304, 12);
            this.t_rate.Name = "t_rate";
            this.t_rate.Size = new Size(81, 20);
            this.t_rate.TabIndex = 25;
            this.t_bytesize.FlatStyle = FlatStyle.Popup;
            this.t_bytesize.FormattingEnabled = true;
            this.t_bytesize.Items.AddRange(new object[]
            {
                "5",
                "6",
                "7",
                "8"
            });
            this.t_bytesize.Location = new Point(94, 42);
            this.t_bytesize.Name = "t_bytesize";
            this.t_bytesize.Size = new Size(80, 20);
            this.t_bytesize.TabIndex = 24;
            this.t_command.BorderStyle = BorderStyle.FixedSingle;
            this.t_command.Location = new Point(305, 70);
            this.t_command.Name = "t_command";
            this.t_command.Size = new Size(80, 21);
            this.t_command.TabIndex = 23;
            this.t_command.Text = "P";
            this.t_command.Visible = false;
            this.label_command.Location = new Point(230, 75);
            this.label_command.Name = "label_command";
            this.label_command.Size = new Size(69, 16);
            this.label_command.TabIndex = 20;
            this.label_command.Text = "发送指令：";
            this.label_command.Visible = false;
            this.label_port.Location = new Point(30, 17);
            this.label_port.Name = "label_port";
            this.label_port.Size = new Size(56, 16);
            this.label_port.TabIndex = 15;
            this.label_port.Text = "串口号：";
            this.label_rate.Location = new Point(232, 14);
            this.label_rate.Name = "label_rate";
            this.label_rate.Size = new Size(65, 16);
            this.label_rate.TabIndex = 16;
            this.label_rate.Text = "波特率：";
            this.label_bytesize.Location = new Point(30, 43);
            this.label_bytesize.Name = "label_bytesize";
            this.label_bytesize.Size = new Size(56, 16);
            this.label_bytesize.TabIndex = 17;
            this.label_bytesize.Text = "数据位：";
            this.label_stopbyte.Location = new Point(232, 43);
            this.label_stopbyte.Name = "label_stopbyte";
            this.label_stopbyte.Size = new Size(65, 16);
            this.label_stopbyte.TabIndex = 18;
            this.label_stopbyte.Text = "停止位：";
            this.label_parity.Location = new Point(30, 75);
            this.label_parity.Name = "label_parity";
            this.label_parity.Size = new Size(56, 16);
            this.label_parity.TabIndex = 19;
            this.label_parity.Text = "校验位：";
            this.setBox.Controls.Add(this.groupBox_cb);
            this.setBox.Controls.Add(this.cashBoxCheck);
            this.setBox.Controls.Add(this.cb_scalebars);
            this.setBox.Controls.Add(this.lab_ScaleBar);
            this.setBox.Controls.Add(this.cb_weighs);
            this.setBox.Controls.Add(this.lab_weigh);
            this.setBox.Controls.Add(this.lab_scale);
            this.setBox.Controls.Add(this.cstSettingBox);
            this.setBox.Controls.Add(this.btnBox);
            this.setBox.Controls.Add(this.lab_remark);
            this.setBox.Controls.Add(this.showBtnGroup);
            this.setBox.Controls.Add(this.showWeightBox);
            this.setBox.Controls.Add(this.weighBox);
            this.setBox.Controls.Add(this.Cst_LED_Screen);
            this.setBox.ForeColor = Color.FromArgb(28, 28, 28);
            this.setBox.Location = new Point(12, 2);
            this.setBox.Name = "setBox";
            this.setBox.Size = new Size(436, 427);
            this.setBox.TabIndex = 4;
            this.setBox.TabStop = false;
            this.groupBox_cb.Controls.Add(this.btnOpenCashBox);
            this.groupBox_cb.Controls.Add(this.cashbox_port);
            this.groupBox_cb.Controls.Add(this.label_cbp);
            this.groupBox_cb.Location = new Point(9, 338);
            this.groupBox_cb.Name = "groupBox_cb";
            this.groupBox_cb.Size = new Size(414, 41);
            this.groupBox_cb.TabIndex = 33;
            this.groupBox_cb.TabStop = false;
            this.btnOpenCashBox.FlatStyle = FlatStyle.Popup;
            this.btnOpenCashBox.Location = new Point(317, 12);
            this.btnOpenCashBox.Name = "btnOpenCashBox";
            this.btnOpenCashBox.Size = new Size(75, 23);
            this.btnOpenCashBox.TabIndex = 26;
            this.btnOpenCashBox.Text = "开钱箱";
            this.btnOpenCashBox.Click += this.btnOpenMoneyBox_Click;
            this.cashbox_port.FlatStyle = FlatStyle.Popup;
            this.cashbox_port.FormattingEnabled = true;
            this.cashbox_port.Location = new Point(106, 15);
            this.cashbox_port.Name = "cashbox_port";
            this.cashbox_port.Size = new Size(80, 20);
            this.cashbox_port.TabIndex = 25;
            this.label_cbp.Location = new Point(28, 20);
            this.label_cbp.Name = "label_cbp";
            this.label_cbp.Size = new Size(81, 16);
            this.label_cbp.TabIndex = 16;
            this.label_cbp.Text = "客显串口号：";
            this.cashBoxCheck.AutoSize = true;
            this.cashBoxCheck.Checked = true;
            this.cashBoxCheck.CheckState = CheckState.Checked;
            this.cashBoxCheck.Location = new Point(12, 323);
            this.cashBoxCheck.Name = "cashBoxCheck";
            this.cashBoxCheck.Size = new Size(72, 16);
            this.cashBoxCheck.TabIndex = 32;
            this.cashBoxCheck.Text = "钱箱设置";
            this.cashBoxCheck.UseVisualStyleBackColor = true;
            this.cashBoxCheck.CheckedChanged += this.moneyBoxCheck_CheckedChanged;
            this.cb_scalebars.BackColor = SystemColors.Control;
            this.cb_scalebars.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_scalebars.FlatStyle = FlatStyle.Flat;
            this.cb_scalebars.FormattingEnabled = true;
            this.cb_scalebars.ImeMode = ImeMode.Off;
            this.cb_scalebars.Location = new Point(90, 143);
            this.cb_scalebars.Name = "cb_scalebars";
            this.cb_scalebars.Size = new Size(167, 20);
            this.cb_scalebars.TabIndex = 30;
            this.cb_scalebars.SelectedIndexChanged += this.cb_scalebars_Changed;
            this.lab_ScaleBar.Location = new Point(9, 146);
            this.lab_ScaleBar.Name = "lab_ScaleBar";
            this.lab_ScaleBar.Size = new Size(84, 16);
            this.lab_ScaleBar.TabIndex = 31;
            this.lab_ScaleBar.Text = "条码秤设置:";
            this.cb_weighs.BackColor = SystemColors.Control;
            this.cb_weighs.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cb_weighs.FlatStyle = FlatStyle.Flat;
            this.cb_weighs.FormattingEnabled = true;
            this.cb_weighs.ImeMode = ImeMode.Off;
            this.cb_weighs.Location = new Point(92, 14);
            this.cb_weighs.Name = "cb_weighs";
            this.cb_weighs.Size = new Size(167, 20);
            this.cb_weighs.TabIndex = 29;
            this.cb_weighs.SelectedIndexChanged += this.cb_weighs_Changed;
            this.lab_weigh.Location = new Point(11, 17);
            this.lab_weigh.Name = "lab_weigh";
            this.lab_weigh.Size = new Size(84, 16);
            this.lab_weigh.TabIndex = 29;
            this.lab_weigh.Text = "通讯秤设置:";
            this.lab_scale.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 134);
            this.lab_scale.Location = new Point(11, 167);
            this.lab_scale.Name = "lab_scale";
            this.lab_scale.Size = new Size(425, 32);
            this.lab_scale.TabIndex = 22;
            this.lab_scale.Text = "    若勾选此选项，请保证条形码的格式正确，即13位的条码，第二位到第7位为商品编码，第8位到第12位不含小数点的商品重量。";
            this.btnBox.Controls.Add(this.btnSave);
            this.btnBox.Controls.Add(this.btnWeightTest);
            this.btnBox.Controls.Add(this.btnCstTest);
            this.btnBox.Location = new Point(0, 389);
            this.btnBox.Margin = new Padding(0);
            this.btnBox.Name = "btnBox";
            this.btnBox.Size = new Size(425, 40);
            this.btnBox.TabIndex = 18;
            this.btnBox.TabStop = false;
            this.btnSave.FlatStyle = FlatStyle.Popup;
            this.btnSave.Location = new Point(347, 10);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 10;
            this.btnSave.Text = "保存配置";
            this.btnSave.Click += this.saveSetting;
            this.btnWeightTest.FlatStyle = FlatStyle.Popup;
            this.btnWeightTest.Location = new Point(260, 10);
            this.btnWeightTest.Name = "btnWeightTest";
            this.btnWeightTest.Size = new Size(75, 23);
            this.btnWeightTest.TabIndex = 11;
            this.btnWeightTest.Text = "称重测试";
            this.btnWeightTest.Click += this.weighTest;
            this.btnCstTest.FlatStyle = FlatStyle.Popup;
            this.btnCstTest.Location = new Point(176, 10);
            this.btnCstTest.Name = "btnCstTest";
            this.btnCstTest.Size = new Size(66, 23);
            this.btnCstTest.TabIndex = 12;
            this.btnCstTest.Text = "客显测试";
            this.btnCstTest.Click += this.btnCstTest_Click;
            this.lab_remark.AutoSize = true;
            this.lab_remark.ForeColor = Color.Red;
            this.lab_remark.Location = new Point(436, 11);
            this.lab_remark.Name = "lab_remark";
            this.lab_remark.Size = new Size(245, 12);
            this.lab_remark.TabIndex = 20;
            this.lab_remark.Text = "如果没有稳定回发，尝试一下点击\"发送指令\"";
            this.showBtnGroup.Controls.Add(this.clearShowWeighScreen);
            this.showBtnGroup.Controls.Add(this.closeWeighTest);
            this.showBtnGroup.Controls.Add(this.sendCommand);
            this.showBtnGroup.Location = new Point(436, 390);
            this.showBtnGroup.Margin = new Padding(0);
            this.showBtnGroup.Name = "showBtnGroup";
            this.showBtnGroup.Size = new Size(255, 44);
            this.showBtnGroup.TabIndex = 19;
            this.showBtnGroup.TabStop = false;
            this.showBtnGroup.Visible = false;
            this.clearShowWeighScreen.FlatStyle = FlatStyle.Popup;
            this.clearShowWeighScreen.Location = new Point(6, 9);
            this.clearShowWeighScreen.Name = "clearShowWeighScreen";
            this.clearShowWeighScreen.Size = new Size(69, 23);
            this.clearShowWeighScreen.TabIndex = 13;
            this.clearShowWeighScreen.Text = "清空显示";
            this.clearShowWeighScreen.Click += this.clearShowWeighScreen_Click;
            this.closeWeighTest.FlatStyle = FlatStyle.Popup;
            this.closeWeighTest.Location = new Point(153, 9);
            this.closeWeighTest.Name = "closeWeighTest";
            this.closeWeighTest.Size = new Size(90, 23);
            this.closeWeighTest.TabIndex = 11;
            this.closeWeighTest.Text = "结束称重测试";
            this.closeWeighTest.Click += this.closeWeighTest_Click;
            this.sendCommand.FlatStyle = FlatStyle.Popup;
            this.sendCommand.Location = new Point(81, 9);
            this.sendCommand.Name = "sendCommand";
            this.sendCommand.Size = new Size(66, 23);
            this.sendCommand.TabIndex = 12;
            this.sendCommand.Text = "发送指令";
            this.sendCommand.Click += this.sendCommand_Click;
            this.showWeightBox.Location = new Point(436, 26);
            this.showWeightBox.Multiline = true;
            this.showWeightBox.Name = "showWeightBox";
            this.showWeightBox.ReadOnly = true;
            this.showWeightBox.Size = new Size(255, 361);
            this.showWeightBox.TabIndex = 19;
            this.showWeightBox.Visible = false;
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(452, 432);
            base.Controls.Add(this.setBox);
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Location = new Point(0, 50);
            base.Name = "FormSetting";
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "参数设置";
            base.Closing += this.FormSetting_Closing;
            base.Load += this.FormSetting_Load;
            this.cstSettingBox.ResumeLayout(false);
            this.weighBox.ResumeLayout(false);
            this.weighBox.PerformLayout();
            this.setBox.ResumeLayout(false);
            this.setBox.PerformLayout();
            this.groupBox_cb.ResumeLayout(false);
            this.btnBox.ResumeLayout(false);
            this.showBtnGroup.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private FormMain __formMain;

        /// <summary>
        /// Read in FormSetting_Load and rewritten in saveSetting under the per-user local
        /// application data folder.
        /// </summary>
        private static string strComfigFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\lorledor\\comfig.xml";

        private List<KeyValuePair<string, string>> listItem = new List<KeyValuePair<string, string>>();

        private List<KeyValuePair<string, string>> listItem_scalebar = new List<KeyValuePair<string, string>>();

        private Dictionary<string, string> dictItem = new Dictionary<string, string>();

        private Dictionary<string, string> dictItem_scalebar = new Dictionary<string, string>();

        /// <summary>
        /// Filled only from the file's Url node and written back on save.
        /// </summary>
        private static string __url = "";

        /// <summary>
        /// Kept only to carry WaitTime through a save; "200" stands when the file lacks it.
        /// </summary>
        private static string __waitTime = "200";

        private static int __ifLog = 0;

        /// <summary>
        /// 1 while the PS1X library port opened by weighTest is open; closeWeighTest_Click and
        /// FormSetting_Closing reset it to 0.
        /// </summary>
        private static int __ps1xflag = 0;

        /// <summary>
        /// Holds serial text that has not yet been parsed, across DataReceived calls; weighTest
        /// resets it.
        /// </summary>
        private static string __tempReturn = "";

        /// <summary>
        /// False until a first frame piece is shown; it picks between the double-length and
        /// single-length wait in ResolveScaleRet.
        /// </summary>
        private static bool __received_port_ret = false;

        /// <summary>
        /// Models sharing one frame layout: 16-char frames, with the first 10 chars of each piece
        /// shown and no command send.
        /// </summary>
        private static string[] pbxScales = new string[]
        {
            "PBX-OS2X",
            "YX-VTOP15T",
            "TY-1528"
        };

        private IContainer components;

        /// <summary>
        /// Used for the weighing test; its DataReceived drives ResolveScaleRet.
        /// </summary>
        private SerialPort serialPortSetting;

        private SerialPort serialPortSettingCS;

        private ComboBox cst_port;

        private ComboBox cst_parity;

        private ComboBox cst_stopbyte;

        private ComboBox cst_rate;

        private ComboBox cst_bytesize;

        private Label label_cstp;

        private Label label_cstr;

        private Label label1_cstbyte;

        private Label label_cststop;

        private Label label_cstparity;

        private GroupBox cstSettingBox;

        private CheckBox Cst_LED_Screen;

        private GroupBox weighBox;

        private ComboBox t_port;

        private ComboBox t_parity;

        private ComboBox t_stopbyte;

        private ComboBox t_rate;

        private ComboBox t_bytesize;

        private TextBox t_command;

        private Label label_command;

        private Label label_port;

        private Label label_rate;

        private Label label_bytesize;

        private Label label_stopbyte;

        private Label label_parity;

        private GroupBox setBox;

        private GroupBox btnBox;

        private Button btnSave;

        private Button btnWeightTest;

        private Button btnCstTest;

        private TextBox showWeightBox;

        private GroupBox showBtnGroup;

        private Button closeWeighTest;

        private Button sendCommand;

        private Button clearShowWeighScreen;

        private Label lab_remark;

        private Label lab_scale;

        private ComboBox cb_weighs;

        private Label lab_weigh;

        private ComboBox cb_scalebars;

        private Label lab_ScaleBar;

        private GroupBox groupBox_cb;

        private Button btnOpenCashBox;

        private ComboBox cashbox_port;

        private Label label_cbp;

        private CheckBox cashBoxCheck;

        private SerialPort serialPortSettingCashbox;

        /// <summary>
        /// Signature of DoAsyncEvent, so it can be run by BeginInvoke and its result read in
        /// CallBack.
        /// </summary>
        private delegate string CstTestAsyncDelegate();
    }
}
