/*
 * Parses the APP1 Exif segment of a JPEG byte array into an ordered list of keyed SegmentData
 * slices, so that each part can be read back or swapped out by key. SetData walks the bytes once.
 * CreateSegmentHeader takes the marker, the size and the Exif identifier. CreateSegmentBody
 * follows the TIFF header, the 0th IFD, the 1st IFD and the image strip it points to.
 * CreateSegmentDummy then takes whatever is left up to the declared segment end. The byte order
 * found in the TIFF header is kept in _isLittleEndian and used for every later read inside the
 * IFDs, while memo and movie calls are accepted but do nothing here.
 */
namespace RALVIRIX.ME2.exif
{
    class APP1Segment
        : Segment
    {
        #region Type・定数・列挙・構造体.
        #region 列挙
        /// <summary>
        /// Each member is the Key given to one SegmentData slice. GetData turns a caller's string
        /// into this enum by name with Enum.Parse, so renaming a member changes the string callers
        /// must pass.
        /// </summary>
        private enum Key
        {
            Marker,
            Size,
            ExifIdentifier,
            TiffHeader,
            ZeroIfd,
            ZeroIfdValue,
            FirstIfd,
            FirstIfdValue,
            FirstIfdImage,
            Dummy,
        };
        #endregion 列挙

        #region 定数
        /// <summary>
        /// These are offsets inside one 12-byte TIFF IFD entry: the tag fills the first 2 bytes,
        /// and the 4-byte value field starts at byte 8, after the 2-byte type and the 4-byte count.
        /// </summary>
        private const int ENTRY_SIZE = 2;
        private const int VALUE_SIZE = 4;
        private const int VALUE_POS = 8;

        /// <summary>
        /// IFDエントリ1件のサイズ.
        /// </summary>
        private const int IFD_ENTRY_SIZE = 12;

        /// <summary>
        /// Exif識別子("Exif").
        /// </summary>
        private const int EXIF_IDENTIFIER = 0x45786966;

        /// <summary>
        /// ビッグエンディアンのバイトオーダ("MM").
        /// </summary>
        private const int MOTOROLA_BYTE_ORDER = 0x4D4D;

        /// <summary>
        /// StripOffsetsタグ.
        /// </summary>
        private const int STRIP_OFFSETS_TAG = 0x0201;

        /// <summary>
        /// StripByteCountsタグ.
        /// </summary>
        private const int STRIP_BYTE_COUNTS_TAG = 0x0202;
        #endregion 定数

        #endregion Type・定数・列挙・構造体.

        #region field 変数.
        /// <summary>
        /// セグメント先頭の位置.
        /// </summary>
        private int segmentBodyPos;

        /// <summary>
        /// LittleEndianフラグ.
        /// </summary>
        private bool _isLittleEndian;
        #endregion field 変数.
        #region Method.
        #region Public Method
        /// <summary>
        /// セグメントの取得
        /// </summary>
        /// <param name="fileData">対象全体データ</param>
        /// <param name="seekHead">対象エリアの先頭<br />
        /// (省略すると全体データの先頭)</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(byte[] fileData, ref int seekHead)
        {
            int firstPos; // 今Headのある位置.

            // The segment start is kept so that CreateSegmentDummy can compare how far the parse
            // reached with the declared segment length.
            firstPos = seekHead;

            // セグメントヘッダをセット
            if (CreateSegmentHeader(fileData, ref seekHead))
            {
                // The body is only parsed when the identifier check passes. Otherwise everything
                // after the size field is taken by the Dummy slice below.
                CreateSegmentBody(fileData, ref seekHead);
            }

            // ダミーがあれば
            CreateSegmentDummy(fileData, ref seekHead, firstPos);

            // Always reports success; a segment without the Exif identifier is still kept as
            // marker, size and one Dummy slice.
            return true;
        }

        /// <summary>
        /// セグメントの取得
        /// </summary>
        /// <param name="fileData">対象全体データ</param>
        /// <param name="seekHead">対象エリアの先頭<br />
        /// (省略すると全体データの先頭)</param>
        /// <param name="firstRmeta">メモ情報の有無(0:無し,1:有り)</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(byte[] fileData, ref int seekHead, ref int firstRmeta)
        {
            int firstPos; // 今Headのある位置.

            // This runs the same parse as the two-argument overload; firstRmeta is neither read
            // nor changed.
            firstPos = seekHead;

            // セグメントヘッダをセット
            if (CreateSegmentHeader(fileData, ref seekHead))
            {
                CreateSegmentBody(fileData, ref seekHead);
            }

            // ダミーがあれば
            CreateSegmentDummy(fileData, ref seekHead, firstPos);

            return true;
        }

        /// <summary>
        /// メモデータの登録
        /// </summary>
        /// <param name="data">メモデータ</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(System.Collections.Generic.List<string[]> data)
        {
            // This segment has no place for memo data, so both list-taking overloads accept the
            // call and change nothing.
            return true;
        }

        /// <summary>
        /// メモデータの登録
        /// </summary>
        /// <param name="data">メモデータ</param>
        /// <param name="firstRmeta">メモ情報の有無(0:無し,1:有り)</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(System.Collections.Generic.List<string[]> data, ref int firstRmeta)
        {
            return true;
        }

        /// <summary>
        /// データの登録
        /// </summary>
        /// <param name="key">登録対象</param>
        /// <param name="data">データ</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(int key, byte[] data)
        {
            bool ret = false;

            // 検索ポインタ.
            int seekPoint = 0;

            // The whole array becomes one slice with the given key, taken from offset 0.
            SegmentData posData = new SegmentData(data, ref seekPoint, key, data.Length);

            if (posData != null)
            {
                // The slice is put at the index of the old slice with the same key, so the list
                // keeps its file order.
                ReplaceSegmentData(key, posData);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// セグメントの取得
        /// </summary>
        /// <param name="fileData">対象全体データ</param>
        /// <param name="seekHead">対象エリアの先頭</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetDataMov(byte[] fileData, ref int seekHead)
        {
            // Movie data is not handled by this segment type, so both SetDataMov overloads report
            // failure.
            return false;
        }

        /// <summary>
        /// メモデータの登録
        /// </summary>
        /// <param name="data">メモデータ</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetDataMov(int key, byte[] data)
        {
            return false;
        }

        /// <summary>
        /// データの取得
        /// </summary>
        /// <param name="key">対象</param>
        /// <param name="data">対象データ格納(ここに出力される)</param>
        /// <returns>成功ならtrue</returns>
        public override bool GetData(string key, ref byte[] data)
        {
            bool ret = false;

            // キーが存在しない場合はfalse
            try
            {
                // Enum.Parse accepts a member name or a numeric string. Any other text throws
                // ArgumentException, and the catch turns that into a false return with data
                // unchanged.
                APP1Segment.Key convKey = (APP1Segment.Key)System.Enum.Parse(typeof(APP1Segment.Key), key);
                SegmentData posData = GetSegmentData((int)convKey);
                if (posData != null)
                {
                    // The bytes are fetched with the flag false, not with _isLittleEndian as in
                    // APP5Segment.
                    data = posData.GetData(false);
                    ret = true;
                }
            }
            catch (System.ArgumentException)
            {
            }

            return ret;
        }

        /// <summary>
        /// メモデータの取得のインタフェース
        /// </summary>
        /// <returns>null</returns>
        public override System.Collections.Generic.List<string[]> GetMemoData()
        {
            // There are no memo entries here, so callers get null rather than an empty list.
            return null;
        }
        #endregion Public Method
        #region Private Method
        /// <summary>
        /// セグメントの取得
        /// </summary>
        /// <param name="fileData">対象全体データ</param>
        /// <param name="seekHead">対象エリアの先頭</param>
        /// <returns>成功ならtrue</returns>
        private bool CreateSegmentHeader(byte[] fileData, ref int seekHead)
        {
            SegmentData data;
            bool ret = true;

            // データリストの作成.
            _dataList = new System.Collections.Generic.List<SegmentData>();

            // マーカの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Marker, 2);
            // The list is rebuilt on every parse, so parsing again discards all earlier slices.
            _dataList.Add(data);
            // The marker and the size are read with the flag false, which elsewhere selects
            // big-endian; this matches the fixed byte order of JPEG marker and length fields.
            _marker = data.GetDataToInt(false);

            // サイズの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Size, 2);
            _dataList.Add(data);

            // 識別子のチェック.
            byte[] identifier = new byte[4];
            // The four identifier bytes are peeked without moving seekHead, so a mismatch leaves
            // the position right after the size field.
            System.Array.Copy(fileData, seekHead, identifier, 0, 4);

            if (BitConverterEx.ToInt32(identifier, 0, false) == EXIF_IDENTIFIER)
            {
                // 識別子,パディングの取得.
                data = new SegmentData(fileData, ref seekHead, (int)Key.ExifIdentifier, 6);
                // The six bytes are the four identifier bytes plus two padding bytes; the TIFF
                // header starts right after them.
                _dataList.Add(data);
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// セグメントボディの作成.
        /// </summary>
        /// <param name="fileData">ファイルデータ</param>
        /// <param name="seekHead">確認位置</param>
        private void CreateSegmentBody(byte[] fileData, ref int seekHead)
        {
            SegmentData sd;

            int num = 0;
            int next = 0;

            // セグメントボディの先頭位置を設定.
            segmentBodyPos = seekHead;

            // TiffHeaderの先頭位置を設定.
            sd = new SegmentData(fileData, ref seekHead, (int)Key.TiffHeader, 8);
            // segmentBodyPos, set just above to the start of the TIFF header, is the base of every
            // TIFF offset. It is added back whenever such an offset is turned into an index into
            // fileData.
            _dataList.Add(sd);

            // バイトオーダの判定.
            byte[] tiffHeader = sd.GetData(false);
            byte[] byteOrder = new byte[2];
            System.Array.Copy(tiffHeader, 0, byteOrder, 0, 2);
            // Both bytes of "MM" are equal, so ToInt16 gives 0x4D4D on any platform. Any other
            // order mark, such as "II", is treated as little-endian.
            _isLittleEndian = System.BitConverter.ToInt16(byteOrder, 0) != MOTOROLA_BYTE_ORDER;


            // ZeroIfdエントリ件数の取得.
            byte[] data = new byte[2];
            System.Array.Copy(fileData, seekHead, data, 0, 2);
            // The entry count is peeked without moving seekHead, so the whole IFD can be taken as
            // one slice below.
            num = BitConverterEx.ToUInt16(data, 0, _isLittleEndian);

            // ZeroIfdの先頭位置を取得.
            sd = new SegmentData(fileData, ref seekHead, (int)Key.ZeroIfd, (num * IFD_ENTRY_SIZE) + 2 + 4);
            // The IFD length is the 2-byte count, 12 bytes per entry and the 4-byte offset of the
            // next IFD; with 10 entries that is 2 + 120 + 4 = 126 bytes.
            _dataList.Add(sd);

            data = new byte[4];
            // seekHead now sits just past the IFD, so its last four bytes hold the TIFF offset of
            // the 1st IFD; a value of zero means there is none.
            System.Array.Copy(fileData, seekHead - 4, data, 0, 4);
            next = BitConverterEx.ToInt32(data, 0, _isLittleEndian);

            // 1番目のIFD部があるかどうか判定.
            if (next != 0)
            {
                // 続きの位置を計算.
                next -= seekHead;

                // ZeroIfdValueの先頭位置を設定.
                sd = new SegmentData(fileData, ref seekHead, (int)Key.ZeroIfdValue, next + segmentBodyPos);
                // This slice runs from the end of the 0th IFD to the 1st IFD. With segmentBodyPos
                // 12 and seekHead 146, a next of 512 becomes 366; adding 12 gives a 378-byte slice
                // ending at 524, which is 12 + 512.
                _dataList.Add(sd);

                // 1番目のエリアエントリ件数の取得.
                data = new byte[2];
                System.Array.Copy(fileData, seekHead, data, 0, 2);
                num = BitConverterEx.ToUInt16(data, 0, _isLittleEndian);

                // 1番目のIFDの先頭位置を取得.
                sd = new SegmentData(fileData, ref seekHead, (int)Key.FirstIfd, (num * IFD_ENTRY_SIZE) + 2 + 4);
                // The 1st IFD is sized with the same count + 12 per entry + 4 rule as the 0th IFD.
                _dataList.Add(sd);

                // 静止画像の開始位置とサイズを取得.
                int offset = 0;
                int size = 0;

                // Scans the 1st IFD entries for the strip offset and the byte count; both stay 0
                // when their tags are absent.
                getIfdImageInfo(sd, num, ref offset, ref size);

                // オフセットにセグメントの先頭位置を加算する.
                offset += segmentBodyPos;

                // 1番目のIFDの値を取得.
                if (offset > seekHead)
                {
                    // Only reached when the image starts past the end of the 1st IFD. The gap
                    // between them is kept as FirstIfdValue: with offset 300 and seekHead 260, it
                    // is 40 bytes.
                    int len = offset - seekHead;
                    sd = new SegmentData(fileData, ref seekHead, (int)Key.FirstIfdValue, len);
                    _dataList.Add(sd);
                }

                // 静止画データの先頭位置を設定.
                sd = new SegmentData(fileData, ref seekHead, (int)Key.FirstIfdImage, size);
                // The image slice always starts at the current position and takes the
                // StripByteCounts length, even when offset lies before seekHead.
                _dataList.Add(sd);
            }
        }

        /// <summary>
        /// セグメント情報.
        /// </summary>
        /// <param name="fileData">ファイルデータ</param>
        /// <param name="seekHead">確認位置</param>
        /// <param name="head">セグメントボディの先頭位置</param>
        private void CreateSegmentDummy(byte[] fileData, ref int seekHead, int head)
        {
            SegmentData sd;

            // セグメントのバイト数を取得.
            int plen = GetSegmentData((int)Key.Size).GetDataToInt(false) + 2;
            // Size counts its own two bytes but not the 2-byte marker, so head + Size + 2 is the
            // segment end. With head 2 and Size 4096 the end is 4100, and a parse that stopped at
            // 3000 leaves a 1100-byte Dummy slice.
            if (head + plen > seekHead)
            {
                int len = head + plen - seekHead;
                sd = new SegmentData(fileData, ref seekHead, (int)Key.Dummy, len);
                _dataList.Add(sd);
            }
        }

        /// <summary>
        /// ifdイメージ情報.
        /// </summary>
        /// <param name="sd">SegmentData</param>
        /// <param name="entry">エントリ数</param>
        /// <param name="offset">オフセット位置</param>
        /// <param name="size">イメージサイズ</param>
        private void getIfdImageInfo(SegmentData sd, int entry, ref int offset, ref int size)
        {
            byte[] ifd = sd.GetData(false);

            // 静止画像の開始位置とサイズを取得
            for (int i = 0; i < entry; i++)
            {
                // タグIDを取得.
                byte[] tagid = new byte[ENTRY_SIZE];
                byte[] value = new byte[VALUE_SIZE];
                // Entry i starts after the 2-byte count, at 2 + 12·i. For i = 3 the tag is read at
                // 38 and the value field at 46.
                System.Array.Copy(ifd, 2 + i * IFD_ENTRY_SIZE, tagid, 0, ENTRY_SIZE);
                int tid = BitConverterEx.ToUInt16(tagid, 0, _isLittleEndian);
                int valuePos = 2 + i * IFD_ENTRY_SIZE + VALUE_POS;

                if (tid == STRIP_OFFSETS_TAG)
                {
                    System.Array.Copy(ifd, valuePos, value, 0, VALUE_SIZE);
                    // The four value bytes are read as one 32-bit number in the segment's byte
                    // order; if a tag repeats, the last entry wins.
                    offset = BitConverterEx.ToInt32(value, 0, _isLittleEndian);
                }
                else if (tid == STRIP_BYTE_COUNTS_TAG)
                {
                    System.Array.Copy(ifd, valuePos, value, 0, VALUE_SIZE);
                    size = BitConverterEx.ToInt32(value, 0, _isLittleEndian);
                }
            }
        }

        /// <summary>
        /// セグメントの更新.
        /// </summary>
        /// <param name="key">セグメント位置</param>
        /// <param name="data">セグメント情報</param>
        private void ReplaceSegmentData(int key, SegmentData data)
        {
            int index = GetSegmentDataIndex(key);
            // Removing and inserting at the same index leaves every other slice in place, so the
            // list order still follows the file layout.
            _dataList.RemoveAt(index);
            _dataList.Insert(index, data);
        }
        #endregion Private Method
        #endregion Method.
    }
}
