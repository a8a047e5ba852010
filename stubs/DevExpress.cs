// Stand-in for DevExpress WinForms (XtraEditors), which no package registry here serves.
// XtraForm is a plain Form and MemoEdit a multi-line text box: only what HOAutoUpdate2 uses.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class MemoEdit : TextBox
    {
        public MemoEdit()
        {
            // Read-only in this stub, unlike DevExpress MemoEdit, which is editable by default.
            Multiline = true;
            ReadOnly = true;
            ScrollBars = ScrollBars.Vertical;
        }
    }
}
