using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace Lorledor
{
    /// <summary>
    /// The main window: the cashier page at the configured Url, and a button that opens the settings.
    /// </summary>
    public class FormMain : Form
    {
        public FormMain()
        {
            this.InitializeComponent();
            this.Refresh_Load();
            this.init_WebBrowser("");
        }

        /// <summary>
        /// Reads comfig.xml again, so that settings saved by FormSetting take effect.
        /// </summary>
        public void Refresh_Load()
        {
            // FormSetting's default page while no settings have been saved.
            this.__url = "https://cashier.example/admin/cashier";
            if (File.Exists(FormMain.strComfigFile))
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(FormMain.strComfigFile);
                XmlNode node = doc.SelectSingleNode("comfig/Appsetting/Url");
                if (node != null)
                {
                    this.__url = node.InnerText;
                }
            }
        }

        /// <summary>
        /// Points the browser at the configured Url, with path appended (empty for the Url itself).
        /// </summary>
        public void init_WebBrowser(string path)
        {
            this.__browseUrl = this.__url + path;
            this.webBrowser.Navigate(this.__browseUrl);
        }

        private void btnSetting_Click(object sender, EventArgs e)
        {
            new FormSetting(this).ShowDialog(this);
        }

        private void InitializeComponent()
        {
            this.webBrowser = new WebBrowser();
            this.btnSetting = new Button();
            base.SuspendLayout();
            this.webBrowser.Dock = DockStyle.Fill;
            this.webBrowser.Name = "webBrowser";
            this.btnSetting.Dock = DockStyle.Top;
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Text = "参数设置";
            this.btnSetting.Click += this.btnSetting_Click;
            base.ClientSize = new System.Drawing.Size(1024, 700);
            base.Controls.Add(this.webBrowser);
            base.Controls.Add(this.btnSetting);
            base.Name = "FormMain";
            this.Text = "收银台";
            base.ResumeLayout(false);
        }

        private static string strComfigFile = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\lorledor\\comfig.xml";

        private string __url = "";

        // The address the browser was last sent to; a browser without an engine (Mono) keeps none.
        private string __browseUrl = "";

        private WebBrowser webBrowser;

        private Button btnSetting;
    }
}
