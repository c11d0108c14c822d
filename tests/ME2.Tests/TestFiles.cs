using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace RALVIRIX.ME2.Tests
{
    /// <summary>
    /// Builds the JPEG and MOV files described in FORMATS.md: a 32x32 image, a 24x16 clip, a 16x12
    /// thumbnail (IFD1), memo "item1"/"memo1", "item2"/"memo2", a sound memo (Wave) on entry 1, GPS
    /// N 35/1 41/1 2250/100, E 139/1 45/1 0/1, datum "WGS-84", date "2020:01:02 03:04:05" and
    /// copyright "ME2 test".
    /// </summary>
    internal static class TestFiles
    {
        /// <summary>The whole WAV file stored as the sound memo of entry 1.</summary>
        public static readonly byte[] Wave = MakeWave();

        /// <summary>A JPEG with no memo, GPS or clip (System.Drawing output, APP segments removed).</summary>
        public static string PlainJpeg(string dir, string name)
        {
            return Write(dir, name, Jpeg(32, 32, Color.SteelBlue));
        }

        /// <summary>
        /// SOI, APP1 Exif (TIFF in byteOrder "II" or "MM", IFD1 holding the thumbnail), APP5 memo,
        /// APP5 sound, the image, then the clip after EOI. "II" is the default because libgdiplus
        /// hands "MM" rationals over in file order, which ExifMng reads as little-endian.
        /// </summary>
        public static string FullJpeg(string dir, string name, string byteOrder = "II")
        {
            bool ii = byteOrder == "II";
            byte[] image = Jpeg(32, 32, Color.SteelBlue), clip = Jpeg(24, 16, Color.Orange);
            byte[] rmeta = Concat(Memo(), Sound()), thumb = Jpeg(16, 12, Color.SeaGreen);
            // The clip is read at file offset 12 + clip offset, 12 being the TIFF header's place
            // when APP1 follows SOI; the APP1 length does not depend on the offset's value.
            int clipPos = 2 + App1(ii, 0, 0, thumb).Length + rmeta.Length + image.Length - 2;
            byte[] app1 = App1(ii, clipPos - 12, clip.Length, thumb);
            return Write(dir, name, Concat(new byte[] { 0xFF, 0xD8 }, app1, rmeta, Sub(image, 2), clip));
        }

        /// <summary>
        /// ftyp, wide, mdat, moov{mvhd, udta{vendor atom: APP1 (TIFF in byteOrder "MM" or "II"),
        /// APP5 memo, APP5 sound, clip JPEG}}; IFD1 of the TIFF holds the thumbnail.
        /// </summary>
        public static string FullMov(string dir, string name, string byteOrder = "MM")
        {
            bool ii = byteOrder == "II";
            byte[] rmeta = Concat(Memo(), Sound()), clip = Jpeg(24, 16, Color.Orange);
            byte[] thumb = Jpeg(16, 12, Color.SeaGreen);
            // The clip is read at udta + 26 + clip offset, i.e. TIFF-relative.
            byte[] app1 = App1(ii, App1(ii, 0, 0, thumb).Length - 10 + rmeta.Length, clip.Length, thumb);
            byte[] udta = Atom("udta", Atom("RMKN", Concat(app1, rmeta, clip)));
            byte[] moov = Atom("moov", Concat(Atom("mvhd", new byte[100]), udta));
            byte[] mdat = Atom("mdat", Fill(64, 0x11));
            byte[] ftyp = Atom("ftyp", Encoding.ASCII.GetBytes("qt  \0\0\0\0qt  "));
            return Write(dir, name, Concat(ftyp, Atom("wide", new byte[0]), mdat, moov));
        }

        /// <summary>The full movie for a name ending in .mov, else the full JPEG.</summary>
        public static string Full(string dir, string name)
        {
            return name.EndsWith(".mov") ? FullMov(dir, name) : FullJpeg(dir, name);
        }

        private static string Write(string dir, string name, byte[] data)
        {
            Directory.CreateDirectory(dir);
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, data);
            return path;
        }

        /// <summary>A baseline JPEG without APPn and COM segments: SOI, DQT, SOF0, DHT, SOS..., EOI.</summary>
        private static byte[] Jpeg(int width, int height, Color color)
        {
            byte[] data;
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(color);
                }
                bitmap.Save(ms, ImageFormat.Jpeg);
                data = ms.ToArray();
            }
            List<byte> result = new List<byte> { 0xFF, 0xD8 };
            int pos = 2;
            while (data[pos + 1] != 0xDA)
            {
                int len = 2 + (data[pos + 2] << 8 | data[pos + 3]);
                if ((data[pos + 1] & 0xF0) != 0xE0 && data[pos + 1] != 0xFE)
                {
                    result.AddRange(Sub(data, pos, len));
                }
                pos += len;
            }
            result.AddRange(Sub(data, pos));
            return result.ToArray();
        }

        /// <summary>
        /// APP1 "Exif\0\0" + TIFF: IFD0 (copyright, Exif IFD, GPS IFD, next = IFD1), Exif IFD
        /// (DateTimeOriginal, maker note "RICO" with clip tags 0x1004/0x1005, always big-endian), GPS
        /// IFD, their values, then IFD1 (0x0201/0x0202) and the thumbnail right after it.
        /// </summary>
        private static byte[] App1(bool ii, int clipOffset, int clipSize, byte[] thumb)
        {
            bool little = ii;
            List<byte> t = new List<byte>();
            Action<long, int> put = (v, n) => Put(t, v, n, little);
            Action<int, int, int, long> entry = (tag, type, count, v) => { put(tag, 2); put(type, 2); put(count, 4); put(v, 4); };
            Func<char, long> ch = c => ii ? c : (long)c << 24;
            t.AddRange(Encoding.ASCII.GetBytes(ii ? "II" : "MM"));
            put(42, 2);
            put(8, 4);
            // IFD0 at 8, Exif IFD at 50, GPS IFD at 80, values from 146, IFD1 at 270.
            put(3, 2);
            entry(0x8298, 2, 9, 202);
            entry(0x8769, 4, 1, 50);
            entry(0x8825, 4, 1, 80);
            put(270, 4);
            put(2, 2);
            entry(0x9003, 2, 20, 212);
            entry(0x927C, 7, 38, 232);
            put(0, 4);
            put(5, 2);
            entry(0x0001, 2, 2, ch('N'));
            entry(0x0002, 5, 3, 146);
            entry(0x0003, 2, 2, ch('E'));
            entry(0x0004, 5, 3, 170);
            entry(0x0012, 2, 7, 194);
            put(0, 4);
            foreach (long v in new long[] { 35, 1, 41, 1, 2250, 100, 139, 1, 45, 1, 0, 1 })
            {
                put(v, 4);
            }
            t.AddRange(Encoding.ASCII.GetBytes("WGS-84\0\0ME2 test\0\02020:01:02 03:04:05\0RICO\0\0\0\0"));
            little = false;
            put(2, 2);
            entry(0x1004, 4, 1, clipOffset);
            entry(0x1005, 4, 1, clipSize);
            put(0, 4);
            little = ii;
            put(2, 2);
            entry(0x0201, 4, 1, 300);
            entry(0x0202, 4, 1, thumb.Length);
            put(0, 4);
            t.AddRange(thumb);
            return Segment(0xE1, Concat(Encoding.ASCII.GetBytes("Exif\0\0"), t.ToArray()));
        }

        /// <summary>The memo APP5: 2 entries, ASCII, sound records (page 1, 3 s) and (0, 0).</summary>
        private static byte[] Memo()
        {
            List<byte> m = new List<byte>(Header(0, 0));
            Put(m, 2, 2, false);
            m.AddRange(Encoding.ASCII.GetBytes("ASCII\0\0\0"));
            string[] texts = { "item1\0item2\0", "memo1\0memo2\0" };
            for (int id = 1; id <= 2; id++)
            {
                Put(m, id, 2, false);
                Put(m, texts[id - 1].Length + 2, 2, false);
                m.AddRange(Encoding.ASCII.GetBytes(texts[id - 1]));
            }
            foreach (long v in new long[] { 0x10, 10, 1, 3, 0, 0, 0 })
            {
                Put(m, v, 2, false);
            }
            return Segment(0xE5, m.ToArray());
        }

        /// <summary>The first (and last) sound chunk: segment 1, next 0, u32 length, Wave.</summary>
        private static byte[] Sound()
        {
            List<byte> s = new List<byte>(Header(1, 0));
            Put(s, Wave.Length, 4, false);
            s.AddRange(Wave);
            return Segment(0xE5, s.ToArray());
        }

        private static byte[] Header(int segmentNumber, int nextSegmentNumber)
        {
            List<byte> h = new List<byte>(Encoding.ASCII.GetBytes("RMETA\0MM"));
            foreach (long v in new long[] { 1, segmentNumber, nextSegmentNumber, 0x0A })
            {
                Put(h, v, 2, false);
            }
            return h.ToArray();
        }

        private static byte[] MakeWave()
        {
            List<byte> w = new List<byte>(Encoding.ASCII.GetBytes("RIFF"));
            Put(w, 36 + 64, 4, true);
            w.AddRange(Encoding.ASCII.GetBytes("WAVEfmt "));
            foreach (long v in new long[] { 16, 0x00010001, 8000, 8000, 0x00080001 })
            {
                Put(w, v, 4, true);
            }
            w.AddRange(Encoding.ASCII.GetBytes("data"));
            Put(w, 64, 4, true);
            for (int i = 0; i < 64; i++)
            {
                w.Add((byte)(0x80 + (i % 8) * 8));
            }
            return w.ToArray();
        }

        /// <summary>Marker FF xx, big-endian length (counting itself), body.</summary>
        private static byte[] Segment(int marker, byte[] body)
        {
            List<byte> s = new List<byte> { 0xFF, (byte)marker };
            Put(s, body.Length + 2, 2, false);
            s.AddRange(body);
            return s.ToArray();
        }

        private static byte[] Atom(string type, byte[] body)
        {
            List<byte> a = new List<byte>();
            Put(a, body.Length + 8, 4, false);
            a.AddRange(Encoding.ASCII.GetBytes(type));
            a.AddRange(body);
            return a.ToArray();
        }

        /// <summary>Appends the low n bytes of v, least significant first when little.</summary>
        private static void Put(List<byte> list, long v, int n, bool little)
        {
            for (int i = 0; i < n; i++)
            {
                list.Add((byte)(v >> (8 * (little ? i : n - 1 - i))));
            }
        }

        private static byte[] Fill(int n, byte b)
        {
            byte[] data = new byte[n];
            for (int i = 0; i < n; i++)
            {
                data[i] = b;
            }
            return data;
        }

        /// <summary>Replaces the first run of bytes equal to from in the file with to, of the same length.</summary>
        internal static void Patch(string path, byte[] from, byte[] to)
        {
            byte[] data = File.ReadAllBytes(path);
            Array.Copy(to, 0, data, IndexOf(data, from), to.Length);
            File.WriteAllBytes(path, data);
        }

        /// <summary>Where the first run of bytes equal to run starts in data (it must be there).</summary>
        internal static int IndexOf(byte[] data, byte[] run)
        {
            int i = 0;
            while (!System.Linq.Enumerable.SequenceEqual(Sub(data, i, run.Length), run))
            {
                i++;
            }
            return i;
        }

        internal static byte[] Sub(byte[] data, int start, int length = -1)
        {
            byte[] result = new byte[length < 0 ? data.Length - start : length];
            Array.Copy(data, start, result, 0, result.Length);
            return result;
        }

        internal static byte[] Concat(params byte[][] parts)
        {
            List<byte> result = new List<byte>();
            foreach (byte[] part in parts)
            {
                result.AddRange(part);
            }
            return result.ToArray();
        }
    }
}
