using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;

namespace RALVIRIX.ME2.exif
{
    /// <summary>
    /// 機能　：MOVファイルを操作するクラス
    /// 構造　：MOVMngクラスを参照してください。
    /// 備考　：なし
    /// </summary>
    internal static class MovMng
    {
        //ディレクトリエントリのバイト数
        private const int ENTRY_SIZE = 2;
        //フィールドのバイト数
        private const int VALUE_SIZE = 4;
        //フィールドのアドレスまでの位置
        private const int VALUE_POS = 8;

        //TiffHeader、ZeroIfdエントリ指定までのバイト数
        private const int APP1_HEADER = 10;

        //ファイルを分割する場合の設定(READ_BYTEはバッファーレートで変更することを推奨)
        private const int DIV_BYTE = 1024 * 1024 * 1024;
        /// <summary>
        /// Chunk size for reading and copying large files: 1073741824 / 10 gives 107374182 bytes
        /// per Read, and a file or mdat is split into that many full chunks plus one remainder
        /// chunk.
        /// </summary>
        private const int READ_BYTE = DIV_BYTE / 10;

        /// <summary>
        /// Length of an atom header, a 4-byte big-endian size plus a 4-byte type; MDAT_SIZE / 2 is
        /// used elsewhere as the width of the size field alone.
        /// </summary>
        private const int MDAT_SIZE = 8;

        #region Dll

        //mciSendString関数宣言
        [DllImport("winmm.dll", EntryPoint = "mciSendString")]
        private static extern int mciSendString(string cmd, StringBuilder buff, int buffSize, IntPtr ptr);

        #endregion
        #region メモデータ情報
        /// <summary>
        /// メモデータを返します。
        /// </summary>
        /// <param name="fileName">ファイル名(フルパス)</param>
        public static RALVIRIX.ME2.src.MemoData GetMemoData(string fileName)
        {
            //ファイルからセグメントを取得
            List<Segment> segments = SplitMovFile(fileName);
            //RMETAセグメントリストを取得
            List<Segment> memoSegmentList = GetUdtaSegments(segments).FindAll(delegate(Segment v) { return v.Marker == APP5_MARKER; });
            // Collects the APP5 segments other than the first RMETA segment; the sound info
            // numbers index into this list 1-based, so its order must follow the order of the
            // segments in the udta atom.
            List<Segment> memoSegmentList2 = new List<Segment>();

            // Each entry is {first segment number, size} read from the RMETA segment's RDataText;
            // the list stays empty when no RMETA segment with EntryNum is found.
            List<Int32[]> soundInfo = new List<Int32[]>();
            RALVIRIX.ME2.src.MemoData memoData = new RALVIRIX.ME2.src.MemoData();
            // Starts little-endian and is only ever switched to big-endian, so once one segment
            // reports 0x4D4D every later segment is also read big-endian.
            bool isLittleEndian = true;
            int count = 0;

            foreach (Segment segment in memoSegmentList)
            {
                //バイトオーダーの取得
                byte[] bytedata = new byte[0];
                segment.GetData("ByteOrder", ref bytedata);

                // Both bytes of 0x4D4D are equal, so the host byte order used by BitConverter does
                // not affect this test.
                if (BitConverter.ToUInt16(bytedata, 0) == 0x4D4D)
                {
                    isLittleEndian = false;
                }
                //識別子格納
                if (segment.GetData("Identifier", ref bytedata))
                {
                    // The identifier is compared as six ASCII bytes including the trailing NUL, so
                    // an identifier of any other length never matches.
                    if (Encoding.ASCII.GetString(bytedata) != "RMETA\0")
                    {
                        //RMETA(mdd)以外はmemoSegmentList2に保持
                        memoSegmentList2.Add(segment);
                    }
                    else if (count == 0)
                    {
                        //エントリ数
                        if (segment.GetData("EntryNum", ref bytedata))
                        {
                            // Only the first RMETA segment fills EntryNum, the memo text and the
                            // sound info; if it has no EntryNum field, those stay at their
                            // defaults while the character code can still be read.
                            memoData.EntryNum = BitConverterEx.ToUInt16(bytedata, 0, isLittleEndian);
                            //テキストメモ
                            memoData.Memo = segment.GetMemoData();
                            //音声メモ情報
                            soundInfo = GetSoundInfoList(segment, isLittleEndian);
                        }
                        //文字コード
                        if (segment.GetData("CharCode", ref bytedata))
                        {
                            memoData.Encode = Encode.GetEncode(bytedata);
                        }
                        // Marks the first RMETA segment as consumed, so any later RMETA segment
                        // takes the else branch and is treated as an ordinary memo segment in
                        // memoSegmentList2.
                        count = 1;
                    }
                    else
                    {
                        memoSegmentList2.Add(segment);
                    }
                }
            }
            //音声メモ情報設定
            SetSoundInfoList(ref soundInfo, memoSegmentList2, isLittleEndian);
            memoData.FullPath = fileName;
            //GPS情報判定
            memoData.HasGpsInfo = isGpsData(segments);
            //音声メモ情報
            memoData.SoundInfo = GetSoundInfoList(soundInfo);
            //クリップ画像情報取得
            memoData.HasClipInfo = GetMovClipInfo(fileName,segments);
            return memoData;
        }
        #endregion
        #region 音声メモ作成
        /// <summary>
        /// 音声メモファイルを作成する
        /// </summary>
        /// <param name="fileName">ファイル名(フルパス)</param>
        public static void CreateWaveFile(string fileName)
        {
            // Same scan as GetMemoData, but only the sound info and the non-RMETA segments are
            // kept, because only they are needed to rebuild the wave files.
            bool isLittleEndian = true;

            //Udtaセグメントのリストを取得
            List<Segment> segments = SplitMovFile(fileName);
            List<Segment> udtaSegmentList = GetUdtaSegments(segments).FindAll(delegate(Segment v) { return v.Marker == APP5_MARKER; });

            //不要なSegment分を除去したリスト取得用のListを作成
            List<Segment> udtaSegmentList2 = new List<Segment>();

            List<Int32[]> soundInfo = new List<Int32[]>();
            int count = 0;

            foreach (Segment segment in udtaSegmentList)
            {
                if (segment.Marker == APP5_MARKER)
                {
                    //バイトオーダーの取得
                    byte[] bytedata = new byte[0];
                    segment.GetData("ByteOrder", ref bytedata);

                    if (BitConverter.ToUInt16(bytedata, 0) == 0x4D4D)
                    {
                        isLittleEndian = false;
                    }
                    //識別子格納
                    if (segment.GetData("Identifier", ref bytedata))
                    {
                        if (Encoding.ASCII.GetString(bytedata) != "RMETA\0")
                        {
                            //RMETA(mdd)以外はudtaSegmentList2に保持
                            udtaSegmentList2.Add(segment);
                        }
                        else if (count == 0)
                        {
                            //音声メモ情報
                            soundInfo = GetSoundInfoList(segment, isLittleEndian);
                            // Later RMETA segments fall into the else branch, so the numbers in
                            // soundInfo index the APP5 segments other than the first RMETA, in the
                            // order they were split.
                            count = 1;
                        }
                        else
                        {
                            udtaSegmentList2.Add(segment);
                        }
                    }
                }
            }

            //音声メモ情報設定
            SetSoundInfoList(ref soundInfo, udtaSegmentList2, isLittleEndian);
            //ファイル作成
            CreateWaveFile(udtaSegmentList2.ToArray(), soundInfo, isLittleEndian);
        }
        #endregion

        #region テキストメモ判読
        /// <summary>
        /// テキストメモリストを取得する。
        /// </summary>
        /// <param name="fileName">ファイル名(フルパス)</param>
        public static List<string[]> GetMemo(string fileName)
        {
            // Stays empty when no APP5 segment carries the RMETA identifier.
            List<string[]> memoList = new List<string[]>();

            //ファイルを分割
            List<Segment> segments = SplitMovFile(fileName);
            //Udtaセグメントデータを取得
            List<Segment> udtaSegmentList = GetUdtaSegments(segments).FindAll(delegate(Segment v) { return v.Marker == APP5_MARKER; });

            foreach (Segment segment in udtaSegmentList)
            {
                if (segment.Marker == APP5_MARKER)
                {
                    //バイトオーダーの取得
                    byte[] bytedata = new byte[0];
                    segment.GetData("ByteOrder", ref bytedata);
                    bool isLittleEndian = BitConverter.IsLittleEndian;
                    UInt16 byteOrder = BitConverterEx.ToUInt16(bytedata, 0, isLittleEndian);

                    //識別子格納
                    if (segment.GetData("Identifier", ref bytedata))
                    {
                        // Only the first RMETA segment is read and the loop stops there, so memo
                        // text in later RMETA segments is never returned.
                        if (Encoding.ASCII.GetString(bytedata) == "RMETA\0")
                        {
                            //テキストメモ判定
                            memoList = segment.GetMemoData();
                            break;
                        }
                    }
                }
            }
            return memoList;
        }
        #endregion

