/*
 * Borderless splash window centred on screen during logon. It sets the application icon from an
 * embedded resource and sizes itself to the Logon.jpg image. That image is modified in place and
 * used as the background, with a centred status label laid over it.
 */
using System.Windows.Forms;
using MiveRel.Lang;
using System.Reflection;
using MiveRel.Controls;
using MiveRel.Window;
using MiveRel.Core;
using System.IO;
using System.Drawing;
using System.Management;
using MiveRel.Sys;
using MiveRel.Client.Properties;

namespace MiveRel.Client
{
    public class SplashForm : Form
    {
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "SplashForm";
        }

        private System.ComponentModel.IContainer components = null;

        public SplashForm()
        {
            InitializeComponent();
            // The embedded icon becomes ProductHelper.ApplicationIcon; if the resource name is not
            // found the stream is null and the Icon constructor throws.
            Stream iconStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MiveRel.Client.Resource.App.ico");
            ProductHelper.ApplicationIcon = new Icon(iconStream);
            Image img = ResourceHelper.ReadImage("Logon.jpg");
            this.Width = img.Width;
            this.Height = img.Height;

            // Copies the 50x40 block at (461,289) of the image and stretches it over the 260x40
            // area starting at (212,289) of the same image, painting that strip over with the
            // copied pixels.
            Bitmap m = new Bitmap(50, 40);
            Graphics gm = Graphics.FromImage(m);

            Rectangle tagetm = new Rectangle(461, 289, 50, 40);
            GraphicsUnit unitm = GraphicsUnit.Pixel;
            gm.DrawImage(img, 0, 0, tagetm, unitm);
            Graphics gi_img = Graphics.FromImage(img);
            gi_img.DrawImage(m, new Rectangle(212, 289, 260, 40));
            m.Dispose();
            gm.Dispose();
            gi_img.Dispose();

            this.BackgroundImage = img;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ShowInTaskbar = false;
            this.BringToFront();
            // The 40-pixel top padding keeps the fill-docked label below the top strip, and the
            // label centres its text in the remaining area.
            this.Padding = new Padding(0, 40, 0, 0);
            Label lblMsg = new Label();
            lblMsg.Dock = DockStyle.Fill;
            lblMsg.Text = "系统登录中，请稍候...";
            lblMsg.Font = new Font(this.Font.FontFamily, 10);
            lblMsg.BackColor = Color.Transparent;
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(lblMsg);
        }
    }
}
