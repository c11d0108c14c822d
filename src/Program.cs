/*
 * Starts the Windows Forms application by running the main form on a single-threaded apartment
 * thread, and offers a helper that opens a file with the platform's default program. Two
 * debug-only helpers switch the thread culture to Japanese and show the error message resources
 * one after another.
 */
using RALVIRIX.ME2.Properties;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace RALVIRIX.ME2.src
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created; false makes controls draw text with GDI
            // instead of GDI+.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmMain());
        }

        /// <summary>
        /// Opens the file with the desktop's application. Mono's Process.Start of a document tries to run the file
        /// itself and never reaches the desktop opener, so under Mono xdg-open is started for it.
        /// </summary>
        internal static void OpenFile(string path)
        {
            // The Mono.Runtime type exists only under Mono, so a non-null result selects xdg-open.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Quoting keeps a path containing spaces as one argument.
                Process.Start("xdg-open", "\"" + path + "\"");
            }
            else
            {
                Process.Start(path);
            }
        }

        /// <summary>
        /// Calls to this method take effect only in builds that define DEBUG.
        /// </summary>
        [Conditional("DEBUG")]
        static void SetLanguage()
        {
            var culture = "ja-JP";
            System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo(culture);
            // The UI culture reuses the same ja-JP culture, so resource lookup and formatting
            // agree.
            System.Threading.Thread.CurrentThread.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentCulture;
        }

        [Conditional("DEBUG")]
        static void ErrMsgTest()
        {
            MessageBox.Show(Resources.ERR_TEXT_LEN_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MessageBox.Show(Resources.ERR_CANNOT_CHAR_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MessageBox.Show(Resources.ERR_SAVE_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MessageBox.Show(Resources.ERR_PLAY_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MessageBox.Show(Resources.ERR_PRINT_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            MessageBox.Show(Resources.ERR_DISCNCT_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