        #region テキストメモ更新
        /// <summary>
        /// テキストメモを更新する。
        /// </summary>
        /// <param name="data">メモデータ</param>
        /// <param name="memoList">メモのリスト</param>
        /// <returns>true,false</returns>
        public static bool SaveMemo(RALVIRIX.ME2.src.MemoData data, List<string[]> memoList)
        {
            // handleMinus sums the memo segment sizes before the update and handlePlus after it;
            // difference is old minus new, so a positive value means the udta data shrank and a
            // negative one that it grew.
            int difference = 0, handleMinus = 0, handlePlus = 0;

            //引数のパスからセグメント生成
            List<Segment> segments = SplitMovFile(data.FullPath, true);
            // A null list means parsing failed with isSave set, and the file is left untouched.
            if (segments == null)
            {
                return false;
            }

            //Udtaセグメントのデータを取得
            List<Segment> udtaSegmentList = GetUdtaSegments(segments);

            //udtaSegmentListからRMETAの識別子文字列を指しているセグメントのリストを取得
            List<Segment> memoSegmentList = udtaSegmentList.FindAll(delegate(Segment v) { return v.Marker == APP5_MARKER; });

            //app1セグメントを取得
            Segment clipSegment = GetApp1Segment(data.FullPath);

            // Walks the memo segments until the first one with the RMETA identifier and writes the
            // current character code into its field 9; when none has that identifier, no code is
            // written.
            int count = memoSegmentList.Count;
            int index = 0;
            byte[] allData = new byte[0];

            while (0 < count)
            {
                memoSegmentList[index].GetData("Identifier", ref allData);

                if (Encoding.ASCII.GetString(allData) == "RMETA\0")
                {
                    //memoSegmentList[index]の文字コードを現在のものと置き換える
                    memoSegmentList[index].SetData(9, Encode.GetCharCode(data.Encode));
                    break;
                }
                count--;
                index++;
            }

            //セグメントのサイズの取得
            for (Int32 i = 0; i < memoSegmentList.Count; i++)
            {
                // Each segment's Size is read in that segment's own byte order, with the flag
                // reset for every segment, so segments of mixed order are summed correctly.
                bool isLittleEndian = true;
                byte[] bytedata = new byte[0];
                memoSegmentList[i].GetData("ByteOrder", ref bytedata);

                if (BitConverterEx.ToUInt16(bytedata, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                byte[] size = new byte[ENTRY_SIZE];
                // Size is a 2-byte field, so each segment adds at most 65535 to the total.
                memoSegmentList[i].GetData("Size", ref size);
                handleMinus += BitConverterEx.ToUInt16(size, 0, isLittleEndian);
            }

            // Every memo segment is given the whole memo list, and the Size fields are read again
            // after this call to measure how much the data changed.
            memoSegmentList.ForEach(delegate(Segment v) { v.SetData(memoList); });

            #region handlePlusを求める処理
            //file更新後のサイズ取得
            for (Int32 i = 0; i < memoSegmentList.Count; i++)
            {
                bool isLittleEndian = true;
                byte[] bytedata = new byte[0];
                memoSegmentList[i].GetData("ByteOrder", ref bytedata);

                if (BitConverterEx.ToUInt16(bytedata, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                byte[] size = new byte[ENTRY_SIZE];
                memoSegmentList[i].GetData("Size", ref size);
                handlePlus += BitConverterEx.ToUInt16(size, 0, isLittleEndian);
            }

            // clipSegment is the APP1 block read again from a temporary copy with its software and
            // date values rewritten; it is null when the copy failed or no APP1 segment exists,
            // and then the clip offset and the APP1 block are left as they are.
            if (clipSegment != null)
            {
                //udtaSegmentListからジャーナルのメイカーノートを取得
                Segment clip = udtaSegmentList.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
                //app1の分だけ増減サイズを調整する。
                handleMinus += clip.GetAllData().Length;
                // The APP1 length before and after is added to the totals as well, so the same
                // difference later drives the moov and udta size fields.
                handlePlus += clipSegment.GetAllData().Length;
                // Example: memo segments grow from 100 to 110 bytes and APP1 stays at 500, so
                // difference = 600 - 610 = -10 and the clip offset moves 10 bytes later.
                difference = handleMinus - handlePlus;

                //オフセットの補正
                if (difference != 0)
                {
                    // The clip JPEG is located by an offset into the udta bytes, so the change in
                    // udta length is subtracted from that offset.
                    setClipOffset(ref clipSegment, difference);
                }

                //udtaSegmentListから元のapp1セグメントを取り除き、clipSegmentを挿入
                int clipIndex = udtaSegmentList.IndexOf(clip);
                // The new APP1 takes the index of the old one, keeping the order of the udta
                // segments that getUdtaChanged concatenates.
                udtaSegmentList.RemoveAt(clipIndex);

                //同じ位置にapp1セグメントを再挿入
                udtaSegmentList.Insert(clipIndex, clipSegment);
            }
            #endregion

            //セグメントの増減からdifferenceを求める
            difference = handleMinus - handlePlus;

            //moovのデータを更新
            if (difference != 0)
            {
                // The moov atom is patched only when the total length changed; its size is the
                // first 4 bytes of the atom, read and written big-endian here.
                Segment moov = segments.Find(delegate(Segment v) { return v.Marker == MOOV_MARKER; });
                //moovセグメントの取得
                if (moov != null)
                {
                    byte[] bSize = new byte[VALUE_SIZE];

                    //moovセグメント取得
                    byte[] changeSize_MoovSegment = moov.GetAllData();
                    bool isLittleEndian = false;

                    Array.Copy(changeSize_MoovSegment, 0, bSize, 0, VALUE_SIZE);

                    //moovセグメントからサイズを求める
                    Int32 size = BitConverterEx.ToInt32(bSize, 0, isLittleEndian);
                    // Example: a moov size of 5000 with difference -10 becomes 5010.
                    size -= difference;

                    //moovセグメントのサイズ変更
                    Array.Copy(BitConverterEx.GetBytesInt32(size, isLittleEndian), 0, changeSize_MoovSegment, 0, VALUE_SIZE);
                    // The patched header is stored back at offset 0 of the moov segment before
                    // WriteFile serializes all segments together with the rebuilt udta bytes.
                    moov.SetDataMov(0, changeSize_MoovSegment);
                }
            }

            //MOVの変更
            return WriteFile(data.FullPath, segments, getUdtaChanged(udtaSegmentList, difference));
        }
        #endregion

        #region テキストメモ情報取得

        /// <summary>
        /// テキストメモ情報の取得
        /// </summary>
        /// <param name="fileName">ファイルのフルパス</param>
        /// <param name="entryNum">エントリー数</param>
        /// <param name="textMemo">テキストメモ</param>
        /// <param name="soundMemoInfo">音声メモ</param>
        public static void GetMemoInfo(string fileName, ref int entryNum, ref List<string[]> textMemo, ref List<int[]> soundMemoInfo)
        {
            // Reads the same values as GetMemoData into the caller's variables; when no RMETA
            // segment with EntryNum exists, entryNum and textMemo keep what the caller passed in,
            // while soundMemoInfo is still checked by SetSoundInfoList.
            List<Segment> udtaSegmentList = GetUdtaSegments(SplitMovFile(fileName)).FindAll(delegate(Segment v) { return v.Marker == APP5_MARKER; });
            //バイトオーダーの取得
            bool isLittleEndian = true;

            foreach (Segment segment in udtaSegmentList)
            {
                if (segment.Marker == APP5_MARKER)
                {
                    byte[] byteData = new byte[0];
                    if (segment.GetData("ByteOrder", ref byteData))
                    {
                        // As in GetMemoData, the flag is only ever cleared, so one big-endian
                        // segment makes all later segments be read big-endian.
                        if (BitConverter.ToUInt16(byteData, 0) == 0x4D4D)
                        {
                            isLittleEndian = false;
                        }
                    }
                    //識別子格納
                    if (segment.GetData("Identifier", ref byteData))
                    {
                        if (Encoding.ASCII.GetString(byteData) == "RMETA\0")
                        {
                            if (!segment.GetData("EntryNum", ref byteData))
                            {
                                // Without EntryNum the scan stops and the RMETA segment stays in
                                // udtaSegmentList, so it is also counted among the sound segments.
                                break;
                            }
                            //エントリ数格納
                            entryNum = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                            //テキストメモ判定
                            textMemo = segment.GetMemoData();
                            //音声メモ情報格納
                            soundMemoInfo = GetSoundInfoList(segment, isLittleEndian);
                            // Page numbers count the segments after this one, as in GetMemoData.
                            udtaSegmentList.Remove(segment);
                            break;
                        }
                    }
                }
            }
            //音声メモ情報設定
            SetSoundInfoList(ref soundMemoInfo, udtaSegmentList, isLittleEndian);
        }
        #endregion

        #region サムネール取得
        /// <summary>
        /// サムネール画像を取得する。
        /// </summary>
        /// <param name="fileName">ファイル名（フルパス）</param>
        /// <returns>サムネール画像</returns>
        public static Bitmap GetThumbnail(string fileName, Size baseSize)
        {
            // Returns null when there is no APP1 segment or it has no FirstIfdImage data.
            Bitmap returnImage = null;
            List<Segment> segments = SplitMovFile(fileName);
            List<Segment> udtaSegmentList = GetUdtaSegments(segments);
            Segment makerNoteSegment = udtaSegmentList.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });

            if (makerNoteSegment != null)
            {
                //ジャーナルからサムネール取得
                byte[] bytedata = new byte[0];
                if (makerNoteSegment.GetData("FirstIfdImage", ref bytedata))
                {
                    //Streamを作ってbyteを格納
                    using (MemoryStream ms = new MemoryStream(bytedata))
                    {
                        //イメージから画像を生成
                        Bitmap backImage = new Bitmap(ms);
                        // The thumbnail is scaled to fit inside baseSize with its aspect ratio
                        // kept; the new Bitmap is a separate copy, so the decoded image can be
                        // disposed right after.
                        returnImage = new Bitmap(backImage, AdjustImageSize(baseSize, backImage.Size));
                        backImage.Dispose();
                        ms.Close();
                    }
                }
            }
            return returnImage;
        }
        #endregion

        #region クリップサムネール取得

        /// <summary>
        /// Returns the APP1 FirstIfdImage at its stored size, unlike GetThumbnail, or null when
        /// there is none.
        /// </summary>
        public static Bitmap GetMovImage(string fileName)
        {
            List<Segment> segments = SplitMovFile(fileName);
            List<Segment> udtaSegmentList = GetUdtaSegments(segments);
            Segment makerNoteSegment = udtaSegmentList.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
            Bitmap returnImage = null;

            if (makerNoteSegment != null)
            {
                //ジャーナルからサムネール取得
                byte[] bytedata = new byte[0];
                if (makerNoteSegment.GetData("FirstIfdImage", ref bytedata))
                {
                    //Streamを作ってbyteを格納
                    using (MemoryStream ms = new MemoryStream(bytedata))
                    {
                        //イメージから画像を生成
                        // The stream is closed here, so the image is copied into a bitmap that
                        // does not read from it later.
                        using (Bitmap image = new Bitmap(ms))
                        {
                            returnImage = new Bitmap(image);
                        }
                        ms.Close();
                    }
                }
            }
            return returnImage;
        }

        #endregion

        #region 音声
        /// <summary>
        /// 音声再生
        /// </summary>
        /// <param name="fileName">再生する音声ファイル(フルパス)</param>
        /// <param name="handle">再生時のメッセージイベント発生ハンドル</param>
        /// <returns>true,false</returns>
        public static bool PlaySound(string fileName, IntPtr handle)
        {
            // True only when the MCI play command returns 0; the return value of the open command
            // is not checked.
            bool result = false;

            // Closes any sound still open under the alias wav, since the open command below reuses
            // that alias.
            StopSound();
            Marshal.GetHINSTANCE(Assembly.GetEntryAssembly().GetModules()[0]);

            // The path is placed between double quotes inside the MCI command string, so double
            // quotes in it are removed; a null name becomes an empty path.
            string safeFileName = (fileName ?? string.Empty).Replace("\"", string.Empty);
            mciSendString("open \"" + safeFileName + "\" alias wav", null, 0, IntPtr.Zero);

            // NOTIFY asks MCI to post a completion message to the window given by handle when
            // playback ends.
            if (mciSendString("play wav NOTIFY", null, 0, handle) == 0)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 音声停止
        /// </summary>
        public static void StopSound()
        {
            // Closes the alias wav that PlaySound opens; the return code is ignored.
            mciSendString("close wav", null, 0, IntPtr.Zero);
        }
        #endregion

        #region 音声メモ情報変更
        /// <summary>
        /// 音声メモ情報リスト取得
        /// </summary>
        /// <param name="infoList">音声メモリスト</param>
        /// <returns>音声メモ情報リスト</returns>
        private static List<Boolean> GetSoundInfoList(List<Int32[]> infoList)
        {
            // Maps each {segment number, size} entry to whether a sound memo exists: true when the
            // number is above 0, which after SetSoundInfoList holds only for chains whose first
            // payload starts with RIFF.
            List<Boolean> soundInfo = new List<Boolean>();
            foreach (Int32[] info in infoList)
            {
                Boolean hasWaveData = false;
                if (0 < info[0])
                {
                    hasWaveData = true;
                }
                soundInfo.Add(hasWaveData);
            }
            return soundInfo;
        }

        /// <summary>
        /// セグメント分割
        /// </summary>
        /// <param name="fileName">ファイル名(フルパス)</param>
        /// <returns>分割したセグメント</returns>
        private static List<Segment> SplitMovFile(string fileName, bool isSave = false)
        {
            // isLoop stays true only while every scan position starts a known atom; the first
            // position that matches none of _markers ends the scan.
            bool isLoop = true;
            List<Segment> list = null;

            try
            {
                SegmentFactory Factory = new SegmentFactory();
                list = new List<Segment>();

                using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // fileData holds the file without the mdat payload, so the atoms found here
                    // stay small even when the video is large.
                    byte[] fileData = readDataDivision(fileStream);

                    for (int i = 0; i < fileData.Length && isLoop; i++)
                    {
                        isLoop = false;
                        foreach (uint markerTag in _markers)
                        {
                            int marker = (int)markerTag;
                            // An atom is recognized by its 4-byte type at i + 4, after its 4-byte
                            // size field.
                            if (CompareMarkerCode32(fileData, (uint)i, marker) == true)
                            {
                                isLoop = true;
                                Segment currentSegment = Factory.Create(marker);
                                // SetDataMov parses the atom and moves i to the end of it.
                                if (currentSegment.SetDataMov(fileData, ref i) == true)
                                {
                                    list.Add(currentSegment);
                                }
                                else
                                {
                                    // A rejected atom, e.g. one cut short by the end of the file,
                                    // leaves i in place, so the scan ends here.
                                    throw new ArgumentOutOfRangeException("fileData");
                                }
                                // Undoes the loop's i++, so the next match is tried exactly where
                                // this atom ended.
                                i--;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Without isSave the atoms parsed before the error are still returned, so readers
                // work on a partial list.
                Console.Out.Write(ex.Message);
                // SaveMemo gets no list, so it never rewrites the file from the atoms read so far.
                if (isSave)
                {
                    list = null;
                }
            }
            return list;
        }

        /// <summary>
        /// wave情報をファイル生成
        /// </summary>
        /// <param name="segments">Udtaセグメントリスト</param>
        /// <param name="soundInfoList">音声メモ情報リスト</param>
        /// <param name="isLittleEndian">リトルエンディアンの判定</param>
        private static void CreateWaveFile(Segment[] segments, List<Int32[]> soundInfoList, bool isLittleEndian)
        {
            // fileCount numbers the written files 0, 1, 2 and grows only when a chain produced
            // data, so the numbers stay dense even when some entries are empty.
            int fileCount = 0;
            if (soundInfoList != null)
            {
                try
                {
                    foreach (Int32[] info in soundInfoList)
                    {
                        //ファイル生成
                        List<byte[]> soundDataList = new List<byte[]>();
                        //現在のファイル番号
                        int currentNumber = info[0] - 1;
                        // visitedCount bounds each chain to segments.Length steps, so a chain
                        // whose next numbers lead back to an earlier segment still ends.
                        int visitedCount = 0;

                        // Segment numbers are 1-based and 0 ends a chain, since 0 - 1 = -1 fails
                        // the first test. Example: a chain 2, 3, 0 reads segments[1], then
                        // segments[2], then stops.
                        while ((-1 < currentNumber) && (currentNumber < segments.Length) && (visitedCount++ < segments.Length))
                        {
                            //現在のWaveデータ取得
                            int dataIndex = 0;
                            byte[] multiMediaData = new byte[0];
                            segments[currentNumber].GetData("MultiMedia", ref multiMediaData);

                            //Wave格納
                            byte[] waveLength = new byte[4];
                            // MultiMedia starts with a 4-byte length in the memo byte order,
                            // followed by that many payload bytes.
                            Array.Copy(multiMediaData, dataIndex, waveLength, 0, 4);
                            int length = BitConverterEx.ToInt32(waveLength, 0, isLittleEndian);
                            dataIndex += 4;
                            // A length that is negative or runs past the MultiMedia data throws,
                            // and the catch below then stops all remaining entries.
                            if (length < 0 || length > multiMediaData.Length - dataIndex)
                            {
                                throw new ArgumentOutOfRangeException("length");
                            }

                            byte[] waveData = new byte[length];
                            Array.Copy(multiMediaData, dataIndex, waveData, 0, length);
                            dataIndex += length;
                            soundDataList.Add(waveData);

                            //次の番号セット
                            segments[currentNumber].GetData("NextSegmentNumber", ref waveLength);
                            // The segment's 2-byte NextSegmentNumber, again 1-based, gives the
                            // index of the next part of the chain.
                            currentNumber = BitConverterEx.ToUInt16(waveLength, 0, isLittleEndian) - 1;
                        }
                        if (0 < soundDataList.Count)
                        {
                            //ファイルを作成する
                            WriteFile(soundDataList, fileCount++);
                        }
                        soundDataList.Clear();
                    }

                }
                catch (ArgumentException)
                {
                    // An ArgumentException, including the length check above, abandons the
                    // remaining entries but keeps the files already written.
                    ;
                }
            }
        }

        /// <summary>
        /// Wavファイルを作成
        /// </summary>
        /// <param name="data">作成したWaveリスト</param>
        /// <param name="number">番号</param>
        /// <returns>true,false</returns>
        private static bool WriteFile(List<byte[]> soundDataList, int number)
        {
            // The payloads are concatenated in chain order and written as they are, without any
            // header being rebuilt.
            bool result = false;
            byte[] waveData = CombineWaveData(soundDataList);

            if ((waveData != null) && (waveData.Length != 0))
            {
                //ファイルを書く
                Properties.Settings.Default.TmpDirPath = Path.GetTempPath();

                // The file goes into the system temp folder, whose path is first stored in the
                // TmpDirPath setting, named WaveFileName plus the number and .wav; an existing
                // file of that name is overwritten.
                using (BinaryWriter bw = new BinaryWriter(File.Create(Properties.Settings.Default.TmpDirPath + "\\\\" + Properties.Settings.Default.WaveFileName + number + ".wav")))
                {
                    bw.Write(waveData);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// ファイルに書き込む
        /// </summary>
        /// <param name="fileName">ファイルパス</param>
        /// <param name="segments">Exifのセグメント</param>
        /// <returns>true,false</returns>
        private static bool WriteFile(string fileName, List<Segment> segments, byte[] udtaInfo)
        {
            // The original is copied to a temporary file first because the mdat payload was never
            // loaded; writeDataDivision streams it back from this copy while the original is being
            // rewritten.
            bool result = true;
            //テンポラリファイル
            string tmpFileName = Path.GetTempFileName();
            // If this copy fails, the exception leaves the method before the original is opened.
            File.Copy(fileName, tmpFileName, true);
            bool isTruncated = false;

            try
            {
                using (FileStream fileStream = File.OpenWrite(fileName))
                {
                    // Once truncated, any failure must restore the original from the copy, which
                    // isTruncated records.
                    fileStream.SetLength(0);
                    isTruncated = true;
                    using (BinaryWriter bw = new BinaryWriter(fileStream))
                    {
                        segments.ForEach(
                            delegate(Segment v)
                            {
                                // Segments are written in parse order: mdat is replaced by the
                                // full atom copied from the temporary file, udta by the rebuilt
                                // udta bytes, and every other segment is written from memory.
                                if (v.Marker == MDAT_MARKER)
                                {
                                    writeDataDivision(tmpFileName, bw);
                                }
                                else if (v.Marker == UDTA_MARKER)
                                {
                                    bw.Write(udtaInfo);
                                }
                                else
                                {
                                    bw.Write(v.GetAllData());
                                }
                            });
                        bw.Flush();
                    }
                }
            }
            catch (Exception exp)
            {
                result = false;
                Console.Out.Write(exp.Message);
                // A file that was already truncated is restored from the copy.
                if (isTruncated)
                {
                    File.Copy(tmpFileName, fileName, true);
                }
            }
            finally
            {
                // The temporary copy is removed both after success and after a restore.
                File.Delete(tmpFileName);
            }
            return result;
        }

        /// <summary>
        /// マーカーコードが一致しているかを比較する
        /// </summary>
        /// <param name="fileData">比較マーカーコード</param>
        /// <param name="head">テンポラリファイル先頭位置</param>
        /// <param name="marker">指定位置からマーカーコードを取得</param>
        /// <returns>true,false</returns>
        private static bool CompareMarkerCode(byte[] fileData, int head, int marker)
        {
            // Compares a 16-bit big-endian marker at head; the four bytes of UDTA_MARKER at head
            // match whatever marker is asked for, which in SplitUdta is the first entry,
            // UD_MARKER.
            bool result = false;
            int value;
            byte[] bytedata = new byte[2];
            byte[] markerCodeData = new byte[2];
            Array.Copy(fileData, head, markerCodeData, 0, 2);

            if (markerCodeData[0] == 0x75 && markerCodeData[1] == 0x64)
            {
                Array.Copy(fileData, head + 2, markerCodeData, 0, 2);
                if (markerCodeData[0] == 0x74 && markerCodeData[1] == 0x61)
                {
                    return true;
                }
            }

            // Requires head + 2 < Length before reading the two marker bytes.
            if (head + 2 < fileData.Length)
            {
                Array.Copy(fileData, head, bytedata, 0, 2);
                // Reversing before BitConverter turns the big-endian bytes into their value on a
                // little-endian host; example: FF E1 gives 0xFFE1, APP1_MARKER.
                Array.Reverse(bytedata);
                value = BitConverter.ToUInt16(bytedata, 0);
                result = (marker == value) ? true : false;
            }
            return result;
        }

        /// <summary>
        /// マーカーコードが一致しているかを比較する
        /// </summary>
        /// <param name="fileData">比較マーカーコード</param>
        /// <param name="head">テンポラリファイル先頭位置</param>
        /// <param name="marker">指定位置からマーカーコードを取得</param>
        /// <returns>true,false</returns>
        private static bool CompareMarkerCode32(byte[] fileData, uint head, int marker)
        {
            // Reads the 4-byte atom type at head + 4, skipping the size field, and compares it
            // big-endian with marker.
            bool result = false;
            int value;
            byte[] bytedata = new byte[4];

            // The test needs head + 4 < Length, so no type is compared for an atom that starts in
            // the last four bytes.
            if ((head + 4) < fileData.Length)
            {
                Array.Copy(fileData, head + 4, bytedata, 0, 4);
                Array.Reverse(bytedata);
                value = (int)BitConverter.ToUInt32(bytedata, 0);
                result = (marker == value) ? true : false;
            }
            return result;
        }

        /// <summary>
        /// Waveデータを一つにする
        /// </summary>
        /// <param name="waveList">waveデータ</param>
        /// <returns>結合しているデータ</returns>
        private static byte[] CombineWaveData(List<byte[]> waveList)
        {
            // Grows the result once per payload and appends it, keeping list order; an empty list
            // gives an empty array.
            byte[] soundData = new byte[0];
            waveList.ForEach(delegate(byte[] v)
            {
                int length = soundData.Length;
                Array.Resize(ref soundData, length + v.Length);
                Array.Copy(v, 0, soundData, length, v.Length);
            });

            return soundData;
        }

        /// <summary>
        /// ヘッダー情報を生成する
        /// </summary>
        /// <param name="data">waveデータ配列</param>
        /// <param name="soundData">音声データ</param>
        /// <returns>ヘッダーに音声情報が付いたデータ</returns>
        private static byte[] CreateWaveData(byte[] data, byte[] soundData)
        {
            // Builds a RIFF byte array from the chunk layout of data with soundData as the data
            // chunk; returns null unless data starts with RIFF and contains a data chunk.
            int index = 0, length;
            byte[] returnValue = null, length4Bytes;
            int dataIndex, dataLength = 0;

            length4Bytes = new byte[4];
            Array.Copy(data, index, length4Bytes, 0, 4);
            index += 4;

            if (Encoding.Default.GetString(length4Bytes) == "RIFF")
            {
                // Skips the 4-byte RIFF size and the 4-byte form type, landing on the first chunk
                // id at offset 12.
                index += 8;
                while (index < data.Length)
                {
                    length4Bytes = new byte[4];
                    Array.Copy(data, index, length4Bytes, 0, 4);
                    string header = Encoding.Default.GetString(length4Bytes);
                    index += 4;

                    Array.Copy(data, index, length4Bytes, 0, 4);
                    length = BitConverter.ToInt32(length4Bytes, 0);
                    index += 4;

                    // Everything before the data chunk's size field is copied, then the new size,
                    // the new samples and whatever followed the old data chunk.
                    if (header == "data")
                    {
                        returnValue = new byte[0];
                        length4Bytes = new byte[index - 4];
                        dataLength = returnValue.Length;
                        Array.Copy(data, length4Bytes, index - 4);
                        Array.Resize(ref returnValue, dataLength + length4Bytes.Length);
                        Array.Copy(length4Bytes, 0, returnValue, dataLength, length4Bytes.Length);

                        length4Bytes = BitConverter.GetBytes(soundData.Length);

                        dataLength = returnValue.Length;
                        Array.Resize(ref returnValue, dataLength + length4Bytes.Length);
                        Array.Copy(length4Bytes, 0, returnValue, dataLength, length4Bytes.Length);

                        dataLength = returnValue.Length;
                        Array.Resize(ref returnValue, dataLength + soundData.Length);
                        Array.Copy(soundData, 0, returnValue, dataLength, soundData.Length);
                        index += length;

                        length4Bytes = new byte[data.Length - index];
                        dataLength = returnValue.Length;
                        Array.Copy(data, index, length4Bytes, 0, data.Length - index);
                        Array.Resize(ref returnValue, dataLength + length4Bytes.Length);
                        Array.Copy(length4Bytes, 0, returnValue, dataLength, length4Bytes.Length);

                        // The output length is then written into bytes 4 to 7 in host byte order.
                        length4Bytes = BitConverter.GetBytes(returnValue.Length);
                        Array.Copy(length4Bytes, 0, returnValue, 4, 4);
                        break;
                    }
                    index += length;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Wave情報から音声データを抜き出す
        /// </summary>
        /// <param name="data">waveデータ配列</param>
        /// <returns>音声情報だけのデータ</returns>
        private static byte[] GetSoundData(byte[] data)
        {
            // Walks RIFF chunks from the start and returns a copy of the first data chunk's bytes,
            // or an empty array when none is found.
            int index = 0;
            byte[] soundData = new byte[0];
            byte[] length4Bytes = new byte[4];
            while (index < data.Length)
            {
                byte[] header = new byte[4];
                Array.Copy(data, index, header, 0, 4);
                index += 4;

                Array.Copy(data, index, length4Bytes, 0, 4);
                Int32 length = BitConverter.ToInt32(length4Bytes, 0);
                index += 4;

                string header2 = Encoding.Default.GetString(header);

                if (header2 == "RIFF")
                {
                    // For the RIFF header only its 4-byte form type is skipped, so the walk steps
                    // into the chunks inside it.
                    length = 4;
                }
                else if (header2 == "data")
                {
                    length4Bytes = new byte[length];
                    int dataLength = soundData.Length;

                    //メモリイメージの再構成
                    Array.Resize(ref soundData, dataLength + length);
                    Array.Copy(data, index, length4Bytes, 0, length);

                    //サウンドデータを結合
                    Array.Copy(length4Bytes, 0, soundData, dataLength, length4Bytes.Length);
                    break;
                }
                index += length;
            }
            return soundData;
        }

        /// <summary>
        /// セグメント毎に音声情報リストを返す。
        /// </summary>
        /// <param name="segment">セグメント</param>
        /// <param name="isLittleEndian">リトルエンディアンの判定</param>
        /// <returns>音声情報が入ったリスト</returns>
        private static List<Int32[]> GetSoundInfoList(Segment segment, bool isLittleEndian)
        {
            // RDataText is a run of 4-byte records, a 2-byte first segment number then a 2-byte
            // size, both in the memo byte order. Example: big-endian bytes 00 02 01 00 give {2,
            // 256}.
            byte[] diData = new byte[0];
            byte[] tmpData = new byte[0];
            int index = 0;
            List<Int32[]> voiceInformationList = new List<Int32[]>();
            //DI情報取得
            if (segment.GetData("RDataText", ref diData))
            {
                // Records are read until fewer than two bytes remain.
                while (index + 1 < diData.Length)
                {
                    tmpData = new byte[2];
                    Array.Copy(diData, index, tmpData, 0, 2);
                    Int32 NextSegmentNumber = BitConverterEx.ToUInt16(tmpData, 0, isLittleEndian);
                    index += 2;
                    Array.Copy(diData, index, tmpData, 0, 2);
                    Int32 ISizeOfMultimedia = BitConverterEx.ToUInt16(tmpData, 0, isLittleEndian);
                    index += 2;
                    voiceInformationList.Add(new Int32[] { NextSegmentNumber, ISizeOfMultimedia });
                }
            }
            return voiceInformationList;
        }

        /// <summary>
        /// 音声情報リストを整える。
        /// </summary>
        /// <param name="soundInfo">音声情報リスト</param>
        /// <param name="segments">セグメントリスト</param>
        /// <param name="isLittleEndian">リトルエンディアンの判定</param>
        private static void SetSoundInfoList(ref List<Int32[]> soundInfo, List<Segment> segments, bool isLittleEndian)
        {
            // Zeroes every entry whose first segment does not exist, has a bad length or does not
            // start with a RIFF payload, so only chains that begin with RIFF data keep a non-zero
            // number.
            if (soundInfo != null)
            {
                foreach (Int32[] infoData in soundInfo)
                {
                    bool isExist = false;
                    try
                    {
                        // Numbers are 1-based; 0 gives -1 and is treated as no sound memo.
                        int segmentNumber = infoData[0] - 1;
                        if (segmentNumber > -1 && segmentNumber < segments.Count)
                        {
                            int dataIndex = 0;
                            byte[] multiMediaData = new byte[0];
                            segments[segmentNumber].GetData("MultiMedia", ref multiMediaData);
                            byte[] waveLength = new byte[4];
                            Array.Copy(multiMediaData, dataIndex, waveLength, 0, 4);
                            Int32 length = BitConverterEx.ToInt32(waveLength, 0, isLittleEndian);
                            dataIndex += 4;
                            if (length < 0 || length > multiMediaData.Length - dataIndex)
                            {
                                throw new ArgumentOutOfRangeException("length");
                            }
                            byte[] waveData = new byte[length];
                            Array.Copy(multiMediaData, dataIndex, waveData, 0, length);
                            dataIndex += length;
                            // The RIFF check looks at bytes 4 to 7 of MultiMedia, the first four
                            // payload bytes after the length field.
                            isExist = HasRiffHeader(multiMediaData);
                        }
                    }
                    catch (ArgumentException)
                    {
                        // A bad length or a MultiMedia value that is too short lands here and
                        // leaves isExist false, so the entry is zeroed.
                        ;
                    }
                    if (!isExist)
                    {
                        // Both number and size are cleared, which GetSoundInfoList later reports
                        // as false.
                        infoData[0] = 0;
                        infoData[1] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 音声メモ情報判定
        /// </summary>
        /// <param name="segment">対象セグメント</param>
        /// <param name="isLittleEndian">リトルエンディアン</param>
        /// <returns>true,false</returns>
        private static bool IsWaveData(Segment segment, bool isLittleEndian)
        {
            // Same check as in SetSoundInfoList for a single segment; a null segment gives false
            // and a bad length throws.
            bool result = false;
            if (segment != null)
            {
                //音声データ判定
                int dataIndex = 0;
                byte[] multiMediaData = new byte[0];
                segment.GetData("MultiMedia", ref multiMediaData);
                byte[] waveLength = new byte[4];
                Array.Copy(multiMediaData, dataIndex, waveLength, 0, 4);
                Int32 length = BitConverterEx.ToInt32(waveLength, 0, isLittleEndian);
                dataIndex += 4;
                if (length < 0 || length > multiMediaData.Length - dataIndex)
                {
                    throw new ArgumentOutOfRangeException("length");
                }
                byte[] waveData = new byte[length];
                Array.Copy(multiMediaData, dataIndex, waveData, 0, length);
                dataIndex += length;
                result = HasRiffHeader(multiMediaData);
            }
            return result;
        }

        /// <summary>
        /// 音声メモフラグ
        /// </summary>
        /// <param name="data">対象データ</param>
        /// <returns>true,false</returns>
        private static bool HasRiffHeader(byte[] data)
        {
            // dataIndex 4 skips the 4-byte length that precedes the payload in MultiMedia data.
            bool result = false;
            int dataIndex = 4;
            //ヘッダー判定
            byte[] header = new byte[4];
            Array.Copy(data, dataIndex, header, 0, 4);

            if (Encoding.Default.GetString(header) == "RIFF")
            {
                result = true;
            }
            return result;
        }
        #endregion

        #region Udtaセグメント入手

        /// <summary>
        /// 指定マーカーのセグメントを取得
        /// </summary>
        /// <param name="marker">マーカー</param>
        /// <param name="segments">mov segment</param>
        /// <returns>指定マーカーのセグメント</returns>
        private static List<Segment> GetSegments(int marker, List<Segment> segments)
        {
            // Returns the segments with this marker in their list order; empty when none match.
            List<Segment> results = new List<Segment>();
            foreach (Segment segment in segments)
            {
                if (segment.Marker == marker)
                {
                    results.Add(segment);
                }
            }
            return results;
        }

        /// <summary>
        /// APP1セグメントを取得する(テンポラリファイル作成)
        /// </summary>
        /// <param name="fileName">テンポラリファイル作成対象ファイル</param>
        /// <returns>セグメント</returns>
        private static Segment GetApp1Segment(string fileName)
        {
            //テンポラリファイルの作成している
            string tmpFileName = Path.GetTempFileName();

            //テンポラリファイル作成失敗判定
            try
            {
                // The APP1 block is read from a copy of the file and the copy is deleted
                // afterwards, so the rewritten date and software exist only in the returned
                // segment.
                File.Copy(fileName, tmpFileName, true);
            }
            catch (IOException ex)
            {
                // A failed copy shows the message and returns null, which makes SaveMemo skip the
                // APP1 and clip offset update.
                MessageBox.Show(ex.Message);
                return null;
            }

            //テンポラリファイルからセグメント返却
            Segment app1Segment = SetModifyDateAndSoftware(tmpFileName);

            File.Delete(tmpFileName);

            return app1Segment;
        }

        /// <summary>
        /// Udtaセグメント取得
        /// </summary>
        /// <param name="segments">mov segment</param>
        /// <returns>Udtaセグメント</returns>
        private static List<Segment> GetUdtaSegments(List<Segment> segments)
        {
            // Only the first udta atom with data is split; later udta atoms are ignored, and a
            // file without udta gives an empty list.
            List<Segment> udtaSegments = GetSegments(UDTA_MARKER, segments);
            List<Segment> provisionalSegmentList = new List<Segment>();

            foreach (Segment udtaSegment in udtaSegments)
            {
                // An empty udta atom is passed over, so it does not hide a filled one after it.
                byte[] udtaRawData = udtaSegment.GetAllData();
                if (0 < udtaRawData.Length)
                {
                    //Udtaファイルを分割しリストへ格納
                    SplitUdta(udtaRawData, ref provisionalSegmentList);
                    break;
                }
            }
            return provisionalSegmentList;
        }

        /// <summary>
        /// 引数で渡されたセグメントにRAWファイルデータを返す
        /// </summary>
        /// <param name="fileData">分割データ</param>
        /// <param name="segmentList">セグメントを格納するリスト</param>
        private static void SplitUdta(byte[] fileData, ref List<Segment> segmentList)
        {
            // Splits udta bytes into segments at 16-bit markers; an exception ends the split and
            // keeps the segments already added.
            bool isLoop = true;
            try
            {
                SegmentFactory Factory = new SegmentFactory();

                // MakerNotesの最初の4バイトはIFDのオフセットなのでスルー
                int escapeMakerNotesHeader = 4;
                // initOffset is shared by reference across all SetData calls in one split.
                int initOffset = 0;

                // Scanning starts at 4, so the first marker found is the udta type; as in
                // SplitMovFile, a position matching no marker ends the scan.
                for (int i = escapeMakerNotesHeader; i < fileData.Length && isLoop; i++)
                {
                    isLoop = false;
                    foreach (int marker in _markers_udta)
                    {
                        if (CompareMarkerCode(fileData, i, marker) == true)
                        {
                            isLoop = true;
                            Segment currentSegment = Factory.Create(marker);

                            // A segment that SetData rejects is not added, yet i-- still runs and
                            // the scan goes on from wherever SetData left i.
                            if (currentSegment.SetData(fileData, ref i, ref initOffset) == true)
                            {
                                segmentList.Add(currentSegment);
                            }
                            i--;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region GPS関連
        /// <summary>
        /// GPS情報の判定
        /// </summary>
        /// <param name="segments">mov segment</param>
        /// <returns>true,false</returns>
        public static bool isGpsData(List<Segment> segments)
        {
            // Looks for tag 0x8825, the GPS offset that GetGpsInfo follows, among the 0th IFD
            // entries of the APP1 block.
            bool result = false;
            List<Segment> udtaSegments = GetUdtaSegments(segments);

            Segment makerNoteSegment = udtaSegments.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
            if (makerNoteSegment != null)
            {
                byte[] ifdEntryData = new byte[0];
                int entry = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteOrderData = new byte[2];

                makerNoteSegment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrderData, 0, 2);
                // The first two bytes of the TIFF header give the byte order for every APP1 value
                // read below.
                if (BitConverterEx.ToUInt16(byteOrderData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                makerNoteSegment.GetData("ZeroIfd", ref ifdEntryData);
                byte[] byteData = new byte[2];
                Array.Copy(ifdEntryData, 0, byteData, 0, 2);
                // The first two bytes of ZeroIfd are the entry count, in the APP1 byte order.
                entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData = new byte[2];
                    // Entry i starts at 2 + i * 12, after the 2-byte entry count. Example: entry 3
                    // starts at byte 38.
                    Array.Copy(ifdEntryData, 2 + (i * 12), tagData, 0, 2);
                    if (BitConverterEx.ToUInt16(tagData, 0, isLittleEndian) == 0x8825)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// GPS情報取得
        /// </summary>
        /// <param name="fileName">ファイルのフルパス</param>
        /// <returns>取得したGPS情報</returns>
        public static GpsInfo GetGpsInfo(String fileName)
        {
            // Every string starts empty, so a missing APP1 block, tag or value leaves that field
            // empty rather than null.
            GpsInfo gpsInfo = new GpsInfo();
            gpsInfo.placeInfo = string.Empty;
            gpsInfo.gpsMessureMode = string.Empty;
            gpsInfo.copyright = string.Empty;
            gpsInfo.dateTime = string.Empty;

            List<Segment> udtaSegments = GetUdtaSegments(SplitMovFile(fileName));

            Segment makerNoteSegment = udtaSegments.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
            if (makerNoteSegment != null)
            {
                byte[] ifdEntryData = new byte[0];
                int entry = 0;
                int gpsOffset = 0;
                int copyrightOffset = 0;
                int exifOffset = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteOrderData = new byte[2];

                //Tiffヘッダの格納とビッグエンディアンの判定
                makerNoteSegment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrderData, 0, 2);
                if (BitConverterEx.ToUInt16(byteOrderData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                makerNoteSegment.GetData("ZeroIfd", ref ifdEntryData);
                byte[] byteData = new byte[2];
                Array.Copy(ifdEntryData, 0, byteData, 0, 2);
                entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                byte[] exifData = makerNoteSegment.GetAllData();
                // tiffData drops the first APP1_HEADER (10) bytes, so IFD offsets, counted from
                // the TIFF header, index it directly.
                byte[] tiffData = new byte[exifData.Length - APP1_HEADER];
                Array.Copy(exifData, APP1_HEADER, tiffData, 0, exifData.Length - APP1_HEADER);
                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData = new byte[2], elementsOffset = new byte[4];
                    Array.Copy(ifdEntryData, 2 + (i * 12), tagData, 0, 2);
                    // pos is the 4-byte value field of the entry: 12-byte entries follow the
                    // 2-byte count, and the value sits at VALUE_POS 8 inside each.
                    int pos = 2 + (i * 12) + VALUE_POS;
                    int tag = BitConverterEx.ToUInt16(tagData, 0, isLittleEndian);

                    //gpsのオフセット
                    if (tag == 0x8825)
                    {
                        Array.Copy(ifdEntryData, pos, elementsOffset, 0, 4);
                        gpsOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    }
                    //著作権のオフセット
                    else if (tag == 0x8298)
                    {
                        Array.Copy(ifdEntryData, pos, elementsOffset, 0, 4);
                        copyrightOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    }
                    //exitのオフセット
                    else if (tag == 0x8769)
                    {
                        Array.Copy(ifdEntryData, pos, elementsOffset, 0, 4);
                        exifOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    }
                }

                if (gpsOffset != 0)
                {
                    // A zero offset stands for a missing tag, so each block below runs only when
                    // its tag was found.
                    getGpsData(tiffData, gpsOffset, ref gpsInfo, isLittleEndian);
                }

                //著作権情報の取得
                if (copyrightOffset != 0)
                {
                    byte[] copyright = new byte[26];
                    Array.Copy(tiffData, copyrightOffset, copyright, 0, 26);
                    gpsInfo.copyright = getCopyright(copyright);
                }

                //撮影時刻の取得
                if (exifOffset != 0)
                {
                    // The Exif IFD begins with its own 2-byte entry count; an empty IFD leaves
                    // dateTime empty.
                    Array.Copy(tiffData, exifOffset, byteData, 0, 2);
                    entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                    if (entry != 0)
                    {
                        gpsInfo.dateTime = getDateTime(entry, tiffData, exifOffset, isLittleEndian);
                    }
                }
            }
            return gpsInfo;
        }

        /// <summary>
        /// Returns the same date string that GetGpsInfo puts into dateTime, or an empty string when
        /// there is no APP1 block, Exif IFD or date entry.
        /// </summary>
        public static String GetDateTimeOriginal(String fileName)
        {
            String dateTimeOriginal = String.Empty;
            List<Segment> udtaSegments = GetUdtaSegments(SplitMovFile(fileName));
            Segment makerNoteSegment = udtaSegments.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
            if (makerNoteSegment != null)
            {
                byte[] ifdEntryData = new byte[0];
                int entry = 0;
                int exifOffset = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteOrderData = new byte[2];

                makerNoteSegment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrderData, 0, 2);
                if (BitConverterEx.ToUInt16(byteOrderData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                makerNoteSegment.GetData("ZeroIfd", ref ifdEntryData);
                byte[] byteData = new byte[2];
                Array.Copy(ifdEntryData, 0, byteData, 0, 2);
                entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                byte[] exifData = makerNoteSegment.GetAllData();
                byte[] tiffData = new byte[exifData.Length - APP1_HEADER];
                Array.Copy(exifData, APP1_HEADER, tiffData, 0, exifData.Length - APP1_HEADER);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData = new byte[2], dataOffset = new byte[4];
                    Array.Copy(ifdEntryData, 2 + (i * 12), tagData, 0, 2);

                    if (BitConverterEx.ToUInt16(tagData, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(ifdEntryData, 2 + (i * 12) + VALUE_POS, dataOffset, 0, 4);
                        exifOffset = BitConverterEx.ToInt32(dataOffset, 0, isLittleEndian);

                        break;
                    }
                }
                //exitのオフセット
                if (exifOffset != 0)
                {
                    Array.Copy(tiffData, exifOffset, byteData, 0, 2);
                    entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                    if (entry != 0)
                    {
                        dateTimeOriginal = getDateTime(entry, tiffData, exifOffset, isLittleEndian);
                    }
                }
            }
            return dateTimeOriginal;
        }

        #endregion

        #region クリップ関連

        /// <summary>
        /// APP1の情報からクリップ情報が取得できるかを調べる
        /// </summary>
        /// <param name="fileName">ファイルのフルパス</param>
        /// <param name="segments">セグメント</param>
        /// <returns>true,false</returns>
        public static bool GetMovClipInfo(string fileName, List<Segment> segments)
        {
            // True only when the Exif IFD has a maker note whose entries give a non-zero clip
            // offset and size; the ClipInfo found here is discarded.
            bool result = false;
            List<Segment> udtaSegments = GetUdtaSegments(segments);

            Segment makerNoteSegment = udtaSegments.Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });
            if (makerNoteSegment != null)
            {
                byte[] zeroIfdEntryData = new byte[0];
                int entry = 0;
                int iFDEntry = 0;
                int exIFDTagOffset = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] tagData = new byte[2];

                makerNoteSegment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, tagData, 0, 2);
                if (BitConverterEx.ToUInt16(tagData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                makerNoteSegment.GetData("ZeroIfd", ref zeroIfdEntryData);
                byte[] byteData = new byte[2];
                Array.Copy(zeroIfdEntryData, 0, byteData, 0, 2);
                entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                byte[] exifData = makerNoteSegment.GetAllData();
                // rawData is the APP1 bytes from the TIFF header on, the base for all IFD offsets.
                byte[] rawData = new byte[exifData.Length - APP1_HEADER];
                Array.Copy(exifData, APP1_HEADER, rawData, 0, exifData.Length - APP1_HEADER);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData2 = new byte[2], offsetData = new byte[4];
                    Array.Copy(zeroIfdEntryData, 2 + i * 12, tagData2, 0, 2);
                    int pos = 2 + i * 12 + VALUE_POS;
                    if (BitConverterEx.ToUInt16(tagData2, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(zeroIfdEntryData, pos, offsetData, 0, 4);
                        exIFDTagOffset = BitConverterEx.ToInt32(offsetData, 0, isLittleEndian);
                        break;
                    }
                }

                if (exIFDTagOffset != 0)
                {
                    // The Exif offset indexes rawData directly, and its first two bytes are the
                    // Exif entry count.
                    Array.Copy(rawData, exIFDTagOffset, byteData, 0, 2);
                    iFDEntry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                    if (iFDEntry != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        result = getExifClipInfo(rawData, iFDEntry, exIFDTagOffset, ref clipInfo, isLittleEndian);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// クリップ画像を取得
        /// </summary>
        /// <param name="fileName">対象ファイル(フルパス)</param>
        /// <returns>クリップ画像</returns>
        public static Bitmap GetMovClipImageInfo(string fileName)
        {
            // Returns null unless the APP1 maker note names a clip whose bytes start with an SOI
            // marker and decode as an image.
            Bitmap clipImage = null;

            //ファイルの分割
            List<Segment> divisionMovFileList = SplitMovFile(fileName);

            // UDTAセグメントのリストを取得
            Segment makerNoteSegment = GetUdtaSegments(divisionMovFileList).Find(delegate(Segment v) { return v.Marker == APP1_MARKER; });

            //UDTAセグメントのデータ取得
            List<Segment> udtaSegmentList = GetSegments(UDTA_MARKER, divisionMovFileList);
            // udtaData is the raw first non-empty udta atom, the same bytes GetUdtaSegments
            // splits; the clip offset is counted in it, not in the APP1 block.
            byte[] udtaData = new byte[0];
            foreach (Segment segment in udtaSegmentList)
            {
                udtaData = segment.GetAllData();
                if (udtaData.Length != 0)
                {
                    break;
                }
            }

            if ((makerNoteSegment != null) && (udtaData != null))
            {
                byte[] ifdEntryData = new byte[0];
                int entry = 0;
                int iFDEntry = 0;
                int exIFDTagOffset = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteOrderData = new byte[2];

                //Tiffヘッダの格納とビッグエンディアンの判定
                makerNoteSegment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteOrderData, 0, 2);
                if (BitConverterEx.ToUInt16(byteOrderData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                makerNoteSegment.GetData("ZeroIfd", ref ifdEntryData);
                byte[] byteData = new byte[2];
                Array.Copy(ifdEntryData, 0, byteData, 0, 2);
                entry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                byte[] exifData = makerNoteSegment.GetAllData();
                byte[] tiffData = new byte[exifData.Length - APP1_HEADER];
                Array.Copy(exifData, APP1_HEADER, tiffData, 0, exifData.Length - APP1_HEADER);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData = new byte[2], elementsOffset = new byte[4];
                    Array.Copy(ifdEntryData, 2 + (i * 12), tagData, 0, 2);
                    int pos = 2 + (i * 12) + VALUE_POS;
                    if (BitConverterEx.ToUInt16(tagData, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(ifdEntryData, pos, elementsOffset, 0, 4);
                        exIFDTagOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                        break;
                    }
                }

                // exitのオフセット
                if (exIFDTagOffset != 0)
                {
                    Array.Copy(tiffData, exIFDTagOffset, byteData, 0, 2);
                    iFDEntry = BitConverterEx.ToUInt16(byteData, 0, isLittleEndian);
                    if (iFDEntry != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        if (getExifClipInfo(tiffData, iFDEntry, exIFDTagOffset, ref clipInfo, isLittleEndian))
                        {
                            if (clipInfo.clipOffset != 0 && clipInfo.clipSize != 0)
                            {
                                // getClipImage adds its own fixed start offset to clipOffset
                                // before reading.
                                clipImage = getClipImage(udtaData, clipInfo.clipOffset, clipInfo.clipSize);
                            }
                        }
                    }
                }
            }
            return clipImage;
        }

        #endregion

        #region 内部メソッド

        #region file分割/生成
        /// <summary>
        /// fileを小分け
        /// </summary>
        /// <param name="fileStream">FileStream</param>
        /// <returns>分けたファイル</returns>
        static byte[] readDataDivision(FileStream fileStream)
        {
            // Builds an in-memory copy of the file without the mdat payload: header atoms, the
            // 8-byte mdat header, then everything after mdat. Example: a 1000-byte file with 28
            // header bytes and a 900-byte mdat gives 1000 - 900 + 8 = 108 bytes.
            Console.Out.Write("readDataDivision Start \n");
            int num = 0;
            long flength = fileStream.Length;
            byte[] buffer = new byte[READ_BYTE];

            byte[] returnValue = null;
            // Only the first 1024 bytes, or fewer for a small file, are read here to find the
            // ftyp/wide sizes and the mdat size.
            num = fileStream.Read(buffer, 0, (int)Math.Min(flength, 1024));

            uint ftyp_size = 0;
            uint mdat_size = 0;

            readMovHeader(buffer, ref ftyp_size, ref mdat_size);

            uint mdatHeaderSize = 0;

            // When no mdat follows the header atoms, mdat_size stays 0 and the whole file is
            // copied.
            if (mdat_size != 0)
            {
                // mdatのヘッダサイズ
                mdatHeaderSize = MDAT_SIZE;
            }

            returnValue = new byte[flength - mdat_size + mdatHeaderSize];
            // Copies the header atoms plus the mdat header from this first read; the buffer is
            // then reused by the chunked reads below.
            Array.Copy(buffer, 0, returnValue, 0, ftyp_size + mdatHeaderSize);

            uint index = ftyp_size + mdatHeaderSize;
            // left_size is the file offset where mdat ends; bytes before it are read but not kept.
            uint left_size = ftyp_size + mdat_size;

            // Rewinds so that ReadValue counts from the start of the file.
            fileStream.Seek(0, SeekOrigin.Begin);

            Int64 ReadValue = 0;

            // 分割回数
            List<int> chunkSizes = new List<int>();

            // chunkSizes lists full READ_BYTE chunks and a final remainder. Example: a
            // 250000000-byte file gives 107374182, 107374182 and 35251636.
            for (int i = 0; i < flength / READ_BYTE; i++)
            {
                chunkSizes.Add(READ_BYTE);
            }

            if ((flength % READ_BYTE) > 0)
            {
                chunkSizes.Add((int)(flength % READ_BYTE));
            }

            try
            {
                while (flength > 0)
                {
                    foreach (int chunkSize in chunkSizes)
                    {
                        Console.Out.Write("readDataDivision Read Start... \n");
                        num = fileStream.Read(buffer, 0, (int)Math.Min(chunkSize, flength));
                        Console.Out.Write("readDataDivision Read End \n");
                        ReadValue = ReadValue + num;

                        // Once the running total passes left_size, the part of this chunk that
                        // lies after mdat is copied.
                        if (ReadValue >= left_size)
                        {
                            // temp is the offset in this chunk where mdat ends: num minus the
                            // bytes past left_size, and 0 when the whole chunk lies after it.
                            // Example: num 100, ReadValue 1000 and left_size 950 give temp 50, so
                            // the last 50 bytes are copied.
                            Int64 temp = num - (ReadValue - left_size);

                            if (temp < 0)
                            {
                                temp = 0;
                            }

                            Int64 Length = num - temp;
                            Array.Copy(buffer, temp, returnValue, index, Length);
                            index = index + (uint)Length;
                        }

                        flength = flength - num;

                        if (flength == 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A read error is written to the console and the partly filled array is still
                // returned.
                Console.Out.Write(ex.Message);
            }
            Console.Out.Write("readDataDivision End \n");

            return returnValue;
        }

        /// <summary>
        /// Movファイルのヘッダー情報取得
        /// </summary>
        /// <param name="header">ヘッダー情報</param>
        /// <param name="ftyp_size">ftypサイズ</param>
        /// <param name="mdat_size">mdatサイズ</param>
        private static void readMovHeader(byte[] header, ref uint ftyp_size, ref uint mdat_size)
        {
            // index moves across the header atoms; their sizes are read big-endian.
            uint index = 0;
            bool isLittleEndian = false;

            if (header.Length != 0)
            {
                // Each marker is tried once, in _markers order, at the current index; ftyp and
                // wide advance index, so mdat is found right after them, and atoms in another
                // order are missed.
                foreach (uint markerTag in _markers)
                {
                    int marker = (int)markerTag;

                    if (CompareMarkerCode32(header, index, marker) == true)
                    {
                        switch (marker)
                        {
                            case FTYP_MARKER:
                                {
                                    break;
                                }
                            // mdat ends the walk: its 4-byte size, which includes the 8-byte
                            // header, becomes mdat_size.
                            case MDAT_MARKER:
                                {
                                    byte[] getMdatSize = new byte[MDAT_SIZE / 2];
                                    Array.Copy(header, index, getMdatSize, 0, MDAT_SIZE / 2);

                                    mdat_size = BitConverterEx.ToUInt32(getMdatSize, 0, isLittleEndian);
                                    return;
                                }
                            default:
                                {
                                    // Markers other than wide move on to the next marker; wide
                                    // falls through to add its size like ftyp.
                                    if (marker != WIDE_MARKER)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                        }

                        byte[] ftypSize = new byte[MDAT_SIZE / 2];
                        Array.Copy(header, index, ftypSize, 0, MDAT_SIZE / 2);

                        // ftyp_size accumulates the sizes of ftyp and wide. Example: ftyp 20 and
                        // wide 8 give 28, and mdat is then looked for at offset 28.
                        ftyp_size = ftyp_size + BitConverterEx.ToUInt32(ftypSize, 0, isLittleEndian);
                        index = ftyp_size;
                        continue;
                    }
                }
            }

            return;
        }

        /// <summary>
        /// ファイル分割処理
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="bw">BinaryWriter</param>
        static void writeDataDivision(string fileName, BinaryWriter bw)
        {
            // Copies the whole mdat atom, header included, from fileName into bw, using the same
            // header parsing as readDataDivision.
            Console.Out.Write("writeDataDivision Start \n");
            int num = 0;
            byte[] buffer = new byte[READ_BYTE];

            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // Only ArgumentException is caught here, so an I/O error reaches WriteFile, which
                // then restores the original from the copy.
                try
                {
                    num = fileStream.Read(buffer, 0, (int)Math.Min(fileStream.Length, 1024));

                    uint ftyp_size = 0;
                    uint mdat_size = 0;

                    // ftyp/wideとmdatのサイズ取得
                    readMovHeader(buffer, ref ftyp_size, ref mdat_size);

                    List<int> chunkSizes = new List<int>();

                    // When mdat does not follow ftyp/wide directly, mdat_size is 0, no chunks are
                    // listed and nothing is written.
                    for (int i = 0; i < mdat_size / READ_BYTE; i++)
                    {
                        chunkSizes.Add(READ_BYTE);
                    }

                    if ((mdat_size % READ_BYTE) > 0)
                    {
                        chunkSizes.Add((int)(mdat_size % READ_BYTE));
                    }

                    // mdatの位置へ移動
                    fileStream.Seek(ftyp_size, SeekOrigin.Begin);

                    uint count2 = 1;
                    // The chunk list is walked again if reads return fewer bytes than asked, until
                    // mdat_size bytes in total are written.
                    while (mdat_size > 0)
                    {
                        foreach (int chunkSize in chunkSizes)
                        {
                            num = fileStream.Read(buffer, 0, (int)Math.Min(chunkSize, mdat_size));
                            Console.Out.Write("bw.Write Start count:" + count2 + "\n");

                            bw.Write(buffer, 0, num);
                            Console.Out.Write("bw.Write End \n");
                            count2 = count2 + 1;
                            mdat_size = mdat_size - (uint)num;

                            if (mdat_size == 0)
                            {
                                break;
                            }
                        }
                    }
                }
                catch (ArgumentException)
                {
                    ;
                }
            }
            Console.Out.Write("writeDataDivision End \n");
        }
        #endregion
        #region Udta取得

        /// <summary>
        /// Concatenates all udta segments and, when the length changed, lowers the ud segment's two
        /// 32-bit big-endian size values by difference.
        /// </summary>
        private static byte[] getUdtaChanged(List<Segment> udtaSegments, int difference)
        {

            int totalLength = 0;
            bool isLittleEndian = false;

            foreach (Segment segment in udtaSegments)
            {
                totalLength += segment.GetAllData().Length;
            }

            byte[] data = new byte[totalLength];
            int index = 0;

            foreach (Segment segment in udtaSegments)
            {
                byte[] segmentData = segment.GetAllData();
                Array.Copy(segmentData, 0, data, index, segmentData.Length);
                index += segmentData.Length;
            }

            // Example: difference -10 turns stored values 800 and 792 into 810 and 802.
            if (difference != 0)
            {
                // Without a ud segment the size values are left unchanged.
                Segment udSegment = udtaSegments.Find(delegate(Segment v) { return v.Marker == UD_MARKER; });
                if (udSegment != null)
                {
                    byte[] udData = new byte[0];
                    byte[] results = new byte[MDAT_SIZE / 2];

                    udData = udSegment.GetAllData();

                    // Bytes 0 to 3 and 8 to 11 of the ud segment hold the two values that are
                    // adjusted.
                    Array.Copy(udData, 0, results, 0, MDAT_SIZE / 2);
                    Array.Copy(BitConverterEx.GetBytesInt32(BitConverterEx.ToInt32(results, 0, isLittleEndian) - difference, isLittleEndian), 0, udData, 0, MDAT_SIZE / 2);

                    Array.Copy(udData, 8, results, 0, MDAT_SIZE / 2);
                    Array.Copy(BitConverterEx.GetBytesInt32(BitConverterEx.ToInt32(results, 0, isLittleEndian) - difference, isLittleEndian), 0, udData, 8, MDAT_SIZE / 2);

                    // The patched ud bytes are written over the start of the output, which lines
                    // up because the ud segment is the first one SplitUdta adds.
                    Array.Copy(udData, 0, data, 0, udData.Length);

                }
            }
            return data;
        }

        /// <summary>
        /// Finds tag 0x927c in the Exif IFD at offset, reads its count as the maker note size and
        /// its value as the maker note offset, then checks the maker note for clip entries; false
        /// when the entry is missing, zero or out of range.
        /// </summary>
        private static bool getExifClipInfo(byte[] data, int entry, int offset, ref ClipInfo clipInfo, bool isLittleEndian)
        {
            int makerNoteOffset = 0;
            int makerNoteSize = 0;

            for (int i = 0; i < entry; i++)
            {
                byte[] tagData = new byte[2], elementsOffset = new byte[4];
                Array.Copy(data, offset + 2 + i * 12, tagData, 0, 2);
                if (BitConverterEx.ToUInt16(tagData, 0, isLittleEndian) == 0x927c)
                {
                    byte[] countData = new byte[4];
                    Array.Copy(data, offset + 2 + i * 12 + 4, countData, 0, 4);
                    makerNoteSize = BitConverterEx.ToInt32(countData, 0, isLittleEndian);
                    Array.Copy(data, offset + 2 + i * 12 + VALUE_POS, elementsOffset, 0, 4);
                    makerNoteOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);

                    break;
                }
            }

            if ((makerNoteOffset != 0) && (makerNoteSize != 0))
            {
                // Offsets and sizes come from the file, so a maker note that would run past data
                // returns false instead of being copied.
                if (makerNoteOffset < 0 || makerNoteSize < 0 || makerNoteSize > data.Length - makerNoteOffset)
                {
                    return false;
                }
                byte[] makerNote = new byte[makerNoteSize];
                Array.Copy(data, makerNoteOffset, makerNote, 0, makerNoteSize);
                // makerNoteOffset is passed on so clip positions come out relative to data, not to
                // the maker note copy.
                return getMakerNoteClipInfo(makerNote, ref clipInfo, makerNoteOffset);
            }
            return false;
        }

        /// <summary>
        /// Reads the maker note big-endian: a 4-byte signature, then at offset 8 a 2-byte entry
        /// count followed by 12-byte entries.
        /// </summary>
        private static bool getMakerNoteClipInfo(byte[] data, ref ClipInfo clipInfo, int makerNoteOffset)
        {
            bool result = false;
            int offset = 8;
            bool isLittleEndian = false;

            byte[] byteData = new byte[4];
            Array.Copy(data, 0, byteData, 0, 4);

            var signature = BitConverterEx.ToInt32(byteData, 0, isLittleEndian);
            // Only three fixed signatures are accepted; any other maker note yields no clip info.
            if (signature != 0x5249434F && signature != 0x5269636F && signature != 0x526E6F74)
            {
                return false;
            }

            byte[] entryNum = new byte[2];
            Array.Copy(data, offset, entryNum, 0, 2);

            // The entry count is read once, when the loop starts.
            for (int i = 0, resultEntry = BitConverterEx.ToUInt16(entryNum, 0, isLittleEndian); i < resultEntry; i++)
            {
                byte[] tagData = new byte[2], elementsOffset = new byte[4];
                Array.Copy(data, offset + 2 + i * 12, tagData, 0, 2);

                // Tag bytes are compared directly, which is a big-endian read of tags 0x1004 and
                // 0x1005.
                if (tagData[0] == 0x10 && tagData[1] == 0x04)
                {
                    Array.Copy(data, offset + 2 + i * 12 + VALUE_POS, elementsOffset, 0, 4);
                    clipInfo.clipOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    // clipPosition is where the clip offset value lives within data, used by
                    // setClipOffset to patch it. Example: makerNoteOffset 1000 and entry 3 give
                    // 1000 + 8 + 2 + 36 + 8 = 1054.
                    clipInfo.clipPosition = makerNoteOffset + (offset + 2 + i * 12 + VALUE_POS);
                }
                else if (tagData[0] == 0x10 && tagData[1] == 0x05)
                {
                    Array.Copy(data, offset + 2 + i * 12 + VALUE_POS, elementsOffset, 0, 4);
                    clipInfo.clipSize = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                }
            }

            // Both values must be non-zero; a later duplicate entry overwrites an earlier one.
            if ((clipInfo.clipOffset != 0) && (clipInfo.clipSize != 0))
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Returns the JPEG clip stored at 0x1A + clipOffset in the udta bytes, or null when it is
        /// out of range, lacks an SOI marker or does not decode.
        /// </summary>
        private static System.Drawing.Bitmap getClipImage(byte[] fileData, int clipOffset, int clipSize)
        {
            Bitmap image = null;
            int jpegOffset = 0x1A;

            if (!(fileData.Length > clipOffset))
            {
                return image;
            }

            // Casting to long keeps the sum from overflowing int before the range check; clipSize
            // must be at least 2 for the SOI bytes.
            if (clipOffset < 0 || clipSize < 2 || (long)jpegOffset + clipOffset + clipSize > fileData.Length)
            {
                return image;
            }

            byte[] bytedata = new byte[2];
            Array.Copy(fileData, jpegOffset + clipOffset, bytedata, 0, 2);

            // FF D8 is SOI_MARKER; anything else is not treated as an image.
            if (!(bytedata[0] == 0xff && bytedata[1] == 0xd8))
            {
                return image;
            }

            byte[] bytedata2 = new byte[clipSize];
            Array.Copy(fileData, jpegOffset + clipOffset, bytedata2, 0, clipSize);

            using (MemoryStream ms = new MemoryStream(bytedata2))
            {
                try
                {
                    // The stream is closed here, so the clip is copied into a bitmap that does not
                    // read from it later.
                    using (Bitmap clip = new Bitmap(ms))
                    {
                        image = new Bitmap(clip);
                    }
                    ms.Close();
                    return image;
                }
                catch (Exception ex)
                {
                    Console.Out.Write(ex.Message);
                }
            }
            return image;
        }

        /// <summary>
        /// Finds the clip entry again in the new APP1 block, writes clipOffset - difference into it
        /// big-endian, as getMakerNoteClipInfo reads it, and lets the segment take the patched
        /// bytes.
        /// </summary>
        private static void setClipOffset(ref Segment app1Segment, int difference)
        {
            if (app1Segment != null)
            {
                byte[] exifData = new byte[0];
                int entry = 0;
                int iFDEntry = 0;
                int exIFDTagOffset = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteData = new byte[2];

                //Tiffヘッダの格納とビッグエンディアンの判定
                app1Segment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteData, 0, 2);

                if (BitConverterEx.ToUInt16(byteData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                app1Segment.GetData("ZeroIfd", ref exifData);
                byte[] entryByte = new byte[2];
                Array.Copy(exifData, 0, entryByte, 0, 2);
                entry = BitConverterEx.ToUInt16(entryByte, 0, isLittleEndian);
                byte[] exifDataAll = app1Segment.GetAllData();
                byte[] tiffData = new byte[exifDataAll.Length - APP1_HEADER];
                Array.Copy(exifDataAll, APP1_HEADER, tiffData, 0, exifDataAll.Length - APP1_HEADER);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagByteData = new byte[2], offsetByte = new byte[4];
                    Array.Copy(exifData, 2 + (i * 12), tagByteData, 0, 2);
                    int pos = 2 + (i * 12) + VALUE_POS;

                    if (BitConverterEx.ToUInt16(tagByteData, 0, isLittleEndian) == 0x8769)
                    {
                        Array.Copy(exifData, pos, offsetByte, 0, 4);
                        exIFDTagOffset = BitConverterEx.ToInt32(offsetByte, 0, isLittleEndian);
                        break;
                    }
                }

                // A zero Exif offset or an empty Exif IFD leaves the segment unchanged.
                if (exIFDTagOffset != 0)
                {
                    Array.Copy(tiffData, exIFDTagOffset, entryByte, 0, 2);
                    iFDEntry = BitConverterEx.ToUInt16(entryByte, 0, isLittleEndian);

                    if (iFDEntry != 0)
                    {
                        ClipInfo clipInfo = new ClipInfo();
                        if (getExifClipInfo(tiffData, iFDEntry, exIFDTagOffset, ref clipInfo, isLittleEndian))
                        {
                            if (clipInfo.clipOffset != 0 && clipInfo.clipSize != 0)
                            {
                                // clipPosition is relative to tiffData, which starts APP1_HEADER
                                // bytes into exifDataAll, hence the added APP1_HEADER. Example:
                                // position 1054 is written at 1064.
                                Array.Copy(BitConverterEx.GetBytesInt32(clipInfo.clipOffset - difference, false), 0, exifDataAll, APP1_HEADER + clipInfo.clipPosition, 4);

                                int size_ = 0;
                                // The whole APP1 byte array is handed back to the segment; size_
                                // only satisfies the ref parameter.
                                app1Segment.SetData(exifDataAll, ref size_);
                            }

                        }
                    }
                }
            }

        }

        #endregion
        #region  MODEL/SOFT

        /// <summary>
        /// GPS情報設定
        /// </summary>
        /// <param name="data">Udtaセグメントデータ</param>
        /// <param name="offset">オフセット</param>
        /// <param name="gpsInfo">GPS情報</param>
        /// <param name="isLittleEndian">リトルエンディアン</param>
        private static void getGpsData(byte[] data, int offset, ref GpsInfo gpsInfo, Boolean isLittleEndian)
        {
            string lat_ref = string.Empty;
            string lat = string.Empty;
            string lon_ref = string.Empty;
            string lon = string.Empty;
            int latOffset = 0;
            int lonOffset = 0;
            int gpsMessureOffset = 0;
            int gpsEntry = 0;

            // Reads the GPS IFD at offset in data: a 2-byte count and 12-byte entries, with
            // offsets inside entries counted from the start of data.
            byte[] ifdGpsEntryData = new byte[2];
            //GPSデータ格納
            Array.Copy(data, offset, ifdGpsEntryData, 0, 2);
            // The GPS entry count is read in the TIFF byte order.
            gpsEntry = BitConverterEx.ToUInt16(ifdGpsEntryData, 0, isLittleEndian);
            for (int i = 0; i < gpsEntry; i++)
            {
                byte[] tagData = new byte[2], elementsOffset = new byte[4];
                Array.Copy(data, offset + (2 + (i * 12)), tagData, 0, 2);
                int pos = offset + (2 + (i * 12) + VALUE_POS);
                int gpsTag = BitConverterEx.ToUInt16(tagData, 0, isLittleEndian);
                //緯度参照
                if (gpsTag == 0x0001)
                {
                    // Latitude and longitude refs are short ASCII values stored inside the 4-byte
                    // value field itself, not at an offset.
                    Array.Copy(data, pos, elementsOffset, 0, 4);
                    lat_ref = getLatitudeRef(elementsOffset);
                }
                //緯度
                else if (gpsTag == 0x0002)
                {
                    Array.Copy(data, pos, elementsOffset, 0, 4);
                    latOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                }
                //経度参照
                else if (gpsTag == 0x0003)
                {
                    Array.Copy(data, pos, elementsOffset, 0, 4);
                    lon_ref = getLongitudeRef(elementsOffset);
                }
                //経度
                else if (gpsTag == 0x0004)
                {
                    Array.Copy(data, pos, elementsOffset, 0, 4);
                    lonOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                }
                //測位方式
                else if (gpsTag == 0x0012)
                {
                    Array.Copy(data, pos, elementsOffset, 0, 4);
                    gpsMessureOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                }
            }
            //参照した緯度分秒の格納
            if (latOffset != 0)
            {
                // Latitude and longitude are three rationals of 8 bytes each, so 24 bytes are read
                // from the offset.
                byte[] lat_hms = new byte[24];
                Array.Copy(data, latOffset, lat_hms, 0, 24);
                lat = getLatitude(lat_hms, isLittleEndian);
            }
            //参照した経度分秒
            if (lonOffset != 0)
            {
                byte[] lon_hms = new byte[24];
                Array.Copy(data, lonOffset, lon_hms, 0, 24);
                lon = getLongitude(lon_hms, isLittleEndian);
                // placeInfo is built only when a longitude was found; a latitude alone leaves it
                // empty.
                gpsInfo.placeInfo = getGpsDirection(lat_ref, lat, lon_ref, lon);
            }
            //測位方式
            if (gpsMessureOffset != 0)
            {
                // The positioning method is read as a fixed 32 bytes and cut at the first NUL.
                byte[] messureByte = new byte[32];
                Array.Copy(data, gpsMessureOffset, messureByte, 0, 32);
                gpsInfo.gpsMessureMode = getGPSMessureMode(messureByte);
            }
        }

        #endregion

        #region 日時

        /// <summary>
        /// Scans entry Exif IFD entries at exifOffset for tag 0x9003 and, when its type is 2
        /// (ASCII), reads the 20-byte date at its offset; otherwise returns an empty string.
        /// </summary>
        private static string getDateTime(int entry, byte[] data, int exifOffset, bool isLittleEndian)
        {
            int i = 0, offset = 0, fmt = 0;
            string dateTimeStr = string.Empty;

            for (; i < entry; i++)
            {
                byte[] tagData = new byte[2], offsetData = new byte[4];
                Array.Copy(data, exifOffset + 2 + (i * 12), tagData, 0, 2);

                if (BitConverterEx.ToUInt16(tagData, 0, isLittleEndian) == 0x9003)
                {
                    byte[] fmtData = new byte[2];
                    // The entry's type sits 2 bytes after its tag.
                    Array.Copy(data, exifOffset + 2 + (i * 12) + 2, fmtData, 0, 2);
                    fmt = BitConverterEx.ToUInt16(fmtData, 0, isLittleEndian);

                    Array.Copy(data, exifOffset + 2 + (i * 12) + VALUE_POS, offsetData, 0, 4);
                    offset = BitConverterEx.ToInt32(offsetData, 0, isLittleEndian);

                    break;
                }
            }

            // The date is read only for an entry with type 2 and a non-zero offset.
            if (offset != 0 && fmt == 2)
            {
                // 20 bytes hold yyyy:MM:dd HH:mm:ss plus the closing NUL.
                byte[] dateTimeInf = new byte[20];
                Array.Copy(data, offset, dateTimeInf, 0, 20);
                dateTimeStr = getDateTimeString(dateTimeInf);
            }
            return dateTimeStr;
        }

        #region 各データ編集

        #region GPS情報

        #region 緯度
        /// <summary>
        /// Decodes the 4-byte value as ASCII and cuts it at the first NUL. Example: \0\0X\0 has its
        /// first NUL at index 0, so nothing is removed and the Trim leaves X.
        /// </summary>
        private static string getLatitudeRef(byte[] value)
        {
            string lat_ref = string.Empty;

            if (value != null)
            {
                lat_ref = Encoding.ASCII.GetString(value);

                int index = -1;
                index = lat_ref.IndexOf('\0');

                // index > 0 skips a leading NUL, which Remove would turn into an empty string; the
                // Trim then strips any NULs left at either end.
                if ((0 < index) && (index < lat_ref.Length))
                {
                    lat_ref = lat_ref.Remove(index);
                }
                lat_ref = lat_ref.Trim('\0');
            }

            return lat_ref;
        }

        /// <summary>
        /// 緯度
        /// </summary>
        private static string getLatitude(byte[] value, bool isLittleEndian)
        {
            // Builds degrees, minutes and seconds from three rationals and formats them with the
            // current culture. Example: 35/1, 40/1 and 1234/100 give 35°40' 12.34" with a trailing
            // space.
            string lat = null;

            if (value != null)
            {
                StringBuilder sb = new StringBuilder();

                byte[] numerator = new byte[VALUE_SIZE];
                Array.Copy(value, 0, numerator, 0, VALUE_SIZE);
                byte[] denominator = new byte[VALUE_SIZE];
                Array.Copy(value, 4, denominator, 0, VALUE_SIZE);
                byte[] numerator2 = new byte[VALUE_SIZE];
                Array.Copy(value, 8, numerator2, 0, VALUE_SIZE);
                byte[] denominator2 = new byte[VALUE_SIZE];
                Array.Copy(value, 12, denominator2, 0, VALUE_SIZE);
                byte[] numerator3 = new byte[VALUE_SIZE];
                Array.Copy(value, 16, numerator3, 0, VALUE_SIZE);
                byte[] denominator3 = new byte[VALUE_SIZE];
                Array.Copy(value, 20, denominator3, 0, VALUE_SIZE);

                // A zero denominator gives Infinity or NaN rather than an exception, since the
                // division is done in double.
                double h = (double)BitConverterEx.ToInt32(numerator, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator, 0, isLittleEndian);
                double m = (double)BitConverterEx.ToInt32(numerator2, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator2, 0, isLittleEndian);
                double s = (double)BitConverterEx.ToInt32(numerator3, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator3, 0, isLittleEndian);

                lat = sb.Append(h.ToString()).Append("°").Append(m.ToString()).Append("' ").Append(s.ToString()).Append("\" ").ToString();
            }

            return lat;
        }
        #endregion

        #region 経度

        /// <summary>
        /// 経度参照
        /// </summary>
        private static string getLongitudeRef(byte[] value)
        {
            string lon_ref = string.Empty;

            if (value != null)
            {
                lon_ref = Encoding.ASCII.GetString(value);

                int index = -1;
                index = lon_ref.IndexOf('\0');

                if ((0 < index) && (index < lon_ref.Length))
                {
                    lon_ref = lon_ref.Remove(index);
                }
                lon_ref = lon_ref.Trim('\0');
            }

            return lon_ref;
        }

        /// <summary>
        /// 経度
        /// </summary>
        private static string getLongitude(byte[] value, bool isLittleEndian)
        {
            // Same layout and formatting as getLatitude.
            string lon = null;

            if (value != null)
            {
                StringBuilder sb = new StringBuilder();

                byte[] numerator = new byte[VALUE_SIZE];
                Array.Copy(value, 0, numerator, 0, VALUE_SIZE);
                byte[] denominator = new byte[VALUE_SIZE];
                Array.Copy(value, 4, denominator, 0, VALUE_SIZE);
                byte[] numerator2 = new byte[VALUE_SIZE];
                Array.Copy(value, 8, numerator2, 0, VALUE_SIZE);
                byte[] denominator2 = new byte[VALUE_SIZE];
                Array.Copy(value, 12, denominator2, 0, VALUE_SIZE);
                byte[] numerator3 = new byte[VALUE_SIZE];
                Array.Copy(value, 16, numerator3, 0, VALUE_SIZE);
                byte[] denominator3 = new byte[VALUE_SIZE];
                Array.Copy(value, 20, denominator3, 0, VALUE_SIZE);

                double h = (double)BitConverterEx.ToInt32(numerator, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator, 0, isLittleEndian);
                double m = (double)BitConverterEx.ToInt32(numerator2, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator2, 0, isLittleEndian);
                double s = (double)BitConverterEx.ToInt32(numerator3, 0, isLittleEndian) / (double)BitConverterEx.ToInt32(denominator3, 0, isLittleEndian);

                lon = sb.Append(h.ToString()).Append("°").Append(m.ToString()).Append("' ").Append(s.ToString()).Append("\" ").ToString();
            }

            return lon;
        }
        #endregion

        /// <summary>
        /// GoogleMap連携のための文字列連結
        /// </summary>
        /// <param name="latitudeRef">緯度参照</param>
        /// <param name="latitude">緯度</param>
        /// <param name="longitudeRef">経度参照</param>
        /// <param name="longitude">経度</param>
        /// <returns>連結文字</returns>
        private static string getGpsDirection(string latitudeRef, string latitude, string longitudeRef, string longitude)
        {
            // Produces latRef:lat directly followed by lonRef:lon; lat already ends with a space,
            // which separates the two halves.
            StringBuilder result = new StringBuilder();
            result.Append(latitudeRef).Append(":");
            result.Append(latitude);
            result.Append(longitudeRef).Append(":");
            result.Append(longitude);
            return result.ToString();
        }
        /// <summary>
        /// 測位方式抜出
        /// </summary>
        private static string getGPSMessureMode(byte[] value)
        {
            // Same NUL handling as getLatitudeRef, applied to the 32-byte method value.
            string result = string.Empty;
            if (value != null)
            {
                result = Encoding.ASCII.GetString(value);

                int index = -1;
                index = result.IndexOf('\0');

                if ((0 < index) && (index < result.Length))
                {
                    result = result.Remove(index);
                }
                result = result.Trim('\0');
            }

            return result;
        }
        #endregion


        #region 撮影時刻

        /// <summary>
        /// 日付と時刻
        /// </summary>
        private static string getDateTimeString(byte[] value)
        {
            // The default DateTime is returned, formatted, when value is null or cannot be parsed
            // into six parts.
            DateTime dt;
            dt = new DateTime();

            if (value != null)
            {
                string str = Encoding.ASCII.GetString(value);
                // 最後の\0を削除してからパースする
                str = str.Trim('\0');
                try
                {
                    // A null provider makes ParseExact use the current culture.
                    dt = DateTime.ParseExact(str, "yyyy:MM:dd HH:mm:ss", null);
                }
                catch (FormatException)
                {
                    // The fallback splits on colons and spaces, so values with single-digit fields
                    // that the exact format rejects still give six numbers.
                    string[] datetime = str.Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);

                    // Six parts are needed for year, month, day, hour, minute and second; fewer
                    // keep the default value.
                    if (5 < datetime.Length)
                    {
                        dt = new DateTime(int.Parse(datetime[0]), int.Parse(datetime[1]), int.Parse(datetime[2]), int.Parse(datetime[3]), int.Parse(datetime[4]), int.Parse(datetime[5]));
                    }
                }
            }
            // The result uses the current culture's date format, not the Exif format that was
            // parsed.
            return dt.ToString();
        }

        #endregion
        #endregion
        #region 著作権
        /// <summary>
        /// 著作権情報の判定
        /// </summary>
        /// <param name="value">著作権存在有無</param>
        /// <returns>コピーライト</returns>
        private static string getCopyright(byte[] value)
        {
            // Same NUL trimming as the GPS strings.
            string result = string.Empty;

            if (value != null)
            {
                result = Encoding.ASCII.GetString(value);

                int index = -1;
                index = result.IndexOf('\0');

                if ((0 < index) && (index < result.Length))
                {
                    result = result.Remove(index);
                }
                result = result.Trim('\0');
            }

            return result;
        }

        /// <summary>
        /// Reads the APP1 block from fileName and rewrites, inside its 0th IFD value area, the
        /// software string and the date/time string; the segment is returned and the file is not
        /// written.
        /// </summary>
        private static Segment SetModifyDateAndSoftware(string fileName)
        {
            Segment app1Segment = GetUdtaSegments(SplitMovFile(fileName)).Find(
                delegate(Segment v)
                {
                    return v.Marker == APP1_MARKER;
                }
                );

            if (app1Segment != null)
            {
                byte[] exifData = new byte[0];
                byte[] exifDataValue = new byte[0];
                int entry = 0;
                int dateTimeOffset = 0;
                int softTagOffset = 0;
                int softTagCount = 0;
                bool isLittleEndian = true;
                byte[] tiffHeader = new byte[0];
                byte[] byteData = new byte[2];

                //Tiffヘッダの格納とビッグエンディアンの判定
                app1Segment.GetData("TiffHeader", ref tiffHeader);
                Array.Copy(tiffHeader, 0, byteData, 0, 2);
                if (BitConverterEx.ToUInt16(byteData, 0, BitConverter.IsLittleEndian) == 0x4D4D)
                {
                    isLittleEndian = false;
                }

                app1Segment.GetData("ZeroIfd", ref exifData);
                byte[] bytedata = new byte[2];
                Array.Copy(exifData, 0, bytedata, 0, 2);
                entry = BitConverterEx.ToUInt16(bytedata, 0, isLittleEndian);

                // TiffHeader(8) + ifd(2) + IFD_Prolog(12)×エントリ数 + IFD_Next_Link(4)
                int defaultOffset = 8 + (2 + entry * 12 + 4);

                for (int i = 0; i < entry; i++)
                {
                    byte[] tagData = new byte[2], elementsOffset = new byte[VALUE_SIZE];
                    Array.Copy(exifData, 2 + (i * 12), tagData, 0, 2);
                    int pos = 2 + (i * 12) + VALUE_POS;
                    int tag = BitConverterEx.ToUInt16(tagData, 0, isLittleEndian);
                    // Tag 0x0131 holds the value that receives the software name; tag 0x0132 holds
                    // the one that receives the current date and time.
                    if (tag == 0x0131)
                    {
                        Array.Copy(exifData, pos, elementsOffset, 0, 4);
                        softTagOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                        // The count sits 4 bytes before the value field; it limits how long a
                        // software name may be written.
                        Array.Copy(exifData, pos - 4, elementsOffset, 0, 4);
                        softTagCount = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    }
                    else if (tag == 0x0132)
                    {
                        Array.Copy(exifData, pos, elementsOffset, 0, 4);
                        dateTimeOffset = BitConverterEx.ToInt32(elementsOffset, 0, isLittleEndian);
                    }
                }

                // ZeroIfdValue is the value area after the IFD, so file offsets become indexes by
                // subtracting defaultOffset. Example: 10 entries give 8 + 2 + 120 + 4 = 134, and
                // offset 200 becomes index 66.
                app1Segment.GetData("ZeroIfdValue", ref exifDataValue);

                if (softTagOffset != 0)
                {
                    // 変更を行う時はheaderサイズを引いて計算する
                    softTagOffset = softTagOffset - defaultOffset;
                    // The name is the executing assembly's name, " version" and its version
                    // number, written with a NUL in the system default encoding.
                    string softwareVersion = Assembly.GetExecutingAssembly().GetName().Name + " version" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    byte[] software = new byte[0];
                    software = Encoding.Default.GetBytes(softwareVersion + "\0");

                    // The name is written in place, so it is left unchanged when it is longer than
                    // the stored value.
                    if (software.Length <= softTagCount)
                    {
                        Array.Copy(software, 0, exifDataValue, softTagOffset, software.Length);
                    }
                }

                if (dateTimeOffset != 0)
                {
                    // 変更を行う時はheaderサイズを引いて計算する
                    dateTimeOffset = dateTimeOffset - defaultOffset;
                    // The date is written in the Exif layout, 19 characters plus NUL, over the
                    // existing date value.
                    string nowDateTime = DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss");
                    byte[] dateTime = new byte[0];
                    dateTime = Encoding.Default.GetBytes(nowDateTime + "\0");

                    Array.Copy(dateTime, 0, exifDataValue, dateTimeOffset, dateTime.Length);
                }

                // Field 5 of the segment is replaced with the edited value area.
                app1Segment.SetData(5, exifDataValue);
            }
            return app1Segment;
        }
        #endregion
        #endregion

        #region サムネ

        /// <summary>
        /// サムネール画像をリサイズ
        /// </summary>
        /// <param name="baseSize">元画像</param>
        /// <param name="imageSize">サムネール画像</param>
        /// <returns>リサイズしたサムネール情報</returns>
        private static Size AdjustImageSize(Size baseSize, Size imageSize)
        {
            // Scales imageSize by the smaller of the two ratios so the result fits baseSize and
            // keeps its aspect ratio; smaller images are enlarged. Example: base 160x160 and image
            // 640x480 give ratios 0.25 and 0.333, so 160x120.
            Size setSize = new Size();

            float w_ratio = (float)baseSize.Width / (float)imageSize.Width;
            float h_ratio = (float)baseSize.Height / (float)imageSize.Height;

            //各ratioと各ファイルの情報を使用する。
            if (w_ratio < h_ratio)
            {
                setSize.Width = (int)(w_ratio * imageSize.Width);
                setSize.Height = (int)(w_ratio * imageSize.Height);
            }
            else
            {
                setSize.Width = (int)(h_ratio * imageSize.Width);
                setSize.Height = (int)(h_ratio * imageSize.Height);
            }

            return setSize;
        }

        #endregion

        #endregion

        #region MARKER

        /// <summary>
        /// Four-character atom types as big-endian integers, compared with bytes 4 to 7 of each
        /// atom by CompareMarkerCode32.
        /// </summary>
        private const int FTYP_MARKER = 0x66747970;   // ’ftyp’　タグ
        private const int WIDE_MARKER = 0x77696465;   // ’wide’　タグ
        private const int MDAT_MARKER = 0x6D646174;   // ’mdat’　タグ
        private const int MOOV_MARKER = 0x6D6F6F76;   // ’moov’　タグ
        private const int MVHD_MARKER = 0x6D766864;   // ’mvhd’　タグ
        private const int TRAK_MARKER = 0x7472616B;   // ’trak’　タグ
        private const int FREE_MARKER = 0x66726565;   // ’free’　タグ
        private const int UDTA_MARKER = 0x75647461;   // ’udta’　タグ

        /// <summary>
        /// 16-bit markers that start segments inside the udta atom, compared big-endian by
        /// CompareMarkerCode.
        /// </summary>
        private const int UD_MARKER = 0x7564;         // ’ud’
        private const int APP1_MARKER = 0xFFE1;       // APP1
        private const int APP5_MARKER = 0xFFE5;       // APP5
        private const int SOI_MARKER = 0xFFD8;        // SOI
        private const int DQT_MARKER = 0xFFDB;        // DQT
        private const int SOF0_MARKER = 0xFFC0;       // SOF0
        private const int DHT_MARKER = 0xFFC4;        // DHT
        private const int SOS_MARKER = 0xFFDA;        // SOS
        private const int EOI_MARKER = 0xFFD9;        // EOI

        /// <summary>
        /// The order matters to readMovHeader, which tries ftyp, then wide, then mdat at the
        /// advancing header index; SplitMovFile takes the first match at each position.
        /// </summary>
        private static readonly uint[] _markers = new uint[] 
        { 
            FTYP_MARKER,      // ’ftyp’　タグ
            WIDE_MARKER,      // ’wide’　タグ
            MDAT_MARKER,      // ’mdat’　タグ
            MOOV_MARKER,      // ’moov’　タグ
            MVHD_MARKER,      // ’mvhd’　タグ
            TRAK_MARKER,      // ’trak’　タグ
            TRAK_MARKER,      // ’trak’　タグ
            FREE_MARKER,      // ’free’　タグ
            UDTA_MARKER,      // ’udta’　タグ
        };

        /// <summary>
        /// SplitUdta tries these in order and uses the first match; UD_MARKER comes first, so the
        /// udta type at the start of the atom becomes the ud segment.
        /// </summary>
        private static readonly int[] _markers_udta = new int[]
        {
            UD_MARKER,
            APP1_MARKER,
            SOI_MARKER,
            DQT_MARKER,
            SOF0_MARKER,
            DHT_MARKER,
            SOS_MARKER,
            EOI_MARKER,
            APP5_MARKER,
            SOI_MARKER,
            APP1_MARKER,
            DQT_MARKER,
            SOF0_MARKER,
            DHT_MARKER,
            SOS_MARKER,
            EOI_MARKER
        };

        #endregion
    }
}
