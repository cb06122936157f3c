/*
 * Edits and tests the serial settings for a weighing scale and an optional customer display,
 * stored as XML in comfig.xml. Load fills the port lists from the machine, then reads the file
 * through serPortSetting and getAppsetting, or falls back to built-in values. Save writes the
 * controls back and closes the form. The weigh test opens serialPortSetting with the typed
 * settings and writes the command, and the reply comes back through the DataReceived handler. The
 * display test runs on a pool thread and reports through CallBack, and closing always releases the
 * port and calls Refresh_Load on the main form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Runtime.Remoting.Messaging;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Lorledor;

namespace lorledor
{
    public class FormSetting : Form
    {
        /// <summary>
        /// Kept so the Closing handler can call Refresh_Load on the form that opened this one.
        /// </summary>
        FormMain __formMain;

        private IContainer components;
        private Label label1;
        private GroupBox groupBox1;
        private Label label3;
        private Label label4;
        private Label label5;
        private Label label6;
        private Button btnSave;
        /// <summary>
        /// Used only by the weigh test. It is created inside components, so Dispose releases it
        /// with the form.
        /// </summary>
        private SerialPort serialPortSetting;
        private Label label2;
        private Label label7;
        private TextBox t_url;
        private Button btnWeightTest;
        private TextBox t_command;
        private ComboBox t_rate;
        private ComboBox t_bytesize;
        private ComboBox t_stopbyte;
        private ComboBox t_parity;
        private ComboBox t_port;
        private CheckBox Cst_LED_Screen;
        private ComboBox cst_port;
        private ComboBox cst_parity;
        private ComboBox cst_stopbyte;
        private ComboBox cst_rate;
        private ComboBox cst_bytesize;
        private Label label8;
        private Label label9;
        private Label label10;
        private Label label11;
        private Label label12;
        private GroupBox cstSettingBox;
        private Button btnCstTest;

        /// <summary>
        /// Resolved once, from the working directory at the time the class is first used, so a
        /// later change of working directory does not move the file.
        /// </summary>
        static string strComfigFile = Directory.GetCurrentDirectory() + "\\comfig.xml";
        /// <summary>
        /// These two are static, so values loaded by one FormSetting stay for the next one. When no
        /// file exists, "1000" and 0 apply only if no earlier instance loaded other values.
        /// </summary>
        static string __waitTime = "1000";
        static int __ifLog = 0;    //1=写日志，0=不写日志

        /// <summary>
        /// Matches DoAsyncEvent, which returns the error text or "" so the result can travel back
        /// through EndInvoke.
        /// </summary>
        delegate string CstTestAsyncDelegate();

        public FormSetting(FormMain fM)
        {
            InitializeComponent();
            // Serial DataReceived fires on a worker thread and the display test runs on a pool
            // thread; this turns off the cross-thread control check so those paths can read and
            // write the form's controls.
            CheckForIllegalCrossThreadCalls = false;
            __formMain = fM;
        }

        private void FormSetting_Load(object sender, EventArgs e)
        {
            // With no ports, both port lists stay empty, but the form still loads saved or default
            // values.
            if (!getPCPort()) { MessageBox.Show("\r\n没有可用串口，请检查是否已连接设备，并安装好驱动！"); };

            if (File.Exists(strComfigFile))
            {
                serPortSetting(strComfigFile);
            }
            else
            {
                // These defaults apply only when no config file exists, and they are not saved
                // until Save is pressed.
                t_port.Text = "COM3"; t_rate.Text = "9600"; t_bytesize.Text = "8"; t_stopbyte.Text = "1"; t_parity.Text = "0";
                // This address differs from the designer's t_url text. It wins because Load runs
                // after InitializeComponent.
                t_url.Text = "http://cashier.example/admin/cashier";
                t_command.Text = "P";
                Cst_LED_Screen.Checked = false;
                cst_port.Text = "COM2"; cst_rate.Text = "2400"; cst_bytesize.Text = "8"; cst_stopbyte.Text = "1"; cst_parity.Text = "0";
            }
            // The layout is applied once after loading, because setting Checked in code may not
            // change its value, and then no change event fires.
            Cst_Led_Check(Cst_LED_Screen.Checked);
        }

        /// <summary>
        /// Adds each detected name to both the scale list and the display list, and reports false
        /// when the machine has none. Only the item lists change here, and Load sets Text
        /// afterwards.
        /// </summary>
        private bool getPCPort()
        {
            string[] strPort = System.IO.Ports.SerialPort.GetPortNames();
            if (strPort.Length == 0)
                return false;

            for (int num = 0; num < strPort.Length; num++)
            {
                t_port.Items.Add(strPort[num]);
                cst_port.Items.Add(strPort[num]);
            }

            return true;
        }

        private void serPortSetting(string comfigFile)
        {
            XmlDocument xml = new XmlDocument();
            // A file that is not well-formed XML makes this throw, and nothing in this method
            // catches it.
            xml.Load(comfigFile);
            // The root name "comfig" must match the one saveSetting writes. Missing nodes read as
            // "".
            XmlNode root = xml.SelectSingleNode("comfig");
            // If the root element is not named comfig, root is null and the first getAppsetting
            // call throws.
            t_port.Text = getAppsetting(root, "Port");
            t_rate.Text = getAppsetting(root, "Rate");
            t_bytesize.Text = getAppsetting(root, "Size");
            t_stopbyte.Text = getAppsetting(root, "StopBits");
            t_parity.Text = getAppsetting(root, "Parity");
            t_url.Text = getAppsetting(root, "Url");
            t_command.Text = getAppsetting(root, "Command");
            // A missing WaitTime node sets this to "", and that empty value is saved back.
            __waitTime = getAppsetting(root, "WaitTime");
            // Only the exact text "1" checks the box. "0", "true" or a missing node leave it
            // unchecked.
            Cst_LED_Screen.Checked = string.Equals(getAppsetting(root, "IfCstScreen"), "1");
            cst_port.Text = getAppsetting(root, "CstPort");
            cst_rate.Text = getAppsetting(root, "CstRate");
            cst_bytesize.Text = getAppsetting(root, "CstSize");
            cst_stopbyte.Text = getAppsetting(root, "CstStopBits");
            cst_parity.Text = getAppsetting(root, "CstParity");
            string strIfLog = getAppsetting(root, "IfLog");
            if (string.IsNullOrEmpty(strIfLog))
            {
                __ifLog = 0;
            }
            else
            {
                // Any non-empty IfLog value must be an integer, or loading throws. 1 turns logging
                // on and 0 turns it off.
                __ifLog = int.Parse(strIfLog);
            }
        }

        private string getAppsetting(XmlNode root, string nodeName)
        {
            // The path is relative to root, so it finds comfig/Appsetting/<name>. If a name
            // repeats, the first match wins.
            XmlNode node = root.SelectSingleNode("Appsetting/" + nodeName);
            // A missing node yields "" rather than null, so callers can assign the result straight
            // to Text.
            return node == null ? "" : node.InnerText;
        }

        private void saveSetting(object sender, EventArgs e)
        {
            // The scale and the customer display cannot share one port when the display is
            // enabled. Port names are compared case-insensitively, so "com3" matches "COM3".
            if (Cst_LED_Screen.Checked && string.Equals(t_port.Text, cst_port.Text, StringComparison.OrdinalIgnoreCase))
            {
                MessageBox.Show("称重串口号与客显串口号不能设置成一样,请重新设置");
                return;
            }
            // The old file is removed and a new one is written from scratch, so any nodes not
            // listed below are dropped.
            if (File.Exists(strComfigFile))
                File.Delete(strComfigFile);

            StringBuilder setting = new StringBuilder();
            // The declaration says utf-8, and File.WriteAllText writes UTF-8 by default, so the
            // two agree.
            setting.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            setting.AppendLine("<comfig>");
            setting.AppendLine(" <Appsetting>");
            setting.AppendLine("     <Port>" + SecurityElement.Escape(t_port.Text) + "</Port>");
            setting.AppendLine("     <Rate>" + SecurityElement.Escape(t_rate.Text) + "</Rate>");
            setting.AppendLine("     <Size>" + SecurityElement.Escape(t_bytesize.Text) + "</Size>");
            setting.AppendLine("     <StopBits>" + SecurityElement.Escape(t_stopbyte.Text) + "</StopBits>");
            setting.AppendLine("     <Parity>" + SecurityElement.Escape(t_parity.Text) + "</Parity>");
            setting.AppendLine("     <Url>" + SecurityElement.Escape(t_url.Text) + "</Url>");
            setting.AppendLine("     <Command>" + SecurityElement.Escape(t_command.Text) + "</Command>");
            // Values are escaped for XML. WaitTime and IfLog have no controls on this form. They
            // are written back exactly as they were loaded, or as their defaults ("1000" and 0)
            // when no file existed.
            setting.AppendLine("     <WaitTime>" + SecurityElement.Escape(__waitTime) + "</WaitTime>");
            // Written as 1 or 0 so that serPortSetting's check for "1" restores it.
            setting.AppendLine("     <IfCstScreen>" + (Cst_LED_Screen.Checked ? "1" : "0") + "</IfCstScreen>");
            setting.AppendLine("     <CstPort>" + SecurityElement.Escape(cst_port.Text) + "</CstPort>");
            setting.AppendLine("     <CstRate>" + SecurityElement.Escape(cst_rate.Text) + "</CstRate>");
            setting.AppendLine("     <CstSize>" + SecurityElement.Escape(cst_bytesize.Text) + "</CstSize>");
            setting.AppendLine("     <CstStopBits>" + SecurityElement.Escape(cst_stopbyte.Text) + "</CstStopBits>");
            setting.AppendLine("     <CstParity>" + SecurityElement.Escape(cst_parity.Text) + "</CstParity>");
            // Written as a plain integer, which serPortSetting reads back with int.Parse.
            setting.AppendLine("     <IfLog>" + __ifLog.ToString() + "</IfLog>");
            setting.AppendLine(" </Appsetting>");
            setting.AppendLine("</comfig>");
            File.WriteAllText(strComfigFile, setting.ToString());
            // Close raises Closing, which closes the port and calls Refresh_Load, so the main form
            // can pick up the file just written.
            Close();
        }

        private void FormSetting_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The port is closed on every close path, including Save, so it is released before the
            // main form reloads.
            serialPortSetting.Close();
            // This runs on every close, so Refresh_Load is called even when nothing was saved.
            __formMain.Refresh_Load();
        }

        private void sendTest(object sender, EventArgs e)
        {
            // The port is closed first because SerialPort rejects a PortName change while open.
            // Closing an already closed port does nothing.
            serialPortSetting.Close();

            try
            {
                string strPort = t_port.Text;
                // Empty or non-numeric text throws FormatException, and byte values above 255
                // throw OverflowException. The catch below shows the message and returns before
                // anything is written.
                int iRate = Convert.ToInt32(t_rate.Text);
                byte bSize = Convert.ToByte(t_bytesize.Text, 10);
                byte bStopBits = Convert.ToByte(t_stopbyte.Text, 10);
                byte bParity = Convert.ToByte(t_parity.Text, 10);
                // For example, stop bits "3" and parity "2" become StopBits.OnePointFive and
                // Parity.Even through enumPortPara.
                serPortPara(strPort, iRate, bSize, bStopBits, bParity);
                // The port stays open after the test so DataReceived can read the reply. It is
                // closed on the next test or when the form closes.
                serialPortSetting.Open();
            }
            catch (Exception err)
            {
                MessageBox.Show("错误：" + err.Message);
                return;
            }

            char[] char_array = t_command.Text.ToCharArray();
            // The outer catch covers the encoding lookup. Write errors are reported by the inner
            // catch with their reason.
            try
            {
                int num = char_array.Length;
                // The command is written in GB2312, so non-ASCII command text is sent as GB2312
                // bytes.
                serialPortSetting.Encoding = Encoding.GetEncoding("GB2312");
                try
                {
                    // The count is in characters. The port's Encoding turns them into bytes, so
                    // one character may take more than one byte.
                    serialPortSetting.Write(char_array, 0, num);
                }
                catch (Exception exception)
                {
                    MessageBox.Show("\r\n写入串口的时候出错，错误原因是" + exception.Message);
                }
            }
            catch
            {
                MessageBox.Show("\r\n发送失败！");
            }
        }

        /// <summary>
        /// Values the SerialPort setters reject, such as data bits outside 5 to 8, throw here and
        /// are caught by sendTest's try.
        /// </summary>
        private void serPortPara(string strPort, int iRate, byte bSize, byte bStopBits, byte bParity)
        {
            serialPortSetting.PortName = strPort;
            serialPortSetting.BaudRate = iRate;
            serialPortSetting.DataBits = bSize;
            // Stop bits and parity are stored as small integers and mapped to enum values by
            // enumPortPara.
            this.serialPortSetting.StopBits = enumPortPara.GetStopBits(bStopBits);
            this.serialPortSetting.Parity = enumPortPara.GetParity(bParity);
        }

        private void SerialPortDataReceive(object sender, SerialDataReceivedEventArgs e)
        {
            // Reading switches the port to ASCII, while sendTest sets GB2312 before writing. Each
            // path sets its own encoding.
            serialPortSetting.Encoding = Encoding.GetEncoding("ASCII");
            // ReadExisting returns only what has arrived so far. A reply that comes in several
            // chunks raises several events, and each one shows its own message.
            string retValue = serialPortSetting.ReadExisting();
            // Nothing read, nothing to show.
            if (retValue.Length < 1)
            {
                return;
            }
            // Only a '?' after the first character counts. A '?' at position 0 is ignored.
            if (retValue.IndexOf('?') > 0)
            {
                MessageBox.Show("串口指令发送成功,但返回值无法解析，可能原因是重量为负值或示数不稳定");
            }
            else
            {
                // The first character of the reply is dropped before the rest is shown as the
                // weight.
                MessageBox.Show("串口指令发送成功，商品重量为：" + retValue.Remove(0, 1));
            }
        }

        /// <summary>
        /// Keeps the layout in step when the user ticks or clears the box. Load calls Cst_Led_Check
        /// directly for the first layout.
        /// </summary>
        private void Cst_LED_Screen_CheckedChanged(object sender, EventArgs e)
        {
            Cst_Led_Check(Cst_LED_Screen.Checked);
        }
        /// <summary>
        /// 单屏双屏前台动态变化事件
        /// </summary>
        private void Cst_Led_Check(bool if_check)
        {
            if (if_check)
            {
                cstSettingBox.Visible = true;
                btnWeightTest.Location = new Point(230, 272);
                btnSave.Location = new Point(314, 272);
                btnCstTest.Visible = true;
                // The expanded height is 106 px more than the collapsed 232, which is room for
                // cstSettingBox. The buttons move down to sit below it.
                Size = new Size(457, 338);
            }
            else
            {
                cstSettingBox.Visible = false;
                // Collapsed, the buttons move up to y 166, where the hidden cstSettingBox starts.
                btnWeightTest.Location = new Point(230, 166);
                btnSave.Location = new Point(314, 166);
                btnCstTest.Visible = false;
                Size = new Size(457, 232);
            }
        }
        //客显测试按钮事件
        private void btnCstTest_Click(object sender, EventArgs e)
        {
            // The null state argument means CallBack finds the delegate through AsyncResult rather
            // than through the state object.
            CstTestAsyncDelegate work = new CstTestAsyncDelegate(DoAsyncEvent);
            // This runs the display test on a pool thread so the dialog stays responsive for the 8
            // s test. CallBack receives the result on that thread.
            work.BeginInvoke(new AsyncCallback(CallBack), null);
        }

        string DoAsyncEvent()
        {
            CustomerDisplay disPlay;
            CustomerDispiayType[] disItems = new CustomerDispiayType[]{ 
                CustomerDispiayType.Price, 
                CustomerDispiayType.Total, 
                CustomerDispiayType.Recive,
                CustomerDispiayType.Change
            };
            try
            {
                // The controls are read from the pool thread. Empty or non-numeric rate, stop bits
                // or data bits make int.Parse throw, which is caught below and returned as text.
                disPlay = new CustomerDisplay(
                    cst_port.Text,
                    int.Parse(cst_rate.Text),
                    enumPortPara.GetStopBits(int.Parse(cst_stopbyte.Text)),
                    int.Parse(cst_bytesize.Text)
                );
                string strNum = "";
                // Forty steps at 200 ms each take about 8 s. The type cycles through Price, Total,
                // Recive, Change, and digit i % 10 is appended each step. For example, at i = 15
                // the text is "0123456789012345" and the last 14 characters "23456789012345" are
                // shown.
                for (int i = 0; i < 40; i++)
                {
                    disPlay.DispiayType = disItems[i % 4];
                    strNum = strNum + (i % 10);
                    if (strNum.Length > 14)
                    {
                        // Only the last 14 characters are sent, so the test text never exceeds 14
                        // characters.
                        disPlay.DisplayData(strNum.Remove(0, strNum.Length - 14));
                    }
                    else
                    {
                        disPlay.DisplayData(strNum);
                    }
                    System.Threading.Thread.Sleep(200);
                }
                // Clearing the display ends the test, so the last figure is not left showing.
                disPlay.DispiayType = CustomerDispiayType.Clear;
                disPlay.DisplayData("");
            }
            catch (Exception ex)
            {
                // An exception part way through returns at once, so the clear step above is
                // skipped.
                return ex.ToString();
            }
            return "";

        }

        void CallBack(IAsyncResult iasync)
        {
            // The IAsyncResult from a delegate's BeginInvoke is an AsyncResult, whose
            // AsyncDelegate gives back the delegate that EndInvoke must be called on.
            AsyncResult ar = (AsyncResult)iasync;
            CstTestAsyncDelegate del = (CstTestAsyncDelegate)ar.AsyncDelegate;
            // EndInvoke returns the exception text, or "" on success, so a message box appears
            // only on failure.
            string result = del.EndInvoke(iasync);
            if (!string.IsNullOrEmpty(result))
            {
                // Shown from the pool thread, with no owner window.
                MessageBox.Show(result);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components holds serialPortSetting, so disposing the form also disposes the port.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. It wires Load, Closing, the checkbox change, both test buttons, Save
        /// and the port's DataReceived to the handlers above. Load replaces the Text values set
        /// here, and the starting button positions match the expanded layout until Cst_Led_Check
        /// runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSetting));
            this.label1 = new Label();
            this.groupBox1 = new GroupBox();
            this.Cst_LED_Screen = new CheckBox();
            this.t_port = new ComboBox();
            this.t_parity = new ComboBox();
            this.t_stopbyte = new ComboBox();
            this.t_rate = new ComboBox();
            this.t_bytesize = new ComboBox();
            this.t_command = new TextBox();
            this.label7 = new Label();
            this.t_url = new TextBox();
            this.label2 = new Label();
            this.label3 = new Label();
            this.label4 = new Label();
            this.label5 = new Label();
            this.label6 = new Label();
            this.btnWeightTest = new Button();
            this.btnSave = new Button();
            this.serialPortSetting = new SerialPort(this.components);
            this.cst_port = new ComboBox();
            this.cst_parity = new ComboBox();
            this.cst_stopbyte = new ComboBox();
            this.cst_rate = new ComboBox();
            this.cst_bytesize = new ComboBox();
            this.label8 = new Label();
            this.label9 = new Label();
            this.label10 = new Label();
            this.label11 = new Label();
            this.label12 = new Label();
            this.cstSettingBox = new GroupBox();
            this.btnCstTest = new Button();
            this.groupBox1.SuspendLayout();
            this.cstSettingBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new Point(16, 18);
            this.label1.Name = "label1";
            this.label1.Size = new Size(56, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "串口号：";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Cst_LED_Screen);
            this.groupBox1.Controls.Add(this.t_port);
            this.groupBox1.Controls.Add(this.t_parity);
            this.groupBox1.Controls.Add(this.t_stopbyte);
            this.groupBox1.Controls.Add(this.t_rate);
            this.groupBox1.Controls.Add(this.t_bytesize);
            this.groupBox1.Controls.Add(this.t_command);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.t_url);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.ForeColor = Color.FromArgb(28, 28, 28);
            this.groupBox1.Location = new Point(12, 2);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(442, 163);
            this.groupBox1.TabIndex = 4;
            this.groupBox1.TabStop = false;
            // 
            // Cst_LED_Screen
            // 
            this.Cst_LED_Screen.AutoSize = true;
            this.Cst_LED_Screen.Location = new Point(18, 142);
            this.Cst_LED_Screen.Name = "Cst_LED_Screen";
            this.Cst_LED_Screen.Size = new Size(180, 16);
            this.Cst_LED_Screen.TabIndex = 15;
            this.Cst_LED_Screen.Text = "客显串口设置(双屏无需设置)";
            this.Cst_LED_Screen.UseVisualStyleBackColor = true;
            this.Cst_LED_Screen.CheckedChanged += new EventHandler(this.Cst_LED_Screen_CheckedChanged);
            // 
            // t_port
            // 
            this.t_port.FlatStyle = FlatStyle.Popup;
            this.t_port.FormattingEnabled = true;
            this.t_port.Location = new Point(80, 12);
            this.t_port.Name = "t_port";
            this.t_port.Size = new Size(80, 20);
            this.t_port.TabIndex = 14;
            // 
            // t_parity
            // 
            this.t_parity.FlatStyle = FlatStyle.Popup;
            this.t_parity.FormattingEnabled = true;
            this.t_parity.Items.AddRange(new object[] {
            "0",
            "1",
            "2"});
            this.t_parity.Location = new Point(80, 73);
            this.t_parity.Name = "t_parity";
            this.t_parity.Size = new Size(80, 20);
            this.t_parity.TabIndex = 13;
            // 
            // t_stopbyte
            // 
            this.t_stopbyte.FlatStyle = FlatStyle.Popup;
            this.t_stopbyte.FormattingEnabled = true;
            this.t_stopbyte.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
            this.t_stopbyte.Location = new Point(291, 40);
            this.t_stopbyte.Name = "t_stopbyte";
            this.t_stopbyte.Size = new Size(80, 20);
            this.t_stopbyte.TabIndex = 12;
            // 
            // t_rate
            // 
            this.t_rate.BackColor = SystemColors.Window;
            this.t_rate.Cursor = Cursors.Default;
            this.t_rate.FlatStyle = FlatStyle.Popup;
            this.t_rate.ForeColor = SystemColors.WindowText;
            this.t_rate.FormattingEnabled = true;
            this.t_rate.Items.AddRange(new object[] {
            "9600",
            "19200",
            "38400",
            "57600",
            "115200"});
            this.t_rate.Location = new Point(290, 13);
            this.t_rate.Name = "t_rate";
            this.t_rate.Size = new Size(81, 20);
            this.t_rate.TabIndex = 11;
            // 
            // t_bytesize
            // 
            this.t_bytesize.FlatStyle = FlatStyle.Popup;
            this.t_bytesize.FormattingEnabled = true;
            this.t_bytesize.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.t_bytesize.Location = new Point(80, 43);
            this.t_bytesize.Name = "t_bytesize";
            this.t_bytesize.Size = new Size(80, 20);
            this.t_bytesize.TabIndex = 10;
            // 
            // t_command
            // 
            this.t_command.BorderStyle = BorderStyle.FixedSingle;
            this.t_command.Location = new Point(291, 71);
            this.t_command.Name = "t_command";
            this.t_command.Size = new Size(80, 21);
            this.t_command.TabIndex = 9;
            this.t_command.Text = "P";
            // 
            // label7
            // 
            this.label7.Location = new Point(16, 112);
            this.label7.Name = "label7";
            this.label7.Size = new Size(67, 16);
            this.label7.TabIndex = 6;
            this.label7.Text = "访问地址：";
            // 
            // t_url
            // 
            this.t_url.BorderStyle = BorderStyle.FixedSingle;
            this.t_url.Enabled = false;
            this.t_url.Location = new Point(83, 110);
            this.t_url.Name = "t_url";
            this.t_url.ReadOnly = true;
            this.t_url.Size = new Size(234, 21);
            this.t_url.TabIndex = 7;
            this.t_url.Text = "http://cashier.example/admin";
            // 
            // label2
            // 
            this.label2.Location = new Point(216, 76);
            this.label2.Name = "label2";
            this.label2.Size = new Size(69, 16);
            this.label2.TabIndex = 4;
            this.label2.Text = "发送指令：";
            // 
            // label3
            // 
            this.label3.Location = new Point(218, 15);
            this.label3.Name = "label3";
            this.label3.Size = new Size(65, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "波特率：";
            // 
            // label4
            // 
            this.label4.Location = new Point(16, 44);
            this.label4.Name = "label4";
            this.label4.Size = new Size(56, 16);
            this.label4.TabIndex = 1;
            this.label4.Text = "数据位：";
            // 
            // label5
            // 
            this.label5.Location = new Point(218, 44);
            this.label5.Name = "label5";
            this.label5.Size = new Size(65, 16);
            this.label5.TabIndex = 1;
            this.label5.Text = "停止位：";
            // 
            // label6
            // 
            this.label6.Location = new Point(16, 76);
            this.label6.Name = "label6";
            this.label6.Size = new Size(56, 16);
            this.label6.TabIndex = 1;
            this.label6.Text = "校验位：";
            // 
            // btnWeightTest
            // 
            this.btnWeightTest.FlatStyle = FlatStyle.Popup;
            this.btnWeightTest.Location = new Point(230, 272);
            this.btnWeightTest.Name = "btnWeightTest";
            this.btnWeightTest.Size = new Size(75, 23);
            this.btnWeightTest.TabIndex = 8;
            this.btnWeightTest.Text = "称重测试";
            this.btnWeightTest.Click += new EventHandler(this.sendTest);
            // 
            // btnSave
            // 
            this.btnSave.FlatStyle = FlatStyle.Popup;
            this.btnSave.Location = new Point(314, 272);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new Size(75, 23);
            this.btnSave.TabIndex = 3;
            this.btnSave.Text = "保存配置";
            this.btnSave.Click += new EventHandler(this.saveSetting);
            // 
            // serialPortSetting
            // 
            this.serialPortSetting.DataReceived += new SerialDataReceivedEventHandler(this.SerialPortDataReceive);
            // 
            // cst_port
            // 
            this.cst_port.FlatStyle = FlatStyle.Popup;
            this.cst_port.FormattingEnabled = true;
            this.cst_port.Location = new Point(106, 12);
            this.cst_port.Name = "cst_port";
            this.cst_port.Size = new Size(80, 20);
            this.cst_port.TabIndex = 25;
            // 
            // cst_parity
            // 
            this.cst_parity.FlatStyle = FlatStyle.Popup;
            this.cst_parity.FormattingEnabled = true;
            this.cst_parity.Items.AddRange(new object[] {
            "0",
            "1",
            "2"});
            this.cst_parity.Location = new Point(106, 69);
            this.cst_parity.Name = "cst_parity";
            this.cst_parity.Size = new Size(80, 20);
            this.cst_parity.TabIndex = 24;
            // 
            // cst_stopbyte
            // 
            this.cst_stopbyte.FlatStyle = FlatStyle.Popup;
            this.cst_stopbyte.FormattingEnabled = true;
            this.cst_stopbyte.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
            this.cst_stopbyte.Location = new Point(303, 39);
            this.cst_stopbyte.Name = "cst_stopbyte";
            this.cst_stopbyte.Size = new Size(80, 20);
            this.cst_stopbyte.TabIndex = 23;
            // 
            // cst_rate
            // 
            this.cst_rate.BackColor = SystemColors.Window;
            this.cst_rate.Cursor = Cursors.Default;
            this.cst_rate.FlatStyle = FlatStyle.Popup;
            this.cst_rate.ForeColor = SystemColors.WindowText;
            this.cst_rate.FormattingEnabled = true;
            this.cst_rate.Items.AddRange(new object[] {
            "2400",
            "9600"});
            this.cst_rate.Location = new Point(302, 12);
            this.cst_rate.Name = "cst_rate";
            this.cst_rate.Size = new Size(81, 20);
            this.cst_rate.TabIndex = 22;
            // 
            // cst_bytesize
            // 
            this.cst_bytesize.FlatStyle = FlatStyle.Popup;
            this.cst_bytesize.FormattingEnabled = true;
            this.cst_bytesize.Items.AddRange(new object[] {
            "5",
            "6",
            "7",
            "8"});
            this.cst_bytesize.Location = new Point(106, 43);
            this.cst_bytesize.Name = "cst_bytesize";
            this.cst_bytesize.Size = new Size(80, 20);
            this.cst_bytesize.TabIndex = 21;
            // 
            // label8
            // 
            this.label8.Location = new Point(28, 17);
            this.label8.Name = "label8";
            this.label8.Size = new Size(81, 16);
            this.label8.TabIndex = 16;
            this.label8.Text = "客显串口号：";
            // 
            // label9
            // 
            this.label9.Location = new Point(230, 14);
            this.label9.Name = "label9";
            this.label9.Size = new Size(91, 16);
            this.label9.TabIndex = 17;
            this.label9.Text = "客显波特率：";
            // 
            // label10
            // 
            this.label10.Location = new Point(28, 43);
            this.label10.Name = "label10";
            this.label10.Size = new Size(81, 16);
            this.label10.TabIndex = 18;
            this.label10.Text = "客显数据位：";
            // 
            // label11
            // 
            this.label11.Location = new Point(230, 43);
            this.label11.Name = "label11";
            this.label11.Size = new Size(91, 16);
            this.label11.TabIndex = 19;
            this.label11.Text = "客显停止位：";
            // 
            // label12
            // 
            this.label12.Location = new Point(28, 72);
            this.label12.Name = "label12";
            this.label12.Size = new Size(81, 16);
            this.label12.TabIndex = 20;
            this.label12.Text = "客显校验位：";
            // 
            // cstSettingBox
            // 
            this.cstSettingBox.Controls.Add(this.cst_port);
            this.cstSettingBox.Controls.Add(this.cst_parity);
            this.cstSettingBox.Controls.Add(this.label12);
            this.cstSettingBox.Controls.Add(this.cst_stopbyte);
            this.cstSettingBox.Controls.Add(this.label11);
            this.cstSettingBox.Controls.Add(this.cst_rate);
            this.cstSettingBox.Controls.Add(this.label10);
            this.cstSettingBox.Controls.Add(this.cst_bytesize);
            this.cstSettingBox.Controls.Add(this.label9);
            this.cstSettingBox.Controls.Add(this.label8);
            this.cstSettingBox.Location = new Point(23, 166);
            this.cstSettingBox.Name = "cstSettingBox";
            this.cstSettingBox.Size = new Size(414, 94);
            this.cstSettingBox.TabIndex = 5;
            this.cstSettingBox.TabStop = false;
            // 
            // btnCstTest
            // 
            this.btnCstTest.FlatStyle = FlatStyle.Popup;
            this.btnCstTest.Location = new Point(143, 272);
            this.btnCstTest.Name = "btnCstTest";
            this.btnCstTest.Size = new Size(66, 23);
            this.btnCstTest.TabIndex = 9;
            this.btnCstTest.Text = "客显测试";
            this.btnCstTest.Visible = false;
            this.btnCstTest.Click += new EventHandler(this.btnCstTest_Click);
            // 
            // FormSetting
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(441, 300);
            this.Controls.Add(this.btnCstTest);
            this.Controls.Add(this.cstSettingBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btnWeightTest);
            this.Controls.Add(this.btnSave);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormSetting";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "参数设置";
            this.Closing += new CancelEventHandler(this.FormSetting_Closing);
            this.Load += new EventHandler(this.FormSetting_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.cstSettingBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
