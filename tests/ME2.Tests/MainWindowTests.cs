/*
 * Drives the main window through its folder tree, its tile list and its menu items, and checks
 * what ends up in the shared ThumbItemMng. Each test shows a new frmMain over a fresh folder and
 * opens the folder through TestUtil.OpenFolder, passing the number of tiles it expects. It clicks
 * menu items by field name and waits for tile loading to settle after each click. Dispose tears
 * down the window before deleting the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using RALVIRIX.ME2.src;
using Xunit;

namespace RALVIRIX.ME2.Tests
{
    public class MainWindowTests : IDisposable
    {
        private readonly frmMain _form = new frmMain();
        private readonly string _dir = TestUtil.NewDir();
        /// <summary>
        /// The same singleton the window fills, so the tests read the registered files straight
        /// from it.
        /// </summary>
        private readonly ThumbItemMng _items = ThumbItemMng.GetInstance();

        public MainWindowTests()
        {
            _form.Show();
        }

        public void Dispose()
        {
            TestUtil.DisposeMain(_form);
            Directory.Delete(_dir, true);
        }

        private void ClickMenu(string name)
        {
            TestUtil.Find<ToolStripMenuItem>(_form, name).PerformClick();
            // Waiting for the tiles keeps the next assertion from racing the loader.
            TestUtil.WaitForTiles(_form);
        }

        [Fact]
        public void StartShowsTheRootAndExpandingListsVisibleSubfolders()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "sub"));
            Directory.CreateDirectory(Path.Combine(_dir, ".hidden"));
            TreeView tree = TestUtil.Find<TreeView>(_form, "treDirectory");
            // The tree's first node is the file system root, stored as a DirectoryInfo in its Tag.
            Assert.Equal("/", ((DirectoryInfo)tree.Nodes[0].Tag).FullName);

            TreeNode node = TestUtil.OpenFolder(_form, _dir, 0);
            node.Expand();
            // Only "sub" is listed; the dot-named folder counts as hidden.
            Assert.Equal(new[] { "sub" }, node.Nodes.Cast<TreeNode>().Select(n => n.Text));
        }

        [Fact]
        public void BrowseRegistersTheImageAndMovieFilesOnly()
        {
            string jpg = TestFiles.PlainJpeg(_dir, "a.jpg");
            string jpeg = TestFiles.PlainJpeg(_dir, "b.jpeg");
            File.WriteAllText(Path.Combine(_dir, "c.mov"), "");
            File.WriteAllText(Path.Combine(_dir, "d.txt"), "");

            // Expects three tiles: the two JPEG extensions and the empty movie, with the text file
            // left out.
            TestUtil.OpenFolder(_form, _dir, 3);
            string[] paths = Enumerable.Range(0, _items.GetItemCount()).Select(i => _items.GetItem(i).Data.FullPath).ToArray();
            // Both lists are sorted, so only which files were registered is checked, not their
            // order.
            Assert.Equal(new[] { jpg, jpeg, Path.Combine(_dir, "c.mov") }.OrderBy(p => p), paths.OrderBy(p => p));
        }

        [Fact]
        public void BrowseDrawsEachTileWithTheMarksOfItsFile()
        {
            TestFiles.FullJpeg(_dir, "full.jpg");
            TestFiles.PlainJpeg(_dir, "plain.jpg");
            TestUtil.OpenFolder(_form, _dir, 2);
            // The test waits until both tiles report IsLoad, so the marks reflect the data read
            // from each file.
            Assert.True(TestUtil.WaitFor(() => _items.GetItem(0).IsLoad && _items.GetItem(1).IsLoad));

            foreach (ThumbItem item in new[] { _items.GetItem(0), _items.GetItem(1) })
            {
                bool lit = item.Data.FullPath.EndsWith("full.jpg");
                using (var bitmap = new System.Drawing.Bitmap(172, 222))
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    item.Draw(g, new System.Drawing.Point(0, 0), _form.Font);
                    // The clip, GPS and memo marks lie at x 96, 120 and 144, y 190; a lit mark is
                    // a coloured fill, an unlit one light grey.
                    foreach (int x in new[] { 104, 128, 152 })
                    {
                        // Each sample point is 8 pixels right of and below a mark's corner, for
                        // example 96+8=104 and 190+8=198, so it lies inside the mark; a grey pixel
                        // has equal red, green and blue.
                        var c = bitmap.GetPixel(x, 198);
                        Assert.Equal(lit, c.R != c.G || c.G != c.B);
                    }
                }
            }
        }

        [Fact]
        public void AFileAddedToTheShownFolderAppearsWithoutAnotherClick()
        {
            TestFiles.PlainJpeg(_dir, "a.jpg");
            TestUtil.OpenFolder(_form, _dir, 1);

            TestFiles.PlainJpeg(_dir, "b.jpg");
            // The second file has to show up with no further click, so the test waits for the
            // count to reach 2.
            Assert.True(TestUtil.WaitFor(() => _items.GetItemCount() == 2));
            TestUtil.WaitForTiles(_form);
        }

        [Fact]
        public void APathOverTheLimitWarnsAndRegistersNothing()
        {
            string deep = _dir;
            // Appends 50-character folder names until the path is at least 250 characters long;
            // the 24-character file name then takes the full path further.
            while (deep.Length < 250)
            {
                deep = Path.Combine(deep, new string('d', 50));
            }
            Directory.CreateDirectory(deep);
            TestFiles.PlainJpeg(deep, new string('f', 20) + ".jpg");

            // Opening the deep folder raises a warning, which the helper answers with OK; no tile
            // is registered afterwards.
            string text = TestUtil.AnswerMessageBox(() => TestUtil.OpenFolder(_form, deep, 0), DialogResult.OK);
            Assert.Equal(Properties.Resources.ERR_FILE_PATH_OVER, text);
            Assert.Equal(0, _items.GetItemCount());
        }

        [Fact]
        public void SelectAllSelectsEveryTile()
        {
            TestFiles.PlainJpeg(_dir, "a.jpg");
            TestFiles.PlainJpeg(_dir, "b.jpg");
            TestUtil.OpenFolder(_form, _dir, 2);
            Assert.Empty(_items.GetSelectedFiles());

            ClickMenu("AllItemSelectMenuItem");
            Assert.Equal(2, _items.GetSelectedFiles().Length);
        }

        [Fact]
        public void OpenHandsTheSelectedFileToTheDesktopOpener()
        {
            string file = TestFiles.PlainJpeg(_dir, "a.jpg");
            // A recording xdg-open, first on PATH, writes the argument it was given.
            string bin = Directory.CreateDirectory(Path.Combine(_dir, "bin")).FullName, record = Path.Combine(_dir, "opened");
            // The script writes its first argument without a newline, so the record can be
            // compared with the path exactly.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + record + "'\n");
            // The script has to be executable to be run from PATH.
            Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            string path = Environment.GetEnvironmentVariable("PATH");
            // Puts the script folder first, with ':' as the separator, so this opener is found
            // first; the finally block restores the old PATH.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
            try
            {
                TestUtil.OpenFolder(_form, _dir, 1);
                ClickMenu("AllItemSelectMenuItem");
                ClickMenu("OpenMenuItem");
                // The opener runs as a separate process, so the test polls for its record.
                Assert.True(TestUtil.WaitFor(() => File.Exists(record) && File.ReadAllText(record) == file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }

        [Fact]
        public void VersionInfoShowsTheAssemblyVersion()
        {
            string text = null;
            // WhileShown performs the click, acts on the AboutBox once it appears and closes it,
            // so the dialog does not stay open.
            TestUtil.WhileShown("AboutBox", () => ClickMenu("VersionInfoMenuItem"), about =>
            {
                text = TestUtil.Find<Label>(about, "lblVersion").Text;
                about.Close();
            });
            Assert.Contains(typeof(frmMain).Assembly.GetName().Version.ToString(), text);
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            bool closed = false;
            // The handler records the close event that the Exit menu item should raise.
            _form.FormClosed += delegate { closed = true; };
            ClickMenu("ExitMenuItem");
            Assert.True(closed);
        }
    }
}
