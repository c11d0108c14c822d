/*
 * Tests print layout, the print settings dialog, preview and real printing, all of which read the
 * saved user settings. The constructor snapshots every setting, turns each bool setting off and
 * sets a title font. Dispose restores and saves the snapshot, empties the shared tile list and
 * removes the folder. WithMain shows a main window with a given number of selected JPEGs.
 * PrintSettings, Print and Preview open the matching dialogs from its menus through
 * TestUtil.WhileShown, act on them and close them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using RALVIRIX.ME2.src;
using Xunit;
using Settings = RALVIRIX.ME2.Properties.Settings;

namespace RALVIRIX.ME2.Tests
{
    public class PrintTests : IDisposable
    {
        private readonly string _dir = TestUtil.NewDir();
        private readonly ThumbItemMng _items = ThumbItemMng.GetInstance();
        // The print settings are user-scoped and saved; each test puts back what it found.
        private readonly Dictionary<string, object> _saved = new Dictionary<string, object>();

        public PrintTests()
        {
            // Every property is copied before any is changed, so Dispose can put all of them back.
            foreach (SettingsProperty p in Settings.Default.Properties)
            {
                _saved[p.Name] = Settings.Default[p.Name];
                // Turning every bool off gives every test the same starting options; each test
                // then turns on only what it checks.
                if (p.PropertyType == typeof(bool)) Settings.Default[p.Name] = false;
            }
            // frmMain sets this font when none is saved; the tests without frmMain do the same.
            Settings.Default.TitleFont = new Font(FontFamily.GenericSansSerif, 8);
        }

        public void Dispose()
        {
            foreach (KeyValuePair<string, object> pair in _saved) Settings.Default[pair.Key] = pair.Value;
            Settings.Default.Save();
            // The tile list is a shared singleton, so it is emptied for the next test.
            _items.Clear();
            Directory.Delete(_dir, true);
        }

        private string[] Jpegs(int count)
        {
            // Creates p0.jpg, p1.jpg and so on, and returns their paths in creation order.
            return Enumerable.Range(0, count).Select(i => TestFiles.FullJpeg(_dir, "p" + i + ".jpg")).ToArray();
        }

        private static T Find<T>(object owner, string field) { return TestUtil.Find<T>(owner, field); }

        /// <summary>Shows frmMain with count JPEGs, all selected, and hands it to use.</summary>
        private void WithMain(int count, Action<frmMain> use)
        {
            Jpegs(count);
            var form = new frmMain();
            try
            {
                form.Show();
                TestUtil.OpenFolder(form, _dir, count);
                Find<ToolStripMenuItem>(form, "AllItemSelectMenuItem").PerformClick();
                use(form);
            }
            finally
            {
                // The window is torn down even if use throws, so a failed test does not leave it
                // open.
                TestUtil.DisposeMain(form);
            }
        }

        private static void PrintSettings(frmMain form, Action<Form> inspect)
        {
            TestUtil.WhileShown("PrintForm", () => Find<ToolStripMenuItem>(form, "PrintSettingMenuItem").PerformClick(), print =>
            {
                inspect(print);
                print.Close();
            });
        }

        [Theory]
        [InlineData(1, 5)]
        [InlineData(2, 3)]
        [InlineData(3, 2)]
        public void PreviewLaysOutOneTwoOrThreeImagesAPage(int perPage, int pages)
        {
            Settings.Default.PrintImageNum = perPage;
            Settings.Default.IsPrintMemo = Settings.Default.IsPrintFileName = Settings.Default.IsPrintPageNo = true;
            // PrintPageMng draws the pages straight from the MemoData list, without any main
            // window.
            var manager = new PrintPageMng(Jpegs(5).Select(p => new MemoData { FullPath = p }).ToList());
            // PreviewPrintController renders the pages to images instead of sending them to a
            // printer, so the pages can be counted.
            var controller = new PreviewPrintController();
            using (var document = new PrintDocument { PrintController = controller })
            {
                // The handler's return value says whether another page follows; for example, two
                // images a page over five images gives pages of 2, 2 and 1.
                document.PrintPage += (s, e) => e.HasMorePages = manager.DrawPrintPage(e);
                document.Print();
            }
            Assert.Equal(pages, controller.GetPreviewPageInfo().Length);
        }

        [Fact]
        public void PrintSettingsAppliedAreKeptForTheNextRun()
        {
            Settings.Default.PrintImageNum = 1;
            WithMain(1, form => PrintSettings(form, print =>
            {
                Find<ComboBox>(print, "cmbPageNum").Text = "2";
                foreach (string name in new[] { "chkPrintFileName", "chkPrintImgFrame", "chkPrintMakeDate", "chkPrintPageNo",
                    "chkPrintToday", "chkPrintMemo", "chkTransparent", "chkPrintMemoFrame", "chkPrintTitle" })
                {
                    Find<CheckBox>(print, name).Checked = true;
                }
                Find<RadioButton>(print, "rdbSetTitle").Checked = true;
                Find<TextBox>(print, "txtTitle").Text = "Trip";
                Find<ComboBox>(print, "cmbFontSize").Text = "12";
                Find<PictureBox>(print, "picBackColor").BackColor = Color.Yellow;
                Find<Button>(print, "btnApply").PerformClick();
            }));

            // Reload drops the in-memory values and rereads the saved ones, which shows that Apply
            // saved them.
            Settings.Default.Reload();
            var data = new PropertyData();
            data.ReadDefault();
            Assert.Equal(2, data.PrintImageNum);
            Assert.True(data.IsPrintFileName && data.IsPrintFrame && data.IsPrintMakeDate && data.IsPrintPageNo && data.IsPrintToday
                && data.IsPrintMemo && data.IsTransparent && data.IsPrintMemoFrame && data.IsPrintTitle && !data.IsDirTitle);
            Assert.Equal("Trip", data.TitleName);
            Assert.Equal(12f, data.TitleFont.Size);
            // Colours are compared by ARGB value, because Color equality also compares whether a
            // colour is named, so Yellow and the same colour read back would be unequal.
            Assert.Equal(Color.Yellow.ToArgb(), data.MemoBackColor.ToArgb());
        }

        /// <summary>
        /// File > Print, OK in the print dialog; PrintingForm then prints and closes itself. A failed print shows a
        /// message box; NoMessageBox closes it, so the run cannot hang.
        /// </summary>
        private static void Print(frmMain form)
        {
            TestUtil.NoMessageBox(() => TestUtil.WhileShown("DialogForm",
                () => Find<ToolStripMenuItem>(form, "PrintMenuItem").PerformClick(),
                dialog => ((IButtonControl)dialog.AcceptButton).PerformClick()));
        }

        [Fact]
        public void PrintSendsEverySelectedImageToThePrinterAndShowsThePageNumber()
        {
            Settings.Default.PrintImageNum = 1;
            // Jobs sent to the PDF printer end up in a folder under HOME; files already there
            // before the run are excluded.
            string pdfDir = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            Func<string[]> pdfs = () => Directory.Exists(pdfDir) ? Directory.GetFiles(pdfDir) : new string[0];
            string[] before = pdfs();
            WithMain(3, form =>
            {
                Print(form);
                // The printing window shows the format string filled in with the count of three
                // images.
                Assert.Equal(string.Format(form.strPrntMessage, 3), form.printingFrm.lblPrntMessage.Text);
            });

            // cups-pdf writes the job to ~/PDF: one page per image.
            string pdf = null;
            // Waits until a new file exists and ends with the PDF end-of-file marker, so the file
            // is read only once it is complete.
            Assert.True(TestUtil.WaitFor(() => (pdf = pdfs().Except(before).FirstOrDefault()) != null
                && File.ReadAllText(pdf).TrimEnd().EndsWith("%%EOF")));
            string text = File.ReadAllText(pdf);
            File.Delete(pdf);
            // Counts objects of type Page, with the lookahead skipping the /Pages tree node; at
            // one image a page this gives one per image.
            Assert.Equal(3, Regex.Matches(text, @"/Type\s*/Page\b(?!s)").Count);
        }

        /// <summary>Opens File > Preview and returns the number of pages its preview control produced.</summary>
        private static int Preview(frmMain form)
        {
            int pages = 0;
            TestUtil.WhileShown("PrintPreviewDialog", () => Find<ToolStripMenuItem>(form, "PreviewMenuItem").PerformClick(), dialog =>
            {
                // Reads the preview control's private controller field, which holds the rendered
                // pages.
                var controller = Find<PreviewPrintController>(((PrintPreviewDialog)dialog).PrintPreviewControl, "controller");
                // The page count is polled until pages appear, and the last count read is
                // returned.
                TestUtil.WaitFor(() => (pages = controller.GetPreviewPageInfo().Length) > 0);
                dialog.Close();
            });
            return pages;
        }

        [Fact]
        public void EachPreviewShowsThePagesAfterAnEarlierPreviewOrPrint()
        {
            Settings.Default.PrintImageNum = 1;
            // A preview that hangs blocks this thread for good; the run then ends as failed instead of stalling.
            using (new System.Threading.Timer(_ => Environment.FailFast("a print preview hung"), null, 60000, System.Threading.Timeout.Infinite))
            {
                WithMain(2, form =>
                {
                    // Two previews in a row must both show two pages, so the first leaves nothing
                    // that changes the second; the same holds after a print.
                    Assert.Equal(new[] { 2, 2 }, new[] { Preview(form), Preview(form) });
                    Print(form);
                    Assert.Equal(2, Preview(form));
                });
            }
        }

        [Theory]
        [InlineData(4, 2, true)]
        [InlineData(3, 1, false)]
        [InlineData(0, 0, false)]
        public void PrintSettingsCountPagesByCeilingDivision(int files, int pages, bool next)
        {
            Settings.Default.PrintImageNum = 1;
            _items.Clear();
            // Fills the shared list directly, with no main window, and selects every tile for
            // PrintForm to read.
            _items.AddRange(Jpegs(files));
            _items.SelectAll();
            using (var print = new PrintForm(new PrintDocument(), delegate { }))
            {
                print.Show();
                // At one image a page, the page count starts equal to the file count.
                Assert.Equal(files, Find<int>(print, "_printPageNum"));
                Find<ComboBox>(print, "cmbPageNum").Text = "3";
                Find<Button>(print, "btnApply").PerformClick();
                // At three a page, 4 files give ceil(4/3)=2 pages, 3 give 1 and 0 give 0; Next is
                // enabled only when there is a second page, and Print only when there is something
                // to print.
                Assert.Equal(pages, Find<int>(print, "_printPageNum"));
                Assert.Equal(next, Find<Button>(print, "btnNext").Enabled);
                Assert.Equal(files > 0, Find<Button>(print, "btnPrint").Enabled);
            }
        }

        [Fact]
        public void PreviewPaneStepsThroughThePagesWithPrevAndNext()
        {
            Settings.Default.PrintImageNum = 3;
            WithMain(7, form => PrintSettings(form, print =>
            {
                var preview = Find<PrintPreviewControl>(print, "ppcPrintPreview");
                Button prev = Find<Button>(print, "btnPrev"), next = Find<Button>(print, "btnNext");
                // Switches the pane to preview before stepping through it.
                Find<ToolStripMenuItem>(print, "tsmPrintPreviewItem").PerformClick();
                // Records the start page and the enabled state of both buttons as one string per
                // step.
                Func<string> state = () => preview.StartPage + " " + prev.Enabled + " " + next.Enabled;
                var seen = new List<string> { state() };
                foreach (Button b in new[] { next, next, prev, prev })
                {
                    b.PerformClick();
                    seen.Add(state());
                }
                // Seven images at three a page give three pages, with start pages 0 to 2; Prev is
                // disabled on the first page and Next on the last.
                Assert.Equal(new[] { "0 False True", "1 True True", "2 True False", "1 True True", "0 False True" }, seen);
            }));
        }
    }
}
