/*
 * Reads and rewrites the JPEG segments of a file to handle an RMETA memo carried in APP5 segments,
 * the sound data that memo points to, and a clip image whose location is held in the APP1 Exif
 * maker note. SplitJpegFile turns the file bytes into a list of Segment objects, and each method
 * here that parses a file starts from that list. The first APP5 segment with Identifier RMETA\0
 * holds the entry count, memo text, character code and a table of (page number, seconds) pairs,
 * while the remaining APP5 segments form the pages those 1-based numbers index. SetSoundInfoList
 * zeroes pairs whose page holds no RIFF data, CreateWaveFile follows page chains into temporary
 * .wav files that PlaySound hands to MCI, and SaveMemo edits the APP5 segments, swaps in an APP1
 * rebuilt from a temporary copy, shifts the clip offset by the size change and writes every
 * segment back in order. Segment byte order comes from a ByteOrder field or the TIFF header,
 * except the maker note, which is read big-endian.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using RALVIRIX.ME2.src;

namespace RALVIRIX.ME2.exif
{
    /// <summary>JPEGプライベートタグ情報管理</summary>
    internal static class JpegMng
    {
        #region function
        private const int ENTRY_SIZE = 2;
        private const int VALUE_SIZE = 4;
        /// <summary>
        /// Offset of the 4-byte value field inside a 12-byte IFD entry, after the 2-byte tag,
        /// 2-byte type and 4-byte count; in an IFD that starts with a 2-byte count, entry i has its
        /// value at 2 + i*12 + 8, so entry 2 has it at 34.
        /// </summary>
        private const int VALUE_POS = 8;
        /// <summary>
        /// Number of leading bytes cut from the APP1 data returned by GetAllData so that the
        /// remainder starts where Exif IFD offsets are counted from; an offset of 8 then indexes
        /// app1Data[8], which is app1All[18].
        /// </summary>
        private const int APP1_HEADER = 10;

        /// <summary>
        /// Marker codes the splitter recognises: start of image, APP0 to APP15, 0xfff0 to 0xffff,
        /// quantisation table, baseline frame, Huffman table, start of scan and end of image. A
        /// position that does not begin with one of these ends the scan in SplitJpegFile, so the
        /// list decides how far a file is parsed.
        /// </summary>
        static readonly int[] _markers = new int[] {
            0xffd8,0xffe0,0xffe1,0xffe2,0xffe3,0xffe4,0xffe5,0xffe6,
            0xffe7,0xffe8,0xffe9,0xffea,0xffeb,0xffec,0xffed,0xffee,0xffef,0xfff0,0xfff1,0xfff2,0xfff3,0xfff4,
            0xfff5,0xfff6,0xfff7,0xfff8,0xfff9,0xfffa,0xfffb,0xfffc,
            0xfffd,0xfffe,0xffff,0xffdb,0xffc0,0xffc4,0xffda,0xffd9
        };

        /// <summary>
        /// Windows MCI string interface used by PlaySound and StopSound; a return of 0 means the
        /// command succeeded, and the window handle passed with a NOTIFY command receives the
        /// completion message.
        /// </summary>
        [DllImport("winmm.dll")]
        static extern Int32 mciSendString(String cmd, StringBuilder buff, Int32 buffSize, IntPtr ptr);

        /// <summary> メモのわたしの情報取得</summary>
        /// <param name="fileName">読み込みファイル名</param>
        public static MemoData GetMemoData(String fileName)
        {
            // Starts as little-endian and flips to big-endian once any APP5 segment reports
            // 0x4d4d; it never flips back, so one big-endian segment makes every later read, and
            // the final page check, use big-endian order.
            bool isLittleEndian = true;
            // Only APP5 segments are kept, because the memo table and its pages all live in them.
            List<Segment> segments = GetSegments(0xffe5, SplitJpegFile(fileName));
            //・1行目を除くすべてのRMETAセグメント
            List<Segment> orgSegments = new List<Segment>();

            // Pairs of (1-based page number, seconds) read from the memo segment; it stays empty
            // when no RMETA segment has an EntryNum.
            List<int[]> soundInfoList = new List<int[]>();
            //送信用情報
            MemoData memoData = new MemoData();

            // Becomes 1 after the first RMETA segment is read, so only that segment supplies the
            // entry count, memo and sound table, and any later RMETA segment is treated as a page.
            int count = 0;
            byte[] data = { };
            foreach (Segment segment in segments)
            {
                byte[] bo = { };
                // 0x4d4d reads the same in either byte order, so the platform order BitConverter
                // uses does not matter for this test.
                segment.GetData("ByteOrder", ref bo);
                if (BitConverter.ToUInt16(bo, 0) == 0x4d4d)
                {
                    isLittleEndian = false;
                }
                // A segment without an Identifier is neither header nor page and is left out of
                // the page list.
                if (segment.GetData("Identifier", ref data))
                {
                    //識別コードが「RMETA\0」以外は個辺のセグメントへ
                    if (Encoding.ASCII.GetString(data) != "RMETA\0")
                    {
                        //復元時元のセグメント情報が必要
                        orgSegments.Add(segment);
                        // Skipping here still keeps this segment in page order: pages are counted
                        // over every APP5 segment after the header, RMETA or not, so page number n
                        // means orgSegments[n - 1].
                        continue;
                    }
                    //1行目であるならEntryNum Memo Encodeを取得
                    if (count == 0)
                    {
                        // The memo, sound table and entry count are read only when EntryNum
                        // exists; CharCode below is read either way.
                        if (segment.GetData("EntryNum", ref data))//エントリ数
                        {
                            memoData.EntryNum = BitConverterEx.ToUInt16(data, 0, isLittleEndian);
                            memoData.Memo = segment.GetMemoData();//メモ本体
                            soundInfoList = GetSoundInfoList(segment, isLittleEndian);//音声情報
                        }
                        if (segment.GetData("CharCode", ref data))
                        {
                            memoData.Encode = Encode.GetEncode(data);
                        }
                        count = 1;
                    }
                    else
                    {
                        orgSegments.Add(segment);
                    }
                }
            }
            // Runs after all pages are collected because each sound pair is checked against
            // orgSegments by its page number; a pair whose page is missing or holds no RIFF data
            // becomes {0, 0}.
            SetSoundInfoList(ref soundInfoList, orgSegments, isLittleEndian);

            memoData.FullPath = fileName;//画像ファイルフルパス（変更の可能性があるのでファイル名ではない）
            memoData.HasGpsInfo = (ExifMng.GetGPSMessureMode(fileName) != String.Empty); //表示メモにGPS情報が付いていることにするにはexif情報見る
            // One flag per sound pair, true where the page number survived SetSoundInfoList, that
            // is, stayed above zero.
            memoData.SoundInfo = GetSoundInfoList(soundInfoList);
            // Parses the file again to look for a clip in the APP1 maker note.
            memoData.HasClipInfo = GetClipInfo(fileName);
            return memoData;
        }

        /// <summary> WAVEファイルの作成</summary>
        /// <param name="fileName">読み込みファイル名</param>
        public static void CreateWaveFile(String fileName)
        {
            bool isLittleEndian = true;
            // Unlike GetMemoData this walks the full segment list and picks APP5 segments by
            // marker itself; the byte-order and page rules are the same.
            List<Segment> segments = SplitJpegFile(fileName);
            List<Segment> orgSegments = new List<Segment>();
            List<int[]> soundInfoList = new List<int[]>();
            //・1行目を除くすべてのRMETAセグメント
            int count = 0;
            foreach (Segment segment in segments)
            {
                if (segment.Marker == 0xffe5)
                {
                    byte[] bo = { };
                    segment.GetData("ByteOrder", ref bo);
                    if (BitConverter.ToUInt16(bo, 0) == 0x4d4d)
                    {
                        isLittleEndian = false;
                    }

                    byte[] data = { };
                    if (segment.GetData("Identifier", ref data))
                    {
                        //識別コードが「RMETA\0」以外は個辺のセグメントへ
                        if (Encoding.ASCII.GetString(data) != "RMETA\0")
                        {
                            //復元時元のセグメント情報が必要
                            orgSegments.Add(segment);
                            continue;
                        }
                        //1行目であるならEntryNum Memo Encodeを取得
                        if (count == 0)
                        {
                            // Only the sound table is needed here; the memo text and character
                            // code are not read.
                            soundInfoList = GetSoundInfoList(segment, isLittleEndian);//音声情報
                            count = 1;
                        }
                        else
                        {
                            //2行目以外は
                            orgSegments.Add(segment);
                        }
                    }
                }
            }
            // Pairs with no RIFF page are zeroed first, so the chain walk below starts from page 0
            // for them and writes nothing.
            SetSoundInfoList(ref soundInfoList, orgSegments, isLittleEndian);
            // Writes one .wav per pair that yields data, numbered from 0 in pair order.
            CreateWaveFile(orgSegments.ToArray(), soundInfoList, isLittleEndian);
        }

        /// <summary>メモ情報取得</summary>
        /// <param name="fileName">読み込みファイル名</param>
        public static List<string[]> GetMemo(String fileName)
        {
            // Stays empty when no APP5 segment carries the RMETA\0 identifier.
            List<string[]> memoList = new List<string[]>();
            List<Segment> segments = SplitJpegFile(fileName);

            foreach (Segment segment in segments)
            {
                if (segment.Marker == 0xffe5)
                {
                    byte[] data = { };
                    segment.GetData("ByteOrder", ref data);
                    BitConverterEx.ToUInt16(data, 0, BitConverter.IsLittleEndian); //バイトオーダーを取得する
                    if (segment.GetData("Identifier", ref data))
                    {
                        if (Encoding.ASCII.GetString(data) == "RMETA\0")
                        {
                            memoList = segment.GetMemoData();
                            // Only the first RMETA segment holds the memo, so the search stops
                            // there.
                            break;
                        }
                    }
                }
            }
            return memoList;
        }

        /// <summary>メモ情報保存</summary>
        /// <param name="data">送信パラメータ</param>
        /// <param name="memoList">保存メモデータ</param>
        public static bool SaveMemo(MemoData data, List<string[]> memoList)
        {
            //EXIF書き換え量
            int differenceExif = 0;
            int totalSizeExif = 0;
            int totalSize = 0;
            //読み込み時
            List<Segment> segments = SplitJpegFile(data.FullPath, true);
            // With isSave the splitter returns null unless it consumed the whole file, so nothing
            // is written when parsing stopped short or failed.
            if (segments == null)
            {
                return false;
            }
            // These are the same Segment objects held in segments, so the edits below appear when
            // segments is written.
            List<Segment> rmetaSegments =
                segments.FindAll(v => (v.Marker == 0xffe5));

            // Built from a temporary copy passed through ExifMng.SetModifyDateAndSoftware; null
            // when copying failed, which leaves the original APP1 in place below.
            Segment app1segment = GetApp1Segment(data.FullPath);

            // Searches for the first RMETA segment by index; segNum counts down the segments left,
            // so the loop ends after the last APP5 segment when none matches.
            int segNum = rmetaSegments.Count;
            int segIterator = 0;

            byte[] readData = { };
            while (0 < segNum)
            {
                rmetaSegments[segIterator].GetData("Identifier", ref readData);
                if (Encoding.ASCII.GetString(readData) == "RMETA\0")
                {
                    // Stores the code of the chosen encoding in the header segment through
                    // SetData(9, ...) before the memo text is written.
                    rmetaSegments[segIterator].SetData(9, Encode.GetCharCode(data.Encode));
                    break;
                }
                --segNum;
                ++segIterator;
            }

            //変更前のRMETAセグメントの合計
            for (int i = 0; i < rmetaSegments.Count; i++)
            {
                // Each segment's Size field is read in that segment's own byte order, which is
                // reset to little-endian on each pass; the sum is the APP5 size before the memo is
                // written.
                bool isLittleEndian = true;
                byte[] bo = { };
                rmetaSegments[i].GetData("ByteOrder", ref bo);
                if (BitConverterEx.ToUInt16(bo, 0, BitConverter.IsLittleEndian) == 0x4d4d)
                {
                    isLittleEndian = false;
                }

                byte[] size = new byte[2];
                rmetaSegments[i].GetData("Size", ref size);
                totalSizeExif += BitConverterEx.ToUInt16(size, 0, isLittleEndian);
            }
            // Passed by reference through every SetData call in list order, so each segment sees
            // the value left by the ones before it.
            int firstRmeta = 0;
            rmetaSegments.ForEach(v => v.SetData(memoList, ref firstRmeta));
            // Same sum after the write; the two sums differ when the new memo changed the APP5
            // sizes.
            for (int i = 0; i < rmetaSegments.Count; i++)
            {
                bool isLittleEndian = true;
                byte[] bo = { };
                rmetaSegments[i].GetData("ByteOrder", ref bo);
                if (BitConverterEx.ToUInt16(bo, 0, BitConverter.IsLittleEndian) == 0x4d4d)
                {
                    isLittleEndian = false;
                }

                byte[] size = new byte[2];
                rmetaSegments[i].GetData("Size", ref size);
                totalSize += BitConverterEx.ToUInt16(size, 0, isLittleEndian);
            }

            //変更前後のセグメント差分を求める
            if (app1segment != null)
            {
                // The APP1 as read from the file; its length is the before value for the Exif
                // part.
                Segment orgApp1Segment = segments.Find(v => (v.Marker == 0xffe1));
                //読み込み時のapp1のセグメントバイト数
                totalSizeExif += orgApp1Segment.GetAllData().Length;
                totalSize += app1segment.GetAllData().Length;
                // Before size minus after size, so it is negative when the file grows. Example:
                // old APP5 200 + old APP1 3000 = 3200, new APP5 260 + new APP1 3010 = 3270,
                // difference -70, and setClipOffset then moves a clip offset of 3000 to 3070.
                differenceExif = totalSizeExif - totalSize;

                //読み込んだApp1とイメージクリップがあるならクリップの差分を書き換え
                if (differenceExif != 0)
                {
                    //App1内のClip情報を書き換える
                    setClipOffset(ref app1segment, differenceExif);
                }

                // The rebuilt APP1 takes the old one's index so the order of segments, and with it
                // the file layout, stays the same.
                int i = segments.IndexOf(orgApp1Segment);
                segments.RemoveAt(i);
                segments.Insert(i, app1segment);
            }

            // Writes every segment of the list, edited APP5 and replaced APP1 included, over the
            // original file.
            return WriteFile(data.FullPath, segments);
        }

        /// <summary> メモ情報とWAVE情報取得</summary>
        /// <param name="fileName">jpegファイル名</param>
        public static void GetMemoInfo(String fileName,
            ref Int32 entryNum, ref List<String[]> textMemo, ref List<int[]> soundMemoInfo)
        {
            // Only APP5 segments; once the memo segment is removed, the remaining list is what the
            // page numbers index.
            List<Segment> segments = GetSegments(0xffe5, SplitJpegFile(fileName));
            bool isLittleEndian = true;
            foreach (Segment segment in segments)
            {
                if (segment.Marker == 0xffe5)
                {
                    byte[] data = { };
                    // Byte order is taken from each segment in turn and stays big-endian once set,
                    // as in GetMemoData.
                    if (segment.GetData("ByteOrder", ref data))
                    {
                        if (BitConverter.ToUInt16(data, 0) == 0x4d4d)
                        {
                            isLittleEndian = false;
                        }
                    }
                    if (segment.GetData("Identifier", ref data))
                    {
                        if (Encoding.ASCII.GetString(data) == "RMETA\0")
                        {
                            // Without an EntryNum the search stops, and entryNum, textMemo and
                            // soundMemoInfo keep the caller's values.
                            if (!segment.GetData("EntryNum", ref data)) { break; }
                            entryNum = BitConverterEx.ToUInt16(data, 0, isLittleEndian);
                            textMemo = segment.GetMemoData();
                            soundMemoInfo = GetSoundInfoList(segment, isLittleEndian);
                            // Page numbers count the segments after this one, as in GetMemoData.
                            segments.Remove(segment);
                            break;
                        }
                    }
                }
            }
            // When no memo segment was read, the caller's own list is checked against all APP5
            // segments and zeroed in place the same way.
            SetSoundInfoList(ref soundMemoInfo, segments, isLittleEndian);

        }

        /// <summary> イメージクリップ埋設確認情報取得</summary>
        /// <param name="fileName">jpegファイル名</param>
        public static bool GetClipInfo(String fileName)
        {
            // True only when the Exif IFD leads to a maker note whose clip offset and size are
            // both non-zero.
            Boolean hasClipInfo = false;
            List<Segment> segments = SplitJpegFile(fileName);
            // Only the first APP1 segment is searched.
            Segment segment = segments.Find(v => (v.Marker == 0xffe1));
            if (segment != null)
            {
                byte[] ZeroIfd = { };
                Int32 ZeroIfdNumber = 0;
                Int32 clipIfdEntryNumber = 0;
                Int32 clipIfdOffset = 0;
                Boolean isLittleEndian = true;
                byte[] tiffHeader = { };
                byte[] byteOrder = new byte[2];
                segment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrder, 0, 2);
                // 0x4d4d marks big-endian TIFF data and is symmetric, so reading it in platform
                // order gives the same test.
                if (BitConverterEx.ToUInt16(byteOrder, 0, BitConverter.IsLittleEndian) == 0x4d4d)
                {
                    isLittleEndian = false;
                }
                segment.GetData("ZeroIfd", ref ZeroIfd);

                byte[] wkZeroIfdNumber = new byte[2];
                Array.Copy(ZeroIfd, 0, wkZeroIfdNumber, 0, 2);

                // The first two bytes of the 0th IFD are its entry count; the 12-byte entries
                // follow.
                ZeroIfdNumber = BitConverterEx.ToUInt16(wkZeroIfdNumber, 0, isLittleEndian);//Ifd全数
                byte[] app1All = segment.GetAllData();
                byte[] app1Data = new byte[app1All.Length - APP1_HEADER];//Exifの全データ
                //app1のデータから前10バイトを削る(app1 segment作成時に前10バイトを足しているので。
                Array.Copy(app1All, APP1_HEADER, app1Data, 0, app1All.Length - APP1_HEADER);

                // Walks the 0th IFD for the Exif IFD pointer tag 0x8769; for entry i the tag sits
                // at 2 + i*12 and the pointer at 2 + i*12 + 8, so entry 3 gives 38 and 46. The
                // first match wins.
                for (int i = 0; i < ZeroIfdNumber; i++)
                {
                    byte[] tag = new byte[2];//ZeroIfdのうち、すべてを操作
                    byte[] val = new byte[4];
                    Array.Copy(ZeroIfd, 2 + (i * 12), tag, 0, 2);
                    int offset = 2 + (i * 12) + VALUE_POS;
                    if (BitConverterEx.ToUInt16(tag, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(ZeroIfd, offset, val, 0, 4);
                        clipIfdOffset = BitConverterEx.ToInt32(val, 0, isLittleEndian);//ClipIFDのoffset
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }
                //app1から、ClipIFDまでのオフセットが含まれているので、取得する。
                if (clipIfdOffset != 0)
                {
                    // The pointer is an offset into app1Data, where the first two bytes are the
                    // Exif IFD entry count; an offset of 0 means no pointer was found, and the
                    // clip search is skipped.
                    byte[] entryAddress = new byte[2];
                    Array.Copy(app1Data, clipIfdOffset, entryAddress, 0, 2);
                    clipIfdEntryNumber = BitConverterEx.ToUInt16(entryAddress, 0, isLittleEndian);

                    if (clipIfdEntryNumber != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        // clipInfo only decides the result here; its offset and size are not
                        // returned.
                        hasClipInfo = getExifClipInfo(app1Data, clipIfdEntryNumber, clipIfdOffset, ref clipInfo, isLittleEndian);
                    }
                }


            }
            return hasClipInfo;
        }

        /// <summary> クリップ画像取得</summary>
        /// <param name="fileName">jpegファイル名</param>
        public static Bitmap GetClipImageInfo(String fileName)
        {
            // Repeats the IFD walk of GetClipInfo and decodes the clip from the file when the
            // maker note gives a non-zero clip offset and size; otherwise it returns null.
            Bitmap clipImage = null;
            List<Segment> segments = SplitJpegFile(fileName);
            Segment segment = segments.Find(v => (v.Marker == 0xffe1));
            if (segment != null)
            {
                byte[] ZeroIfd = {};
                Int32 ZeroIfdNumber = 0;
                Int32 clipIfdEntryNumber = 0;
                Int32 clipIfdOffset = 0;
                Boolean isLittleEndian = true;
                byte[] tiffHeader = {};
                byte[] byteOrder = new byte[2];
                segment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrder, 0, 2);
                if (BitConverterEx.ToUInt16(byteOrder, 0, BitConverter.IsLittleEndian) == 0x4d4d)
                {
                    isLittleEndian = false;
                }
                segment.GetData("ZeroIfd", ref ZeroIfd);

                byte[] wkZeroIfdNumber = new byte[2];
                Array.Copy(ZeroIfd, 0, wkZeroIfdNumber, 0, 2);

                ZeroIfdNumber = BitConverterEx.ToUInt16(wkZeroIfdNumber, 0, isLittleEndian);//Ifd全数
                byte[] app1All = segment.GetAllData();
                byte[] app1Data = new byte[app1All.Length - APP1_HEADER];//Exifの全データ
                //app1のデータから前10バイトを削る(app1 segment作成時に前10バイトを足しているので。
                Array.Copy(app1All, APP1_HEADER, app1Data, 0, app1All.Length - APP1_HEADER);

                for (int i = 0; i < ZeroIfdNumber; i++)
                {
                    byte[] tag = new byte[2];//ZeroIfdのうち、すべてを操作
                    byte[] val = new byte[4];
                    Array.Copy(ZeroIfd, 2 + (i * 12), tag, 0, 2);
                    int offset = 2 + (i * 12) + VALUE_POS;
                    if (BitConverterEx.ToUInt16(tag, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(ZeroIfd, offset, val, 0, 4);
                        clipIfdOffset = BitConverterEx.ToInt32(val, 0, isLittleEndian);//ClipIFDのoffset
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                if (clipIfdOffset != 0)
                {
                    byte[] entryAddress = new byte[2];
                    Array.Copy(app1Data, clipIfdOffset, entryAddress, 0, 2);
                    clipIfdEntryNumber = BitConverterEx.ToUInt16(entryAddress, 0, isLittleEndian);

                    if (clipIfdEntryNumber != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        bool hasClipInfo = getExifClipInfo(app1Data, clipIfdEntryNumber, clipIfdOffset, ref clipInfo, isLittleEndian);
                        if (hasClipInfo && clipInfo.clipOffset != 0 && clipInfo.clipSize != 0)
                        {
                            // The file is read again as raw bytes because the clip offset points
                            // into the file, not into a segment.
                            clipImage = getClipImage(fileName, clipInfo.clipOffset, clipInfo.clipSize);
                        }
                    }
                }


            }
            return clipImage;
        }

        /// <summary> 音声再生</summary>
        /// <param name="fileName">読み込みファイル</param>
        public static Boolean PlaySound(String fileName, IntPtr handle)
        {
            Boolean result = false;
            // Closes any sound still open under the alias wav, because MCI will not open a second
            // device under an alias already in use.
            StopSound();
            Marshal.GetHINSTANCE(Assembly.GetEntryAssembly().GetModules()[0]);
            // The path is quoted so that spaces in it stay part of one argument.
            mciSendString("open \"" + fileName + "\" alias wav", null, 0, IntPtr.Zero);
            // NOTIFY makes MCI post a completion message to handle when playback ends; only this
            // play call decides the result.
            if (mciSendString("play wav NOTIFY", null, 0, handle) == 0)
            {
                result = true;
            }
            return result;
        }

        /// <summary> 音声停止</summary>
        public static void StopSound()
        {
            // Closing an alias that is not open just returns an MCI error code, which is ignored,
            // so this can be called at any time.
            mciSendString("close wav", null, 0, IntPtr.Zero);
        }

        #endregion
        #region private method
        /// <summary>指定したマーカのセグメントリスト</summary>
        /// <param name="marker">マーカ</param>
        /// <param name="segments">セグメントリスト</param>
        private static List<Segment> GetSegments(Int32 marker, List<Segment> segments)
        {
            // Keeps the input order, which the page numbers depend on.
            List<Segment> resSegments = new List<Segment>();
            foreach (Segment segment in segments)
            {
                if (segment.Marker == marker)
                {
                    resSegments.Add(segment);
                }
            }
            return resSegments;
        }
        /// <summary>音声情報取得　番号と秒数</summary>
        /// <param name="segment">音声情報の乗っているセグメント</param>
        private static List<int[]> GetSoundInfoList(Segment segment,bool isLittleEndian)
        {
            // RDataText is read as back-to-back pairs of 2-byte values, page number then seconds,
            // in the given byte order. Example: little-endian bytes 02 00 1E 00 give the pair {2,
            // 30}. No pairs come back when the field is missing.
            byte[] array = { };
            byte[] wkArray = { };
            int offset = 0;
            List<Int32[]> res = new List<Int32[]>();
            if (segment.GetData("RDataText", ref array))
            {
                while (offset + 1 < array.Length)
                {
                    wkArray = new byte[2];
                    Array.Copy(array, offset, wkArray, 0, 2);
                    int pageNumber = BitConverterEx.ToUInt16(wkArray, 0, isLittleEndian);
                    offset += 2;
                    Array.Copy(array, offset, wkArray, 0, 2);
                    int seconds = BitConverterEx.ToUInt16(wkArray, 0, isLittleEndian);
                    offset += 2;
                    res.Add(new int[] { pageNumber, seconds });
                }
            }
            return res;
        }

        /// <summary> jpegヘッダーファイル取得</summary>
        /// <param name="fileName">読み込みファイル名</param>
        private static List<Segment> SplitJpegFile(String fileName, bool isSave = false)
        {
            // Stays true only while each position holds a known marker; the first position that
            // does not ends the scan.
            bool isLoop = true;
            List<Segment> segments = null;
            try
            {
                SegmentFactory factory = new SegmentFactory();
                segments = new List<Segment>();
                byte[] fileData = File.ReadAllBytes(fileName);

                int head = 0;
                // Shared by reference across all SetData calls in file order, so each segment sees
                // the state left by earlier ones.
                int firstRmeta = 0;

                for (; head < fileData.Length && isLoop; head++)
                {
                    isLoop = false;
                    foreach (int marker in _markers)
                    {
                        if (CompareMarkerCode(fileData, head, marker))
                        {
                            isLoop = true;

                            // The factory picks the Segment type for the marker; SetData reads
                            // from head and moves head past the bytes it consumed.
                            Segment segment = factory.Create(marker);
                            if (segment.SetData(fileData, ref head, ref firstRmeta))
                            {
                                //セグメントに値をセットできたセグメントのみ
                                //endiv用セグメントは値がないためセグメント自体を作らない
                                segments.Add(segment);
                            }
                            // Cancels the loop's head++ so the next pass starts exactly where
                            // SetData stopped. Example: if SetData leaves head at 120, the
                            // decrement to 119 and the increment bring it back to 120.
                            head--;
                            break;
                        }
                    }
                }
                // A segment cut short by the end of the file ends the scan past the end, and one
                // that is not a marker ends it early; neither list holds the whole file.
                if (isSave && head != fileData.Length)
                {
                    segments = null;
                }
            }
            catch (Exception)
            {
                // SaveMemo gets no list, so it never rewrites the file from the segments read so far.
                if (isSave)
                {
                    segments = null;
                }
            }
            // Callers that are not saving get whatever was parsed before the scan stopped or an
            // exception hit, which may be an empty list.
            return segments;
        }

        /// <summary> WAVEファイルの書き出し</summary>
        /// <param name="segments">セグメントリスト</param>
        private static void CreateWaveFile(Segment[] segments, List<int[]> soundInfoList, bool isLittleEndian)
        {
            // Number used in the .wav name; it advances only for pairs that produced data.
            // Example: pairs with pages 0, 2 and 4 give files 0 and 1, for pages 2 and 4.
            int count = 0;
            if (soundInfoList != null)
            {
                try
                {
                    // Any ArgumentException, from a bad length or a short array copy, leaves this
                    // loop through the catch below, so pairs after the failing one get no file.
                    foreach (int[] soundMemoInfo in soundInfoList)
                    {
                        List<Byte[]> waveDataList = new List<Byte[]>();
                        // Caps the walk at segments.Length steps, so a NextSegmentNumber chain
                        // that loops back on itself still ends.
                        int visited = 0;
                        // j is the 0-based index of a 1-based page number; page 0 gives -1 and
                        // ends the chain. Example with three pages: start 2, next 3, next 0 reads
                        // pages 2 and 3 and stops.
                        for (int j = soundMemoInfo[0] - 1; j > -1 && j < segments.Length && visited++ < segments.Length; )
                        {
                            int offset = 0;
                            byte[] temp = { };
                            segments[j].GetData("MultiMedia", ref temp);

                            //波形データのノード再生時間の16進数字列
                            byte[] wavetimesize = new byte[4];
                            // MultiMedia starts with a 4-byte length of the wave bytes that follow
                            // it.
                            Array.Copy(temp, offset, wavetimesize, 0, 4);
                            int waveLength = BitConverterEx.ToInt32(wavetimesize, 0, isLittleEndian); //波形データのノード再生時間の数値　バイト数
                            offset += 4;
                            // Rejects a length that is negative or runs past the field before
                            // allocating and copying.
                            if (waveLength < 0 || waveLength > temp.Length - offset)
                            {
                                throw new ArgumentOutOfRangeException("wavetimesize");
                            }
                            byte[] wavedata = new byte[waveLength];
                            Array.Copy(temp, offset, wavedata, 0, waveLength);
                            offset += waveLength;
                            
                            waveDataList.Add(wavedata);

                            //次ファイルの指定 現在
                            segments[j].GetData("NextSegmentNumber", ref wavetimesize);
                            // The next page number, 1-based like the table; 0 or a number past the
                            // list ends the chain.
                            j = BitConverterEx.ToUInt16(wavetimesize, 0, isLittleEndian) - 1;
                        }
                        if (waveDataList.Count > 0)
                        {
                            WriteFile(waveDataList, count++);
                        }
                        waveDataList.Clear();
                    }
                }
                catch (System.ArgumentException)
                {
                }
            }
        }

        /// <summary> Waveファイル書き出し</summary>
        /// <param name="soundDataList">音声データ</param>
        private static bool WriteFile(List<byte[]> soundDataList, int number)
        {
            bool result = false;
            // The chain pieces are joined in order; an empty result writes no file and returns
            // false.
            Byte[] data = CombineWaveData(soundDataList);
            if (data != null && data.Length != 0)
            {
                // Stores the temp directory in the settings each time before building the path
                // from it; File.Create replaces a file of the same name left by an earlier call.
                ME2.Properties.Settings.Default.TmpDirPath = Path.GetTempPath();
                using (BinaryWriter bw = new BinaryWriter(
                    File.Create(ME2.Properties.Settings.Default.TmpDirPath + "\\\\" +
                                    ME2.Properties.Settings.Default.WaveFileName + number + ".wav")))
                {
                    bw.Write(data);
                    result = true;
                }
            }
            return result;
        }

        /// <summary> jpegファイルとしての書き込み</summary>
        /// <param name="fileName">書き込みファイルパス</param>
        /// <param name="segments">書き込みデータ</param>
        private static bool WriteFile(String fileName, List<Segment> segments)
        {
            bool result = true;
            try
            {
                //上書き保存ならサイズ調整をうまく行いたいためFileStreamを使用
                using (FileStream fs = File.OpenWrite(fileName))
                {
                    // File.OpenWrite keeps the old contents, so truncating first stops a shorter
                    // new file from keeping the old file's tail.
                    fs.SetLength(0); //ストリームの長さ単位が未確定のためプロパティにセットする。
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        // Segments are written back in list order with their full bytes, so the
                        // file becomes exactly the concatenation of the list.
                        segments.ForEach(v => bw.Write(v.GetAllData()));
                        bw.Flush();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from opening or writing turns into false.
                result = false;
            }
            return result;
        }

        /// <summary> マーカと比較する</summary>
        /// <param name="fileData">読み込みデータ</param>
        /// <param name="head">開始位置</param>
        /// <param name="marker">マーカ</param>
        private static Boolean CompareMarkerCode(byte[] fileData, int head, int marker)
        {
            bool isMatch = false;
            int markerInJpg;
            byte[] data = new byte[2];
            // Returns false when fewer than three bytes remain from head, because the test
            // requires head + 2 to lie inside the array.
            if (head + 2 < fileData.Length)
            {
                Array.Copy(fileData, head, data, 0, 2);
                // Reversing the two bytes makes BitConverter on a little-endian machine read them
                // high byte first, so FF E5 becomes 0xffe5.
                Array.Reverse(data);//read時はエンディアンを考慮しない
                markerInJpg = BitConverter.ToUInt16(data, 0);
                isMatch = marker == markerInJpg;
            }
            return isMatch;
        }

        /// <summary> Waveデータ結合</summary>
        /// <param name="waveList">波形データリスト</param>
        private static Byte[] CombineWaveData(List<byte[]> waveList)
        {
            // Appends each piece to a growing array in list order; an empty list gives an empty
            // array, not null. Example: pieces of 3 and 5 bytes give 8 bytes, with the second
            // starting at index 3.
            byte[] soundData = new byte[]{};
            waveList.ForEach(v =>
               {
                   int length = soundData.Length;
                   Array.Resize(ref soundData, length + v.Length);
                   Array.Copy(v, 0, soundData, length, v.Length);
               });
            return soundData;
        }

        /// <summary> Waveデータ生成</summary>
        /// <param name="data">WAVEデータ</param>
        /// <param name="soundData">波形データ</param>
        private static byte[] CreateWaveData(byte[] data, byte[] soundData)
        {
            int offset = 0;
            int dataLength;
            byte[] ret = null;

            byte[] temp = new byte[4];
            Array.Copy(data, offset, temp, 0, 4);
            offset += 4;
            //RIFF
            if (Encoding.Default.GetString(temp) == "RIFF")
            {
                offset += 8;//ファイルサイズ、WAVN
                while (offset < data.Length)
                {
                    temp = new byte[4];
                    Array.Copy(data, offset, temp, 0, 4);
                    String dataName = Encoding.Default.GetString(temp);
                    offset += 4;
                    Array.Copy(data, offset, temp, 0, 4);
                    dataLength = BitConverter.ToInt32(temp, 0);
                    offset += 4;
                    //dataの場合の後半にsoundDataMarkを結合
                    if (dataName == "data")
                    {
                        ret = new byte[0]; temp = new byte[(offset - 4)];
                        int retLength = ret.Length;
                        Array.Copy(data, temp, (offset - 4));
                        Array.Resize(ref ret, (retLength + temp.Length));
                        Array.Copy(temp, 0, ret, retLength, temp.Length);
                        //data
                        temp = BitConverter.GetBytes(soundData.Length);
                        retLength = ret.Length;
                        Array.Resize(ref ret, (retLength + temp.Length));
                        Array.Copy(temp, 0, ret, retLength, temp.Length);
                        //波形データ
                        retLength = ret.Length;
                        Array.Resize(ref ret, (retLength + soundData.Length));
                        Array.Copy(soundData, 0, ret, retLength, soundData.Length);
                        //残りを
                        offset += dataLength;
                        temp = new byte[(data.Length - offset)];
                        retLength = ret.Length;
                        Array.Copy(data, offset, temp, 0, (data.Length - offset));
                        Array.Resize(ref ret, (retLength + temp.Length));
                        Array.Copy(temp, 0, ret, retLength, temp.Length);
                        //終了位置登録
                        temp = BitConverter.GetBytes(ret.Length);
                        Array.Copy(temp, 0, ret, 4, 4);
                        break;
                    }
                    offset += dataLength;
                }
            }
            return ret;
        }

        /// <summary> 波形データ取得</summary>
        /// <param name="data">波形データ</param>
        private static byte[] GetSoundData(byte[] data)
        {
            int offset = 0;
            int dataLength;
            byte[] ret = { };

            byte[] temp;
            byte[] length = new byte[4];
            while (offset < data.Length)
            {
                temp = new byte[4];
                Array.Copy(data, offset, temp, 0, 4);
                offset += 4;
                Array.Copy(data, offset, length, 0, 4);
                dataLength = BitConverter.ToInt32(length, 0);
                offset += 4;
                if (Encoding.Default.GetString(temp) == "RIFF")
                {
                    dataLength = 4;
                }
                else if (Encoding.Default.GetString(temp) == "data")
                {
                    if (dataLength < 0 || dataLength > data.Length - offset)
                    {
                        throw new ArgumentOutOfRangeException("data");
                    }
                    temp = new byte[dataLength];
                    int retLength = ret.Length;
                    Array.Resize(ref ret, (retLength + dataLength));
                    Array.Copy(data, offset, temp, 0, dataLength);
                    Array.Copy(temp, 0, ret, retLength, temp.Length);
                    break;
                }
                offset += dataLength;
            }
            return ret;
        }

        /// <summary>プレイ可能か</summary>
        /// <param name="infoList">ノード番号と時間グループリスト</param>
        private static List<Boolean> GetSoundInfoList(List<Int32[]> infoList)
        {
            // One flag per pair in the same order; after SetSoundInfoList has run, as in
            // GetMemoData, a page number above 0 means RIFF data was found for it.
            List<Boolean> res = new List<bool>();
            foreach (Int32[] array in infoList)
            {
                Boolean b = false;
                if (0 < array[0])
                {
                    b = true;
                }
                res.Add(b);
            }
            return res;
        }

        /// <summary> Waveデータ取得  jpegから</summary>
        /// <param name="segment">読み込みセグメント</param>
        private static bool IsWaveData(Segment segment,bool isLittleEndian)
        {
            bool result = false;
            if (segment != null)
            {
                /*波形デジタル情報が記録されているマルチメディア番目 1*/
                int offset = 0;
                byte[] temp = new byte[] { };
                segment.GetData("MultiMedia", ref temp);
                /*波形データのノード再生時間の16進数字列4*/
                byte[] wavetimesize = new byte[4];
                Array.Copy(temp, offset, wavetimesize, 0, 4);
                Int32 waveLength = BitConverterEx.ToInt32(wavetimesize, 0, isLittleEndian); //波形データのノード再生時間の数値　バイト数
                offset += 4;
                if (waveLength < 0 || waveLength > temp.Length - offset)
                {
                    throw new ArgumentOutOfRangeException("wavetimesize");
                }
                /*波形データのサウンドメモの値　一行目の10または2行目のバイナリデータ*/
                byte[] wavedata = new byte[waveLength];
                Array.Copy(temp, offset, wavedata, 0, waveLength);
                offset += waveLength;

                result = HasRiffHeader(temp);
            }
            return result;
        }

        /// <summary>音声データの有無を音声情報に反映</summary>
        /// <param name="soundInfo">音声情報リスト</param>
        /// <param name="segments">チェック対象のセグメント</param>
        private static void SetSoundInfoList(ref List<Int32[]> soundInfo, List<Segment> segments, Boolean isLittleEndian)
        {
            // A null list leaves nothing to check.
            if (soundInfo != null)
            {
                foreach (Int32[] array in soundInfo)
                {
                    bool hasRiff = false;
                    try
                    {
                        // Page numbers are 1-based; page 0, or one past the list, fails the range
                        // test and the pair is zeroed. Example: with 4 pages, page 4 checks
                        // segments[3] and page 5 is zeroed.
                        int pageNoIndex = array[0] - 1;
                        if (-1 < pageNoIndex && pageNoIndex < segments.Count)
                        {
                            int offset = 0;
                            byte[] temp = new byte[] { };
                            // The field holds the 4-byte wave length followed by the wave bytes.
                            segments[pageNoIndex].GetData("MultiMedia", ref temp);
                            /*波形データのノード再生時間の16進数字列4*/
                            byte[] wavetimesize = new byte[4];
                            Array.Copy(temp, offset, wavetimesize, 0, 4);
                            Int32 waveLength = BitConverterEx.ToInt32(wavetimesize, 0, isLittleEndian); //波形データのノード再生時間の数値　バイト数
                            offset += 4;
                            // A bad length throws and is caught below, which zeroes the pair.
                            if (waveLength < 0 || waveLength > temp.Length - offset)
                            {
                                throw new ArgumentOutOfRangeException("wavetimesize");
                            }
                            /*波形データのサウンドメモの値　一行目の10または2行目のバイナリデータ*/
                            byte[] wavedata = new byte[waveLength];
                            Array.Copy(temp, offset, wavedata, 0, waveLength);
                            offset += waveLength;

                            // Checks the whole field, length prefix included, which is why
                            // HasRiffHeader looks at offset 4.
                            hasRiff = HasRiffHeader(temp);
                        }
                    }
                    catch (System.ArgumentException)
                    {
                    }
                    // Both values are cleared, so callers see page 0 and 0 seconds for a pair
                    // without RIFF data.
                    if (hasRiff == false)
                    {
                        array[0] = 0;
                        array[1] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// True when bytes 4 to 7 spell RIFF, the first four bytes after a 4-byte length prefix;
        /// data shorter than 8 bytes makes Array.Copy throw an ArgumentException, which
        /// SetSoundInfoList catches.
        /// </summary>
        private static Boolean HasRiffHeader(byte[] data)
        {
            bool result = false;
            int offset = 4;
            byte[] temp = new byte[4];
            
            Array.Copy(data, offset, temp, 0, 4);
            if (Encoding.Default.GetString(temp) == "RIFF")
            {
                result = true;
            }

            return result;
        }

        /// <summary> 更新情報を反映したapp1セグメント取得</summary>
        /// <param name="fileName">ファイル名</param>
        private static Segment GetApp1Segment(String fileName)
        {
            //app1の書き換え量を検知するため一時ファイルに複製する
            String path = Path.GetTempFileName();
            try
            {
                // Overwrite is needed because GetTempFileName has already created an empty file at
                // path.
                File.Copy(fileName, path, true);
                //タイムスタンプリセット
                ExifMng.SetModifyDateAndSoftware(path);
            }
            catch (IOException ex)
            {
                // Only IOException is handled here: it shows the message, removes the temp file
                // and returns null, which makes SaveMemo keep the original APP1.
                MessageBox.Show(ex.Message);
                File.Delete(path);
                return null;
            }

            // The APP1 parsed again from the modified copy; null if the copy has no APP1.
            Segment ret = SplitJpegFile(path).Find(v => (v.Marker == 0xffe1));
            //ファイルを消す
            File.Delete(path);
            return ret;
        }

        /// <summary>Exif IFDからクリップ情報取得</summary>
        /// <param name="data">Exifの全データ</param>
        /// <param name="entry">エントリ数</param>
        /// <param name="offset">IFDのオフセット</param>
        private static Boolean getExifClipInfo(byte[] data, Int32 entry, Int32 offset, ref ClipInfo clipInfo, Boolean isLittleEndian)
        {
            // Scans the Exif IFD at offset for the MakerNote tag 0x927c, taking its count from
            // bytes 4 to 7 of the entry and its data offset from bytes 8 to 11; the first match
            // wins.
            int i = 0;
            int makerNoteOffset = 0;
            int makerNoteLength = 0;
            Boolean result = false;
            for (; i < entry; i++)
            {
                byte[] tag = new byte[2];
                byte[] val = new byte[4];
                Array.Copy(data, (offset + 2 + (i * 12)), tag, 0, 2);
                if (BitConverterEx.ToUInt16(tag, 0, isLittleEndian) == 0x927c)
                {
                    byte[] length = new byte[4];
                    Array.Copy(data, (offset + 2 + (i * 12)) + 4, length, 0, 4);
                    makerNoteLength = BitConverterEx.ToInt32(length, 0, isLittleEndian);
                    Array.Copy(data, (offset + 2 + (i * 12)) + VALUE_POS, val, 0, 4);
                    makerNoteOffset = BitConverterEx.ToInt32(val, 0, isLittleEndian);
                    break;
                }
            }
            // The maker note is copied only when both values are positive and the note fits inside
            // data. Example: with 4000 bytes of data, offset 3000 and length 1200 fail because
            // 1200 > 1000.
            if (makerNoteOffset > 0 && makerNoteLength > 0 && makerNoteLength <= data.Length - makerNoteOffset)
            {
                byte[] makerNoteIfds = new byte[makerNoteLength];
                Array.Copy(data, makerNoteOffset, makerNoteIfds, 0, makerNoteLength);
                // makerNoteOffset is passed on so that positions found inside the copy can be
                // turned back into positions in data.
                result = getMakerNoteClipInfo(makerNoteIfds, ref clipInfo, makerNoteOffset);
            }
            return result;
        }

        /// <summary>
        /// Reads the maker note in big-endian order, whatever the file's byte order. It accepts
        /// only three header values in the first four bytes, reads an entry count at byte 8 and
        /// 12-byte entries from byte 10, and takes the clip offset and size from the entries whose
        /// tag bytes are 10 04 and 10 05.
        /// </summary>
        private static Boolean getMakerNoteClipInfo(byte[] data, ref ClipInfo clipInfo, int makerNoteOffset)
        {
            int i = 0;
            Boolean isLittleEndian = false;
            Boolean result = false;

            byte[] makerNoteHeader = new byte[4];
            byte[] temp2byte = new byte[2];

            Array.Copy(data, 0, makerNoteHeader, 0, 4);
            int makerNoteId = BitConverterEx.ToInt32(makerNoteHeader, 0, isLittleEndian);
            if (makerNoteId != 0x5249434f && makerNoteId != 0x5269636f && makerNoteId != 0x526e6f74)
            {
                return false;
            }

            Array.Copy(data, 8, temp2byte, 0, 2);
            int makerNoteEntryNumber = BitConverterEx.ToUInt16(temp2byte, 0, isLittleEndian);

            for (i = 0; i < makerNoteEntryNumber; i++)
            {
                //1ifdあたり12byte
                byte[] tag = new byte[2];
                byte[] val = new byte[4];
                Array.Copy(data, (8 + 2 + (i * 12)), tag, 0, 2);
                // Tags are compared as raw bytes, high byte first; a later entry with the same tag
                // overwrites an earlier one.
                if (tag[0] == 0x10 && tag[1] == 0x04)
                {
                    Array.Copy(data, (8 + 2 + (i * 12)) + VALUE_POS, val, 0, 4);
                    clipInfo.clipOffset = BitConverterEx.ToInt32(val, 0, isLittleEndian);
                    // Position of the offset value counted from the start of the data in
                    // getExifClipInfo, which setClipOffset uses to overwrite it. Example: a note
                    // at 500 and entry 3 give 500 + 8 + 2 + 36 + 8 = 554.
                    clipInfo.clipPosition = makerNoteOffset + 8 + 2 + (i * 12) + VALUE_POS;
                }
                else if (tag[0] == 0x10 && tag[1] == 0x05)
                {
                    Array.Copy(data, (8 + 2 + (i * 12)) + VALUE_POS, val, 0, 4);
                    clipInfo.clipSize = BitConverterEx.ToInt32(val, 0, isLittleEndian);
                }
            }
            // Both values must be non-zero; a clip with offset or size 0 counts as absent.
            if (clipInfo.clipOffset != 0 && clipInfo.clipSize != 0)
            {
                result = true;

            }
            return result;
        }

        /// <summary>クリップ画像取得</summary>
        /// <param name="fileName">Exifファイル名</param>
        /// <param name="clipOffset">クリップ画像のオフセット位置</param>
        /// <param name="clipSize">クリップ画像のサイズ</param>
        private static Bitmap getClipImage(string fileName, int clipOffset, int clipSize)
        {
            Bitmap ret = null;
            //クリップ画像が取れた場合はそこから使うため追加で12byteを加算
            int addLen = 12;
            // The clip starts at file position 12 + clipOffset; with clipOffset 1000 the copy
            // starts at byte 1012.
            byte[] allByte = File.ReadAllBytes(fileName);
            // Requires a non-negative start inside the file, at least the two marker bytes, and
            // room for all clipSize bytes after the start.
            if (allByte.Length > clipOffset && clipOffset >= 0 && clipSize >= 2
                && clipSize <= allByte.Length - addLen - clipOffset)
            {
                byte[] mkrCode = new byte[2];
                Array.Copy(allByte, addLen + clipOffset, mkrCode, 0, 2);
                // The clip must begin with the JPEG start-of-image marker FF D8, or null is
                // returned.
                if (mkrCode[0] == 0xff && mkrCode[1] == 0xd8)
                {
                    byte[] JpegData = new byte[clipSize];
                    Array.Copy(allByte, addLen + clipOffset, JpegData, 0, clipSize);
                    using (MemoryStream picStream = new MemoryStream(JpegData))
                    {
                        try
                        {
                            // The stream is closed here, so the clip is copied into a bitmap that
                            // does not read from it later.
                            using (Bitmap picture = new Bitmap(picStream))
                            {
                                ret = new Bitmap(picture);
                            }
                            picStream.Close();
                        }
                        catch (Exception ex)
                        {
                            // Decoding errors go to the console and the method returns null.
                            Console.Out.Write(ex.Message);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>app1内のクリップ画像オフセット書き換え</summary>
        /// <param name="app1Segment">app1セグメント</param>
        /// <param name="difference">書き換え量</param>
        private static void setClipOffset(ref Segment app1Segment, Int32 difference)
        {
            // Runs the same 0th IFD, Exif IFD and maker note walk as GetClipInfo on the rebuilt
            // APP1 to find where the clip offset is stored.
            if (app1Segment != null)
            {
                byte[] ZeroIfd = { };
                Int32 ZeroIfdNumber = 0;
                Int32 clipIfdEntryNumber = 0;
                Int32 clipIfdOffset = 0;
                Boolean isLittleEndian = true;
                byte[] tiffHeader = { };
                byte[] byteOrder = new byte[2];
                app1Segment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrder, 0, 2);
                if (BitConverterEx.ToUInt16(byteOrder, 0, BitConverter.IsLittleEndian) == 0x4d4d)
                {
                    isLittleEndian = false;
                }
                app1Segment.GetData("ZeroIfd", ref ZeroIfd);

                byte[] wkZeroIfdNumber = new byte[2];
                Array.Copy(ZeroIfd, 0, wkZeroIfdNumber, 0, 2);

                ZeroIfdNumber = BitConverterEx.ToUInt16(wkZeroIfdNumber, 0, isLittleEndian);//Ifd全数
                byte[] app1All = app1Segment.GetAllData();
                byte[] app1Data = new byte[app1All.Length - APP1_HEADER];//Exifの全データ
                //app1のデータから前10バイトを削る(app1 segment作成時に前10バイトを足しているので。
                Array.Copy(app1All, APP1_HEADER, app1Data, 0, app1All.Length - APP1_HEADER);

                for (int i = 0; i < ZeroIfdNumber; i++)
                {
                    byte[] tag = new byte[2];//ZeroIfdのうち、すべてを操作
                    byte[] val = new byte[4];
                    Array.Copy(ZeroIfd, 2 + (i * 12), tag, 0, 2);
                    int offset = 2 + (i * 12) + VALUE_POS;
                    if (BitConverterEx.ToUInt16(tag, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(ZeroIfd, offset, val, 0, 4);
                        clipIfdOffset = BitConverterEx.ToInt32(val, 0, isLittleEndian);//ClipIFDのoffset
                        break;
                    }
                    else
                    {
                        continue;
                    }
                }

                //app1から、ClipIFDまでのオフセットが含まれているので、取得する。
                if (clipIfdOffset != 0)
                {
                    byte[] entryAddress = new byte[2];
                    Array.Copy(app1Data, clipIfdOffset, entryAddress, 0, 2);
                    clipIfdEntryNumber = BitConverterEx.ToUInt16(entryAddress, 0, isLittleEndian);

                    if (clipIfdEntryNumber != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        bool hasClipInfo = getExifClipInfo(app1Data, clipIfdEntryNumber, clipIfdOffset, ref clipInfo, isLittleEndian);
                        if (hasClipInfo && clipInfo.clipOffset != 0 && clipInfo.clipSize != 0)
                        {
                            // Writes the offset, shifted by the APP5 and APP1 size change, in
                            // big-endian order to match how getMakerNoteClipInfo read it, at
                            // APP1_HEADER + clipPosition in the full APP1 bytes. Example: a
                            // difference of -70 turns offset 3000 into 3070.
                            Array.Copy(BitConverterEx.GetBytesInt32(clipInfo.clipOffset - difference, false), 0, app1All, APP1_HEADER + clipInfo.clipPosition, 4);
                            int seekHead = 0;//参照のみ
                            // Hands the patched bytes back to the segment, reading from position
                            // 0, so the APP1 written by SaveMemo carries the new offset.
                            app1Segment.SetData(app1All, ref seekHead);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
