/*
 * Tests the GPS, memo editor and clip dialogs against sample files created in a fresh temporary
 * folder for each test. OpenEditor builds the memo editor from a full JPEG, patches the file first
 * if asked, shows the editor and forces a selection change on one entry. The editor tests then
 * read the editor's private controls by field name through Get, and answer or suppress the message
 * boxes it raises. Dispose stops sound playback before it disposes the editor and deletes the wave
 * file, then removes the folder.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2.Properties;
using RALVIRIX.ME2.src;
using Xunit;

namespace RALVIRIX.ME2.Tests
{
    /// <summary>The GPS, memo (with its sound memo) and clip dialogs, opened as FlowLayoutControl opens them.</summary>
    public class DialogTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder and no file
        /// carries over.
        /// </summary>
        private readonly string _dir = TestUtil.NewDir();
        /// <summary>
        /// Set only by OpenEditor; Dispose takes a non-null value to mean a sound may be playing
        /// and a wave file may exist.
        /// </summary>
        private MemoEditForm _editor;

        public void Dispose()
        {
            if (_editor != null)
            {
                // Playback is stopped first so the wave file is no longer being played when it is
                // deleted.
                JpegMng.StopSound();
                _editor.Dispose();
                File.Delete(WaveFile);
            }
            Directory.Delete(_dir, true);
        }

        /// <summary>The sound memo of the first entry with sound, as the editor names it.</summary>
        private static string WaveFile
        {
            // Index 0 matches the first entry, which is the only entry with sound in the sample
            // file.
            get { return Settings.Default.TmpDirPath + "\\\\" + Settings.Default.WaveFileName + "0.wav"; }
        }

        private T Get<T>(string field)
        {
            return TestUtil.Find<T>(_editor, field);
        }

        /// <summary>Opens the memo editor on the full JPEG, changed first when change is given, and selects the entry.</summary>
        private string OpenEditor(int entry, Action<string> change = null)
        {
            string path = TestFiles.FullJpeg(_dir, "a.jpg");
            change?.Invoke(path);
            _editor = new MemoEditForm(JpegMng.GetMemoData(path));
            _editor.Show();
            ListView list = Get<ListView>("lvwMemoInfo");
            // Deselecting first makes the next line a real change, so the selection-changed
            // handling runs even if the entry was already selected.
            list.Items[entry].Selected = false;
            list.Items[entry].Selected = true;
            // Lets the queued selection messages be processed before the test reads the editor's
            // controls.
            Application.DoEvents();
            return path;
        }

        [Theory]
        [InlineData("a.jpg")]
        [InlineData("a.mov")]
        public void GpsDialogShowsPositionDatumDateAndCopyright(string name)
        {
            string path = TestFiles.Full(_dir, name);
            using (var form = new GpsInfoForm(path))
            {
                // Each row is turned into "label=contents" so the whole list can be checked in one
                // assertion.
                var rows = TestUtil.Find<ListView>(form, "lvwGpsInfo").Items.Cast<ListViewItem>().Select(i => i.Text + "=" + i.SubItems[1].Text);
                Assert.Equal(new[]
                {
                    Resources.GPS_PLACE + "=N:35°41' 22.5\" E:139°45' 0\" ",
                    Resources.GPS_DATUM + "=WGS-84",
                    Resources.GPS_DAY + "=" + new DateTime(2020, 1, 2, 3, 4, 5),
                    Resources.GPS_USER + "=ME2 test",
                }, rows);
            }
        }

        [Theory]
        [InlineData("a.jpg")]
        [InlineData("a.mov")]
        public void GpsDialogShowsFractionalMinutesAndLeavesABlankDateUnknown(string name)
        {
            bool mov = name.EndsWith(".mov");
            string path = TestFiles.Full(_dir, name);
            // Latitude minutes 4122/100 instead of 41/1 (the movie's TIFF is big-endian, the JPEG's
            // little-endian), and the date in blanks, as cameras write an unknown one.
            TestFiles.Patch(path, mov ? new byte[] { 0, 0, 0, 41, 0, 0, 0, 1 } : new byte[] { 41, 0, 0, 0, 1, 0, 0, 0 },
                            mov ? new byte[] { 0, 0, 0x10, 0x1A, 0, 0, 0, 100 } : new byte[] { 0x1A, 0x10, 0, 0, 100, 0, 0, 0 });
            TestFiles.Patch(path, Encoding.ASCII.GetBytes("2020:01:02 03:04:05"), Encoding.ASCII.GetBytes("    :  :     :  :  "));
            using (var form = new GpsInfoForm(path))
            {
                var rows = TestUtil.Find<ListView>(form, "lvwGpsInfo").Items.Cast<ListViewItem>().Select(i => i.SubItems[1].Text).ToList();
                // The patched 4122/100 is shown as 41.22 minutes; the degrees, the seconds and the
                // longitude are unchanged.
                Assert.Equal("N:35°41.22' 22.5\" E:139°45' 0\" ", rows[0]);
                // The movie reader shows an unparsed date as the default DateTime's text, while
                // the JPEG path turns that default into an empty string.
                Assert.Equal(mov ? new DateTime().ToString() : string.Empty, rows[2]);
            }
        }

        [Fact]
        public void MemoEditorListsTheEntriesWithTheSoundIcon()
        {
            OpenEditor(0);
            var rows = Get<ListView>("lvwMemoInfo").Items.Cast<ListViewItem>();
            // Each row reads text/memo/image index; image index 1 marks the entry with a sound
            // memo and 0 marks an entry without one.
            Assert.Equal(new[] { "item1/memo1/1", "item2/memo2/0" }, rows.Select(i => i.Text + "/" + i.SubItems[1].Text + "/" + i.ImageIndex));
            Assert.Equal("item1", Get<RichTextBox>("txtItem").Text);
            Assert.True(Get<Button>("btnPlaySound").Enabled);
        }

        [Fact]
        public void ARowPastTheSoundRecordsChecksItsInputLikeTheOthers()
        {
            // A third entry (EntryNum 3), while the sound records cover only the first two.
            OpenEditor(2, path => TestFiles.Patch(path, Encoding.ASCII.GetBytes("\0\u0002ASCII"), Encoding.ASCII.GetBytes("\0\u0003ASCII")));
            RichTextBox item = Get<RichTextBox>("txtItem");

            // Setting the text triggers the editor's input check; the helper answers its message
            // box with OK and returns the box's text.
            Assert.Equal(Resources.ERR_CANNOT_CHAR_MSG, TestUtil.AnswerMessageBox(() => item.Text = "item/3", DialogResult.OK));
            Assert.Equal(string.Empty, item.Text);
        }

        [Fact]
        public void SavedMemoIsReadBackWithTheClipAndSoundKept()
        {
            string path = OpenEditor(1);
            TestUtil.NoMessageBox(() =>
            {
                Get<RichTextBox>("txtMemo").Text = "memo2 changed";
                // Apply stores the edit in the editor and Save writes it to the file; NoMessageBox
                // closes any box, so neither click can block.
                Get<Button>("btnApply").PerformClick();
                Get<Button>("btnSave").PerformClick();
            });

            MemoData data = JpegMng.GetMemoData(path);
            // The entries are flattened to item, memo, item, memo in entry order, so both entries
            // are checked at once.
            Assert.Equal(new[] { "item1", "memo1", "item2", "memo2 changed" }, data.Memo.SelectMany(m => m));
            Assert.Equal(new[] { true, false }, data.SoundInfo);
            Assert.True(data.HasClipInfo);
            using (Bitmap clip = JpegMng.GetClipImageInfo(path))
            {
                Assert.Equal(new Size(24, 16), clip.Size);
            }
        }

        [Fact]
        public void ClosingAfterAnEditAsksBeforeDiscarding()
        {
            OpenEditor(1);
            TestUtil.NoMessageBox(() => Get<RichTextBox>("txtMemo").Text = "memo2 changed");

            // Answering Cancel to the discard question keeps the editor open; the question shown
            // is the same text as lblMessage.
            Assert.Equal(Get<Label>("lblMessage").Text, TestUtil.AnswerMessageBox(_editor.Close, DialogResult.Cancel));
            Assert.True(_editor.Visible);
            TestUtil.AnswerMessageBox(_editor.Close, DialogResult.OK);
            // Either state counts as closed, because a form shown with Show may be disposed when
            // it closes.
            Assert.True(_editor.IsDisposed || !_editor.Visible);
        }

        [Theory]
        [InlineData("txtItem", 1, "item2-is-now-too-long", "item2", "ERR_TEXT_LEN_MSG")]
        [InlineData("txtMemo", 1, null, "memo2", "ERR_TEXT_LEN_MSG")]
        [InlineData("txtItem", 1, "item/2", "item2", "ERR_CANNOT_CHAR_MSG")]
        [InlineData("txtMemo", 0, "memo1 changed", "memo1", "ERR_SOUND_MSG")]
        public void RejectedInputIsRolledBackWithItsMessage(string box, int entry, string text, string kept, string message)
        {
            OpenEditor(entry);
            RichTextBox textBox = Get<RichTextBox>(box);
            // null stands for a memo one byte over its 128.
            text = text ?? new string('m', 129);

            // The box raised by the edit is answered with OK, and its text is compared with the
            // resource named by the case.
            string shown = TestUtil.AnswerMessageBox(() => textBox.Text = text, DialogResult.OK);
            Assert.Equal(Resources.ResourceManager.GetString(message), shown);
            // The box falls back to the kept text; for example, "item/2" is refused and "item2"
            // stays.
            Assert.Equal(kept, textBox.Text);
        }

        [Fact]
        public void SoundMemoIsWrittenAndPlayTogglesWithStop()
        {
            OpenEditor(0);
            // Opening the editor on the first entry has already written that entry's sound memo to
            // the wave file, byte for byte.
            Assert.Equal(TestFiles.Wave, File.ReadAllBytes(WaveFile));
            Button play = Get<Button>("btnPlaySound");

            // The first click starts playback and changes the caption to stop; the second click
            // changes it back.
            TestUtil.NoMessageBox(play.PerformClick);
            Assert.Equal(Resources.WAV_STOP, play.Text);
            play.PerformClick();
            Assert.Equal(Resources.WAV_PLAY, play.Text);
        }

        [Fact]
        public void PlayWithoutTheWaveFileReportsFailure()
        {
            OpenEditor(0);
            // Deleting the file the editor wrote makes the play attempt fail.
            File.Delete(WaveFile);
            Button play = Get<Button>("btnPlaySound");

            Assert.Equal(Resources.ERR_PLAY_MSG, TestUtil.AnswerMessageBox(play.PerformClick, DialogResult.OK));
            Assert.Equal(Resources.WAV_PLAY, play.Text);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ClipDialogShowsTheClipOrTheUnknownImage(bool full)
        {
            string path = full ? TestFiles.FullJpeg(_dir, "a.jpg") : TestFiles.PlainJpeg(_dir, "a.jpg");
            using (var form = new ClipForm(path))
            using (Bitmap clip = JpegMng.GetClipImageInfo(path))
            {
                // A file with no clip makes the dialog show the built-in unknown image, so only
                // the image sizes are compared.
                Size expected = full ? clip.Size : Resources.unknown.Size;
                Assert.Equal(expected, TestUtil.Find<PictureBox>(form, "pictureBoxClip").Image.Size);
            }
        }
    }
}
