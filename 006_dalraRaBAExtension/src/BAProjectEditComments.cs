/*
 * A multiline text box for project comments that treats Return as text input rather than as a
 * dialog key. It inserts the line break at the caret itself and replaces any selected text.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.ADF.CATIDs;

namespace dalraRa.BAExtension
{
	[Guid("176B307D-4877-4959-8C6F-D98543D97D51")]
	[ComVisible(true)]
	public class BAProjectEditComments : System.Windows.Forms.TextBox
	{
        public BAProjectEditComments()
        {
            AcceptsReturn = true;
            Multiline = true;
            base.Text = "";
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (this.Focused && keyData == Keys.Return)
            {
                // Any exception raised during the edit is ignored.
                try
                {
                    // Example: text "ab" with the caret at 1 and no selection becomes "a\r\nb"
                    // with the caret at 3, just after the two inserted characters.
                    int pos = SelectionStart;
                    string oldTxt = this.Text;
                    oldTxt = oldTxt.Remove(SelectionStart, SelectionLength);
                    oldTxt = oldTxt.Insert(SelectionStart, "\r\n");
                    this.Text = oldTxt;
                    SelectionStart = pos + 2;
                    SelectionLength = 0;
                }
                catch
                {
                }
            }
            // The base handler still runs after the insertion.
            return base.ProcessDialogKey(keyData);
        }
        protected override bool IsInputKey(Keys keyData)
        {
            bool b = base.IsInputKey(keyData);
            // Keys.Return and Keys.Enter share the same value. Reporting it as an input key keeps
            // the form from using Return for its default button.
            if (keyData == Keys.Return || keyData == Keys.Enter)
                return true;
            return b;
        }
        protected override bool IsInputChar(char charCode)
        {
            return base.IsInputChar(charCode);
        }
        /// <summary>
        /// 13 is the Enter key code. On key-up the same line-break insertion is routed through
        /// ProcessDialogKey when the box does not accept Return itself.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0101)/*WM_KEYUP*/
            {
                int keyCode = m.WParam.ToInt32();
                if (keyCode == 13 && !AcceptsReturn)
                {
                    ProcessDialogKey(Keys.Return);
                }
            }
            base.WndProc(ref m);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BAProjectEditComments
            // 
            this.ResumeLayout(false);
        }
	}
}
