/*
 * Tests the JPEG, movie and EXIF readers and writers directly, on sample files created in a
 * temporary folder unique to each test. The cases cover reading memos, sound flags and GPS data,
 * and saving a longer memo without losing the clip or image data stored after it. They also cover
 * writing the wave file for a movie's sound memo, and refusing to save a file cut short inside its
 * sound data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using RALVIRIX.ME2.exif;
using Xunit;

namespace RALVIRIX.ME2.Tests
{
    public class ExifTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance stops parallel or leftover runs from sharing a folder.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "ME2.ExifTests." + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Its first memo is longer than the one in the sample files, so a save makes the memo data
        /// grow and the tests can check what follows it.
        /// </summary>
        private static readonly List<string[]> LongerMemo = new List<string[]> { new[] { "item1", "memo1 longer" }, new[] { "item2", "memo2" } };

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void MovieInTheUsualAtomOrderGivesItsMemoAndGps()
        {
            string path = TestFiles.FullMov(_dir, "a.mov");
            src.MemoData data = MovMng.GetMemoData(path);
            Assert.Equal("memo2", data.Memo[1][1]);
            Assert.True(data.HasGpsInfo);
        }

        [Fact]
        public void SavingALongerMemoKeepsTheClipOfAMovieWithAnIITiff()
        {
            string path = TestFiles.FullMov(_dir, "ii.mov", "II");
            Assert.True(MovMng.SaveMemo(MovMng.GetMemoData(path), LongerMemo));
            Assert.Equal("memo1 longer", MovMng.GetMemo(path)[0][1]);
            using (Bitmap clip = MovMng.GetMovClipImageInfo(path))
            {
                Assert.Equal(new Size(24, 16), clip.Size);
            }
        }

        [Fact]
        public void MovieSoundMemoReplacesAnOlderLongerWaveFile()
        {
            // This is the name the movie reader writes to, in the system temporary folder.
            string wave = Path.GetTempPath() + "\\\\" + Properties.Settings.Default.WaveFileName + "0.wav";
            // The old file is larger than the new sound, so the test fails if the writer leaves
            // old trailing bytes behind.
            File.WriteAllBytes(wave, new byte[TestFiles.Wave.Length + 100]);
            MovMng.CreateWaveFile(TestFiles.FullMov(_dir, "a.mov"));
            Assert.Equal(TestFiles.Wave, File.ReadAllBytes(wave));
            File.Delete(wave);
        }

        [Theory]
        [InlineData("a.jpg")]
        [InlineData("a.mov")]
        public void MemoInfoFindsTheSoundInTheSegmentAfterTheMemo(string name)
        {
            bool mov = name.EndsWith(".mov");
            string path = TestFiles.Full(_dir, name);
            int entryNum = 0;
            List<string[]> texts = new List<string[]>();
            List<int[]> sound = new List<int[]>();
            if (mov)
            {
                // Both readers fill the same ref arguments: the entry count, the text pairs, and
                // one int array per entry whose first element flags sound.
                MovMng.GetMemoInfo(path, ref entryNum, ref texts, ref sound);
            }
            else
            {
                JpegMng.GetMemoInfo(path, ref entryNum, ref texts, ref sound);
            }
            Assert.Equal(2, entryNum);
            Assert.Equal(new[] { 1, 0 }, sound.ConvertAll(s => s[0]));
        }

        [Theory]
        [InlineData("a.jpg")]
        [InlineData("a.mov")]
        public void SavingAFileCutShortInItsSoundMemoLeavesItAsItWas(string name)
        {
            bool mov = name.EndsWith(".mov");
            string path = TestFiles.Full(_dir, name);
            byte[] data = File.ReadAllBytes(path);
            // Cuts the file 20 bytes past the start of the RIFF tag, which is inside the sound
            // data, and keeps the cut copy for the final comparison.
            data = TestFiles.Sub(data, 0, TestFiles.IndexOf(data, System.Text.Encoding.ASCII.GetBytes("RIFF")) + 20);
            File.WriteAllBytes(path, data);

            bool saved = true;
            // The movie's scan used to stay on the cut atom for ever, so it runs with a time limit.
            Assert.True(Task.Run(() =>
            {
                src.MemoData memo = mov ? MovMng.GetMemoData(path) : JpegMng.GetMemoData(path);
                saved = mov ? MovMng.SaveMemo(memo, LongerMemo) : JpegMng.SaveMemo(memo, LongerMemo);
            }).Wait(10000));
            Assert.False(saved);
            // A refused save must leave the cut file unchanged, byte for byte.
            Assert.Equal(data, File.ReadAllBytes(path));
        }

        [Fact]
        public void MovieWithAnMMTiffGivesItsThumbnail()
        {
            using (Bitmap thumbnail = MovMng.GetMovImage(TestFiles.FullMov(_dir, "mm.mov")))
            {
                Assert.Equal(new Size(16, 12), thumbnail.Size);
            }
        }

        [Fact]
        public void SavingAMemoKeepsTheImageAfterAnApp13Segment()
        {
            string path = TestFiles.FullJpeg(_dir, "a.jpg");
            byte[] data = File.ReadAllBytes(path);
            int pos = 2;
            // Walks the JPEG marker segments after the start marker until the next one is a
            // quantization table, moving past each segment by its big-endian length plus two
            // marker bytes; for example, length bytes 0x00 0x10 move pos on by 18.
            while (data[pos + 1] != 0xDB)
            {
                pos += 2 + (data[pos + 2] << 8 | data[pos + 3]);
            }
            // A minimal APP13 segment: the marker, a length of 16 (two length bytes plus a 14-byte
            // identifier), and the identifier.
            byte[] app13 = TestFiles.Concat(new byte[] { 0xFF, 0xED, 0x00, 0x10 }, System.Text.Encoding.ASCII.GetBytes("Photoshop 3.0\0"));
            File.WriteAllBytes(path, TestFiles.Concat(TestFiles.Sub(data, 0, pos), app13, TestFiles.Sub(data, pos)));
            Assert.True(JpegMng.SaveMemo(JpegMng.GetMemoData(path), LongerMemo));
            Assert.Equal("memo1 longer", JpegMng.GetMemo(path)[0][1]);
            using (Bitmap image = new Bitmap(path))
            {
                // Decoding the whole 32 by 32 image shows that the data after the inserted segment
                // survived the save.
                Assert.Equal(new Size(32, 32), image.Size);
            }
        }

        [Fact]
        public void JpegExifTagsAreReadAndANonImageGivesNoThumbnail()
        {
            string path = TestFiles.FullJpeg(_dir, "a.jpg");
            Assert.Equal("35°41' 22.5\" ", ExifMng.GetGPSLatitude(path));
            Assert.Equal("WGS-84", ExifMng.GetGPSMessureMode(path));
            Assert.Equal(new DateTime(2020, 1, 2, 3, 4, 5), ExifMng.GetDateTimeOriginal(path));
            using (Bitmap thumbnail = ExifMng.GetThumbnail(path, new Size(160, 120)))
            {
                Assert.Equal(new Size(160, 120), thumbnail.Size);
            }
            File.WriteAllText(path, "no image");
            // A file that is not an image gives null rather than an exception.
            Assert.Null(ExifMng.GetThumbnail(path, new Size(160, 120)));
        }
    }
}
