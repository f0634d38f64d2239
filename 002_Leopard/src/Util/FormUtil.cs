/*
 * Shows a Yes/No question box with the caption "提示" and returns true unless the user chooses No.
 */
using System.Windows.Forms;


namespace Leopard.Util
{
    public class FormUtil
    {
        public static bool OpenConfirmWindow(string strText)
        {
            // Button2 is the default button, so pressing Enter answers No.
            DialogResult result = MessageBox.Show(strText, "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (result == DialogResult.No)
            {
                return false;
            }

            return true;
        }
    }
}
