/*
 * About box of the viewer; with splash set it is shown borderless at start-up and closes itself
 * after a few seconds or on a click.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Trace_Net.Properties;

namespace Trace_Net.Forms
{
    /// <summary>
    /// About box that can also act as a start-up splash, chosen by the constructor flag. In splash
    /// mode the form has no border or button and closes when a 2.5-second timer fires or when the
    /// logo, the version label or the form itself is clicked. In normal mode it is a fixed dialog
    /// with one OK button. The version text comes from the executing assembly. Dispose releases the
    /// timer, which exists only in splash mode.
    /// </summary>
    public class InfoDialog : BaseForm
    {
        private readonly Timer mSplashTimer;

        /// <summary>
        /// The parameterless form is the ordinary About box, with a border and an OK button.
        /// </summary>
        public InfoDialog()
            : this(false)
        {
        }

        public InfoDialog(bool bSplash)
        {
            Text = "About";
            ClientSize = new Size(420, 220);
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            FormBorderStyle = bSplash ? FormBorderStyle.None : FormBorderStyle.FixedDialog;
            BackColor = Color.White;

            PictureBox picLogo = new PictureBox();
            picLogo.Image = Resources.Jalvinor_Logo_0_3;
            picLogo.SizeMode = PictureBoxSizeMode.Zoom;
            picLogo.SetBounds(10, 10, 400, 90);
            Controls.Add(picLogo);

            Version version = Assembly.GetExecutingAssembly().GetName().Version;
            Label lblVersion = new Label();
            lblVersion.AutoSize = false;
            lblVersion.SetBounds(10, 110, 400, 50);
            lblVersion.Text = string.Format(Resources.AppVersion, version) + Environment.NewLine
                + Resources.Version + " " + version;
            Controls.Add(lblVersion);

            if (bSplash)
            {
                mSplashTimer = new Timer();
                mSplashTimer.Interval = 2500;
                // The timer is stopped before Close, so the tick runs only once.
                mSplashTimer.Tick += delegate { mSplashTimer.Stop(); Close(); };
                mSplashTimer.Start();
                picLogo.Click += delegate { Close(); };
                lblVersion.Click += delegate { Close(); };
                Click += delegate { Close(); };
            }
            else
            {
                Button btnOK = new Button();
                btnOK.Text = "OK";
                btnOK.DialogResult = DialogResult.OK;
                btnOK.SetBounds(330, 180, 80, 28);
                Controls.Add(btnOK);
                AcceptButton = btnOK;
                // OK is both the accept and the cancel button, so Enter and Esc both close the
                // box.
                CancelButton = btnOK;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // mSplashTimer is null unless the form was built as a splash.
            if (disposing && mSplashTimer != null)
            {
                mSplashTimer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
