/*
 * Shows the message in a modal error box with an OK button and the caption 错误.
 */
using System.Windows.Forms;

namespace MessageManager
{
    /// <summary>
    /// 错误提示框
    /// </summary>
    public static class ErrorManagerBox
    {
        public static void Show(string message)
        {
            MessageBox.Show(message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
