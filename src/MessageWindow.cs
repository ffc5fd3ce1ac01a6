/*
 * Shows a standard MessageBox and returns the button the user chose.
 */
using System.Windows.Forms;

namespace ZENLEREX.Win.Common
{
    public class MessageWindow
    {
        public static DialogResult Show(string Text, string Caption, MessageBoxButtons Buttons, MessageBoxIcon Icon)
        {
            return MessageBox.Show(Text, Caption, Buttons, Icon);
        }
    }
}
