/*
 * A text box in which Ctrl+Backspace deletes the previous word.
 */
#region

using System.Windows.Forms;

#endregion

namespace EldaVan
{
    internal class BetterTextBox : TextBox
    {
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == (Keys.Control | Keys.Back))
            {
                // Ctrl+Shift+Left selects the word and Backspace deletes it. Returning true stops
                // the base class from handling the key.
                SendKeys.SendWait("^+{LEFT}{BACKSPACE}");
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
