using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace System.Runtime.CompilerServices
{
    /// <summary>C# 9 runs a method with this attribute when the module loads; net48 does not define it.</summary>
    internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace RALVIRIX.ME2.Tests
{
    /// <summary>Reaches the forms' designer fields and drives their message loop.</summary>
    internal static class TestUtil
    {
        public static T Find<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>
        /// Mono's settings provider reads the exe-level settings from the entry assembly's .config: the program's
        /// own App.config (ME2.exe.config) when it runs, the test host's here. Before any test reads a setting,
        /// it is pointed at the program's, so that settings are saved and read back as they are for the program.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void UseProgramConfig()
        {
            SettingsProvider provider = RALVIRIX.ME2.Properties.Settings.Default.Providers["LocalFileSettingsProvider"];
            object impl = Find<object>(provider, "impl");
            impl.GetType().GetMethod("CreateExeMap", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(impl, null);
            Find<ExeConfigurationFileMap>(impl, "exeMapCurrent").ExeConfigFilename = typeof(RALVIRIX.ME2.src.frmMain).Assembly.Location + ".config";
        }

        /// <summary>
        /// Expands the tree from the root down to dir, as a user would, and selects it; waits
        /// until the folder's files are registered and the tiles have settled.
        /// </summary>
        public static TreeNode OpenFolder(RALVIRIX.ME2.src.frmMain form, string dir, int fileCount)
        {
            TreeView tree = Find<TreeView>(form, "treDirectory");
            TreeNode node = tree.Nodes[0];
            foreach (string name in dir.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                node.Expand();
                node = node.Nodes.Cast<TreeNode>().First(n => n.Text == name);
            }
            tree.SelectedNode = node;
            WaitFor(() => RALVIRIX.ME2.src.ThumbItemMng.GetInstance().GetItemCount() == fileCount);
            WaitForTiles(form);
            return node;
        }

        /// <summary>
        /// Disposes the main window with its folder watcher stopped and once its tile loader thread and scroll worker have ended: a
        /// watcher event (the test folder is deleted next) or a loader that comes after the window is gone works
        /// on a disposed control, and its exception ends the test host.
        /// </summary>
        public static void DisposeMain(RALVIRIX.ME2.src.frmMain form)
        {
            Find<FileSystemWatcher>(form, "fileWatcher").EnableRaisingEvents = false;
            WaitForTiles(form);
            form.Dispose();
        }

        /// <summary>
        /// Pumps the message loop until the tile loader thread and the scroll worker have ended. A window test
        /// must not end before the worker has: xunit waits for every worker started under its test context, and
        /// this one ends only through the window's message loop, which nothing pumps once the test has returned.
        /// </summary>
        public static void WaitForTiles(RALVIRIX.ME2.src.frmMain form)
        {
            var tiles = Find<RALVIRIX.ME2.src.FlowLayoutControl>(form, "flwPicture");
            WaitFor(() =>
            {
                Thread loader = Find<Thread>(tiles, "_thread");
                return (loader == null || !loader.IsAlive) && !Find<System.ComponentModel.BackgroundWorker>(tiles, "bgwDrawThumbnail").IsBusy;
            });
        }

        public static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "me2test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Pumps the message loop until the condition holds (10 s at most).</summary>
        public static bool WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Runs the action that opens a modal form; once a form of that type name shows, hands
        /// it to inspect, which must close it.
        /// </summary>
        public static void WhileShown(string typeName, Action open, Action<Form> inspect)
        {
            Exception error = null;
            bool shown = false;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form form = OpenForm(typeName);
                if (form == null) return;
                timer.Stop();
                shown = true;
                try { inspect(form); }
                catch (Exception ex) { error = ex; form.Close(); }
            };
            timer.Start();
            try { open(); }
            finally { timer.Stop(); timer.Dispose(); }
            if (error != null) throw error;
            if (!shown) throw new InvalidOperationException(typeName + " was not shown");
        }

        /// <summary>
        /// The visible open form of that type name, or null; null also when the printing thread's status window
        /// changes the list meanwhile, and the next tick looks again.
        /// </summary>
        private static Form OpenForm(string typeName)
        {
            try { return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible); }
            catch (InvalidOperationException) { return null; }
        }

        /// <summary>Runs the action, which must show no message box (one that shows is closed, so nothing hangs).</summary>
        public static void NoMessageBox(Action action)
        {
            string text = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form box = OpenForm("MessageBoxForm");
                if (box == null) return;
                text = Find<string>(box, "msgbox_text");
                box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try { action(); Application.DoEvents(); }
            finally { timer.Stop(); timer.Dispose(); }
            Assert.Null(text);
        }

        /// <summary>Runs the action and answers the message box it shows; returns its text.</summary>
        public static string AnswerMessageBox(Action action, DialogResult answer)
        {
            string text = null;
            WhileShown("MessageBoxForm", action, box =>
            {
                text = Find<string>(box, "msgbox_text");
                box.DialogResult = answer;
            });
            return text;
        }
    }
}
