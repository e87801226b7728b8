/*
 * One-line display of the job, route and cable an editor is showing.
 */
using System.Drawing;
using System.Windows.Forms;
using Jalvinor.Windows.Controls.ResultsManager.Properties;

namespace Jalvinor.Windows.Controls.ResultsManager
{
    public class JobRouteCableDisplay : UserControl
    {
        private Label lblText = new Label();
        private string msJob = string.Empty;
        private string msRoute = string.Empty;
        private string msCable = string.Empty;

        public JobRouteCableDisplay()
        {
            lblText.Dock = DockStyle.Fill;
            lblText.TextAlign = ContentAlignment.MiddleLeft;
            lblText.AutoEllipsis = true;
            Controls.Add(lblText);
            Size = new Size(400, 20);
        }

        /// <summary>
        /// Each setter turns null into an empty string, which UpdateText relies on when it reads
        /// Length, and refreshes the label at once.
        /// </summary>
        public string Job { get { return msJob; } set { msJob = value ?? string.Empty; UpdateText(); } }
        public string Route { get { return msRoute; } set { msRoute = value ?? string.Empty; UpdateText(); } }
        public string Cable { get { return msCable; } set { msCable = value ?? string.Empty; UpdateText(); } }

        public void Clear()
        {
            // The fields are cleared directly and refreshed once, which saves the three label
            // updates the setters would make.
            msJob = msRoute = msCable = string.Empty;
            UpdateText();
        }

        private void UpdateText()
        {
            // The label is blank only when all three values are empty; otherwise every part is
            // written, so Job "J1" alone still shows the job and cable captions, with empty route
            // and cable text.
            lblText.Text = (msJob.Length + msRoute.Length + msCable.Length == 0) ? string.Empty :
                string.Format("{0} {1}    {2}    {3} {4}", Resources.strJob, msJob, msRoute, Resources.strCable, msCable);
        }
    }
}
