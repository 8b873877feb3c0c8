/*
 * Builds a borderless, maximized black window holding one centered white label with the product
 * name and the release version string.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CommandModule
{
    // Shown while the screens are built
    public class SplashForm : Form
    {
        public SplashForm()
        {
            Label title = new Label();
            title.Text = "Rollwerk Instruments\n\nCommand Module\n" + SYS_Version.ReleaseVersionString;
            title.Dock = DockStyle.Fill;
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.Font = new Font("FFX Rounded Light", 16, FontStyle.Regular);
            title.ForeColor = Color.White;
            title.BackColor = Color.Black;

            // With no border and a maximized window, the form covers the whole screen, so the
            // label docked to fill it spans the display.
            this.FormBorderStyle = FormBorderStyle.None;
            this.WindowState = FormWindowState.Maximized;
            this.Text = "Rollwerk Instruments";
            this.Controls.Add(title);
        }
    }
}
