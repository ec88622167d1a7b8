using System;
using System.Threading;
using System.Windows.Forms;
using TeltaDex.Properties;

namespace TeltaDex
{
    /// <summary>
    /// Shows an unhandled exception of the UI thread in a dialog instead of ending the program.
    /// Abort quits; Retry and Ignore go on.
    /// </summary>
    internal static class ThreadExceptionHandler
    {
        public static void SetThreadExceptionHandler()
        {
            Application.ThreadException += OnThreadException;
        }

        static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            DialogResult result = DialogResult.Cancel;
            try
            {
                result = ShowThreadExceptionDialog(e.Exception);
            }
            catch
            {
                try
                {
                    MessageBox.Show(Resources.ThreadExceptionHandler_FatalError, Resources.ThreadExceptionHandler_FatalError,
                        MessageBoxButtons.OK, MessageBoxIcon.Stop);
                }
                finally
                {
                    Application.Exit();
                }
            }

            if (result == DialogResult.Abort)
                Application.Exit();
        }

        static DialogResult ShowThreadExceptionDialog(Exception e)
        {
            string message = e.Message + Environment.NewLine + Environment.NewLine + e.StackTrace;
            return MessageBox.Show(message, Resources.ThreadExceptionHandler_ShowThreadExceptionDialog_Application_Error,
                MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
        }
    }
}
