/*
 * Starts the Windows Forms message loop with MainForm. Any exception that escapes the loop has its
 * stack trace logged and its message shown in an error box, after which Main returns.
 */
using System;
using System.Windows.Forms;

namespace Spectr3NotebookTape
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            try
            {
                Application.Run(new MainForm());
            } catch (Exception pEx) {
                DebugLogger.log(pEx.StackTrace);
                MessageBox.Show(pEx.Message, "Application Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
