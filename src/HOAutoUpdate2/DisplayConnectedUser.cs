/*
 * Shows a dialog that lists the rows of the given DataTable in a read-only grid, with a message
 * above and Abort and Retry buttons below. The caller reads the DialogResult, Retry or Abort, that
 * these buttons set to decide whether to check again or stop.
 */
using System.Data;
using System.Windows.Forms;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Lists the users and applications connected to the TORDARIX database; Retry checks again, Abort or Cancel stops the update
    /// </summary>
    public class DisplayConnectedUser : Form
    {
        public DisplayConnectedUser(DataTable connectedUsers)
        {
            this.Text = "Users and applications connected to TORDARIX database";
            this.Size = new System.Drawing.Size(640, 360);
            this.StartPosition = FormStartPosition.CenterParent;
            this.MinimizeBox = false;
            this.MaximizeBox = false;

            Label lblMessage = new Label();
            lblMessage.Dock = DockStyle.Top;
            lblMessage.Height = 40;
            lblMessage.Text = "The following users and applications are connected to the TORDARIX database. Please ask them to log off, then click Retry.";

            DataGridView dgvConnectedUsers = new DataGridView();
            dgvConnectedUsers.Dock = DockStyle.Fill;
            dgvConnectedUsers.ReadOnly = true;
            dgvConnectedUsers.AllowUserToAddRows = false;
            // The grid binds straight to the caller's table, so its columns come from the table's
            // own columns.
            dgvConnectedUsers.DataSource = connectedUsers;

            FlowLayoutPanel pnlButtons = new FlowLayoutPanel();
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Height = 36;
            // Right-to-left flow puts the first added button, Abort, at the far right, with Retry
            // to its left.
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            Button btnAbort = new Button();
            btnAbort.Text = "Abort";
            btnAbort.DialogResult = DialogResult.Abort;
            Button btnRetry = new Button();
            btnRetry.Text = "Retry";
            btnRetry.DialogResult = DialogResult.Retry;
            pnlButtons.Controls.AddRange(new Control[] { btnAbort, btnRetry });

            // The Fill grid is added before the label and the panel, so docking places the panel
            // and the label first and the grid takes the space left between them.
            this.Controls.Add(dgvConnectedUsers);
            this.Controls.Add(lblMessage);
            this.Controls.Add(pnlButtons);
            // Enter returns Retry and Esc returns Abort.
            this.AcceptButton = btnRetry;
            this.CancelButton = btnAbort;
        }
    }
}
