/*
 * Shows a dialog that lists prerequisite rows from a DataTable and lets the user inspect, install
 * or read about each one before choosing OK or Cancel. Selecting a row fills the details box and
 * enables Install and View Article from that row's ShowButton, Status and KBUrl values. Install
 * runs PrerequisiteChecker for the row's version and ReqCode, writes the outcome back into the
 * same row and refreshes the buttons. The caller then sees the updated statuses in its own table
 * after the dialog closes.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Shows the prerequisites of the selected updates; OK goes on with the update, Cancel stops it
    /// </summary>
    public class PrerequsiteCheckDetails : Form
    {
        /// <summary>
        /// This field refers to the caller's table, not a copy, and Install writes Status and
        /// StatusDisplay into its rows.
        /// </summary>
        private DataTable _prerequisites;
        private DataGridView dgvPrerequisites;
        private TextBox txtDetails;
        private Button btnInstall;
        private Button btnViewArticle;
        private Button btnOK;
        private Button btnCancel;

        public PrerequsiteCheckDetails(DataTable prerequisites)
        {
            _prerequisites = prerequisites;

            this.Text = "Prerequisites of the selected updates";
            this.Size = new System.Drawing.Size(700, 420);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            dgvPrerequisites = new DataGridView();
            dgvPrerequisites.Dock = DockStyle.Top;
            dgvPrerequisites.Height = 180;
            dgvPrerequisites.ReadOnly = true;
            dgvPrerequisites.AllowUserToAddRows = false;
            dgvPrerequisites.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvPrerequisites.MultiSelect = false;
            // With auto-generation off, only Version, Requirement and StatusDisplay are shown. The
            // other columns stay hidden but the handlers still read them.
            dgvPrerequisites.AutoGenerateColumns = false;
            dgvPrerequisites.Columns.Add(NewColumn("Version", "Version", 70));
            dgvPrerequisites.Columns.Add(NewColumn("Requirement", "Requirement", 400));
            dgvPrerequisites.Columns.Add(NewColumn("StatusDisplay", "Status", 100));
            dgvPrerequisites.DataSource = _prerequisites;
            dgvPrerequisites.SelectionChanged += new EventHandler(dgvPrerequisites_SelectionChanged);

            txtDetails = new TextBox();
            txtDetails.Multiline = true;
            txtDetails.ReadOnly = true;
            txtDetails.ScrollBars = ScrollBars.Vertical;
            txtDetails.Dock = DockStyle.Fill;

            FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            btnCancel = NewButton("Cancel", DialogResult.Cancel);
            btnOK = NewButton("OK", DialogResult.OK);
            // DialogResult.None keeps the dialog open when View Article or Install is clicked.
            btnViewArticle = NewButton("View Article", DialogResult.None);
            btnInstall = NewButton("Install", DialogResult.None);
            btnViewArticle.Click += new EventHandler(btnViewArticle_Click);
            btnInstall.Click += new EventHandler(btnInstall_Click);
            pnlButtons.Controls.AddRange(new Control[] { btnCancel, btnOK, btnViewArticle, btnInstall });

            // The Fill text box goes in first, so the bottom panel and the top grid are docked
            // before it takes the remaining space.
            this.Controls.Add(txtDetails);
            this.Controls.Add(dgvPrerequisites);
            this.Controls.Add(pnlButtons);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private static DataGridViewTextBoxColumn NewColumn(string dataPropertyName, string headerText, int width)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = dataPropertyName;
            column.HeaderText = headerText;
            column.Width = width;
            return column;
        }

        private static Button NewButton(string text, DialogResult dialogResult)
        {
            Button button = new Button();
            button.Text = text;
            button.Width = 100;
            button.DialogResult = dialogResult;
            return button;
        }

        private DataRow SelectedPrerequisite
        {
            get
            {
                // Returns null when no row is current or the bound item is not a DataRowView, and
                // the handlers treat that as no selection.
                if (dgvPrerequisites.CurrentRow == null || !(dgvPrerequisites.CurrentRow.DataBoundItem is DataRowView))
                    return null;
                return ((DataRowView)dgvPrerequisites.CurrentRow.DataBoundItem).Row;
            }
        }

        private void dgvPrerequisites_SelectionChanged(object sender, EventArgs e)
        {
            DataRow prerequisite = SelectedPrerequisite;
            txtDetails.Text = prerequisite == null ? "" : Convert.ToString(prerequisite["Details"]);
            // Install is enabled only for a row with ShowButton true and Status 0. For example,
            // ShowButton true with Status 1 leaves it disabled.
            btnInstall.Enabled = prerequisite != null && Convert.ToBoolean(prerequisite["ShowButton"]) && Convert.ToInt32(prerequisite["Status"]) == 0;
            // Convert.ToString turns a DBNull KBUrl into an empty string, which keeps the button
            // disabled.
            btnViewArticle.Enabled = prerequisite != null && !string.IsNullOrEmpty(Convert.ToString(prerequisite["KBUrl"]));
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            DataRow prerequisite = SelectedPrerequisite;
            if (prerequisite == null)
                return;

            try
            {
                PrerequisiteChecker checker = new PrerequisiteChecker();
                // The version goes through GetPaddedVersion and is passed to the install call
                // together with the row's ReqCode.
                bool installed = checker.PerformRequirementInstall(checker.GetPaddedVersion(Convert.ToString(prerequisite["Version"])), Convert.ToString(prerequisite["ReqCode"]));
                // Success stores Status 1, which disables Install on the refresh below. Failure
                // stores 0, so Install stays enabled for another try.
                prerequisite["Status"] = installed ? 1 : 0;
                prerequisite["StatusDisplay"] = installed ? "Success" : "Failed";
                // Called directly because changing cell values does not raise SelectionChanged, so
                // the buttons and details would otherwise keep their old state.
                dgvPrerequisites_SelectionChanged(sender, e);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // When the install call throws, the row keeps its earlier status and the error is
                // both logged and shown.
                Program.ShowException(ex);
            }
        }

        private void btnViewArticle_Click(object sender, EventArgs e)
        {
            DataRow prerequisite = SelectedPrerequisite;
            if (prerequisite == null)
                return;

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(Convert.ToString(prerequisite["KBUrl"]));
                // Shell execution lets Windows open the URL with its default handler instead of
                // treating it as a program path.
                startInfo.UseShellExecute = true;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                // A failure here only shows a warning box and is not logged.
                Program.ShowMessage("The article could not be opened.\n\n" + ex.Message, MessageBoxIcon.Exclamation);
            }
        }
    }
}
