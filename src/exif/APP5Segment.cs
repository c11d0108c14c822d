/*
 * Parses and rebuilds an APP5 metadata segment of a JPEG byte array as an ordered list of keyed
 * SegmentData slices. A fixed 20-byte header is always read first. The segment then takes one of
 * two bodies: a memo body with an entry count, a character code and NUL-separated title and item
 * strings, or a single MultiMedia slice. The body is chosen by the segment number, or in the
 * firstRmeta overloads by whether this is the first "RMETA\0" segment seen through a counter the
 * caller shares. GetMemoData decodes the strings into title/item pairs, and the list-taking
 * SetData re-encodes them and recomputes the size fields.
 */
namespace RALVIRIX.ME2.exif
{
    class APP5Segment
        : Segment
    {
        #region Type・定数・列挙・構造体.
        #region 列挙
        /// <summary>
        /// セグメント情報の各情報のインデックス用
        /// </summary>
        private enum Key
        {
            // 共通
            /// <summary>
            /// マーカ
            /// </summary>
            Marker,
            /// <summary>
            /// サイズ
            /// </summary>
            Size,
            /// <summary>
            /// 識別子
            /// </summary>
            Identifier,
            /// <summary>
            /// バイトオーダー
            /// </summary>
            ByteOrder,
            /// <summary>
            /// メタバージョン
            /// </summary>
            MetaVersion,

            // 1Segment目
            /// <summary>
            /// 当該セグメント番号
            /// </summary>
            SegmentNumber,
            /// <summary>
            /// 次セグメント番号
            /// </summary>
            NextSegmentNumber,
            /// <summary>
            /// データオフセット
            /// </summary>
            DataOffset,

            /// <summary>
            /// メモ件数
            /// </summary>
            EntryNum,
            /// <summary>
            /// 文字コード情報
            /// </summary>
            CharCode,

            /// <summary>
            /// タイトルID情報
            /// </summary>
            TitleID,
            /// <summary>
            /// タイトル長
            /// </summary>
            TitleSize,
            /// <summary>
            /// タイトル
            /// </summary>
            TitleText,

            /// <summary>
            /// 項目ID情報
            /// </summary>
            ItemID,
            /// <summary>
            /// 項目長
            /// </summary>
            ItemSize,
            /// <summary>
            /// 項目
            /// </summary>
            ItemText,

            /// <summary>
            /// 引用元ID情報
            /// </summary>
            RDataID,
            /// <summary>
            /// 引用元長
            /// </summary>
            RDataSize,
            /// <summary>
            /// 引用元
            /// </summary>
            RDataText,

            // 2Segment目
            /// <summary>
            /// MultiMedia情報
            /// </summary>
            MultiMedia,
            /// <summary>
            /// ダミー
            /// </summary>
            Dummy,
        };
        #endregion 列挙

        #region 定数
        /// <summary>
        /// ビッグエンディアンのバイトオーダ("MM").
        /// </summary>
        private const int MOTOROLA_BYTE_ORDER = 0x4D4D;
        #endregion 定数

        #endregion Type・定数・列挙・構造体.

        #region field 変数.
        /// <summary>
        /// LittleEndianフラグ.
        /// </summary>
        private bool _isLittleEndian;

        /// <summary>
        /// ReiconMeta形式判定.
        /// </summary>
        private int _isRmeta;

        /// <summary>
        /// ReiconMeta先頭行判定.
        /// </summary>
        private bool _isFirstRmeta;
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
            // The segment start is kept so seekHead can be moved to the declared segment end after
            // the memo body.
            int head = seekHead;
            int num = 0;

            // セグメントヘッダをセットし、メモ件数を取得する.
            num = CreateSegmentHeader(fileData, ref seekHead);

            // メモ件数が"0"ならば、0Segment目生成
            if (num == 0)
            {
                // num holds the segment number returned by CreateSegmentHeader, and zero selects
                // the memo body. That body can stop early at an unknown ID, so seekHead is then
                // set to head + Size + 2, the declared end, whatever was consumed.
                CreateSegment0Body(fileData, ref seekHead);

                // 次のIDまでシークを移動
                seekHead = head + GetSegmentData((int)Key.Size).GetDataToInt(_isLittleEndian) + 2;
            }
            // メモ件数が"0"以外ならば、1Segment目生成
            else
            {
                // The header takes 20 bytes and the MultiMedia slice takes Size − 18, so this
                // branch also ends at head + Size + 2.
                CreateSegment1Body(fileData, ref seekHead);
            }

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
            int head = seekHead;

            // Reicon Meta形式判定.
            CreateSegmentHeader(fileData, ref seekHead, ref firstRmeta);
            // The header parse has just set _isRmeta and _isFirstRmeta. Only the first "RMETA\0"
            // segment seen while firstRmeta was 0 gets the memo body; later RMETA segments and all
            // others get the MultiMedia body, and the segment number is not looked at.
            if (_isRmeta == 1)
            {
                if (_isFirstRmeta)
                {
                    CreateSegment0Body(fileData, ref seekHead);
                    // 次のIDまでシークを移動
                    seekHead = head + GetSegmentData((int)Key.Size).GetDataToInt(_isLittleEndian) + 2;
                }
                else
                {
                    CreateSegment1Body(fileData, ref seekHead);
                }
            }
            else
            {
                CreateSegment1Body(fileData, ref seekHead);
            }

            return true;
        }

        /// <summary>
        /// メモデータの登録
        /// </summary>
        /// <param name="data">メモデータ</param>
        /// <returns>成功ならtrue</returns>
        public override bool SetData(System.Collections.Generic.List<string[]> data)
        {
            // メモ情報であれば、データリストを更新する.
            if (GetSegmentData((int)Key.SegmentNumber).GetDataToInt(_isLittleEndian) == 0)
            {
                // Only segment 0, the memo segment, is rewritten; other segments keep their parsed
                // slices.
                CreateMemoData(data);
            }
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
            // アプリケーションID・ID多重記録有無・メモ情報有無
            // "RMETA¥0"・0・（先頭行）であれば、データリストを更新する.
            if (GetSegmentData((int)Key.Identifier).GetDataToString(_isLittleEndian) == "RMETA\0" 
                && firstRmeta == 0)
            {
                // Setting firstRmeta to 1 means that, across calls sharing the same counter, only
                // the first RMETA segment receives the memos.
                CreateMemoData(data);
                firstRmeta = 1;
            }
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

            // The whole array becomes one slice with the given key, taken from offset 0, and it is
            // put in place of the old slice with that key.
            SegmentData posData = new SegmentData(data, ref seekPoint, key, data.Length);

            if (posData != null)
            {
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
                // A member name or a numeric string is accepted; any other text throws
                // ArgumentException, which the catch turns into a false return.
                APP5Segment.Key convKey = (APP5Segment.Key)System.Enum.Parse(typeof(APP5Segment.Key), key);
                SegmentData posData = GetSegmentData((int)convKey);
                if (posData != null)
                {
                    // Unlike APP1Segment, the bytes are fetched with the segment's own byte-order
                    // flag.
                    data = posData.GetData(_isLittleEndian);
                    ret = true;
                }
            }
            catch (System.ArgumentException)
            {
            }

            return ret;
        }

        /// <summary>
        /// メモデータの取得
        /// </summary>
        /// <returns>メモデータ</returns>
        public override System.Collections.Generic.List<string[]> GetMemoData()
        {
            System.Collections.Generic.List<string[]> ret = new System.Collections.Generic.List<string[]>();

            int num;
            byte[] titleData;
            byte[] itemData;
            System.Text.Encoding enc;

            // These slices exist only after a memo-body parse. The 8-byte CharCode slice chooses
            // the encoding used for both string lists.
            num = GetSegmentData((int)Key.EntryNum).GetDataToInt(_isLittleEndian);
            titleData = GetSegmentData((int)Key.TitleText).GetData(_isLittleEndian);
            itemData = GetSegmentData((int)Key.ItemText).GetData(_isLittleEndian);
            enc = Encode.GetEncode(GetSegmentData((int)Key.CharCode).GetData(_isLittleEndian));

            string[] titleTexts = GetMemoData(titleData, num, enc);
            string[] itemTexts = GetMemoData(itemData, num, enc);

            for (int i = 0; i < titleTexts.Length; i++)
            {
                // Items are paired with titles by position; when there are fewer items than
                // titles, the extra titles get empty items.
                ret.Add(new string[] { titleTexts[i], i < itemTexts.Length ? itemTexts[i] : string.Empty });
            }
            // Pads with empty pairs so that the result always has num entries. For example, num 3
            // with titles "A\0B\0" and items "x\0" gives [A,x], [B,""], ["",""].
            for (int i = titleTexts.Length; i < num; i++)
            {
                ret.Add(new string[] { string.Empty, string.Empty });
            }
            
            return ret;
        }
        #endregion Public Method
        #region Private Method
        /// <summary>
        /// ヘッダ情報を取得する.
        /// </summary>
        /// <param name="fileData">解析対象データ</param>
        /// <param name="seekHead">解析位置（移動される）</param>
        /// <returns>セグメント番号</returns>
        private int CreateSegmentHeader(byte[] fileData, ref int seekHead)
        {
            // データリストの作成.
            _dataList = new System.Collections.Generic.List<SegmentData>();

            // マーカの取得.
            SegmentData data = new SegmentData(fileData, ref seekHead, (int)Key.Marker, 2);
            _dataList.Add(data);
            // The marker and size are read with the flag false, the big-endian order of JPEG
            // marker and length fields.
            _marker = data.GetDataToInt(false);

            // サイズの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Size, 2);
            _dataList.Add(data);
               
            // 識別子の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Identifier, 6);
            _dataList.Add(data);

            // バイトオーダの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.ByteOrder, 2);
            _dataList.Add(data);
            // Both bytes of "MM" are equal, so the value is 0x4D4D whatever order is requested.
            // Any other mark makes every later read little-endian.
            _isLittleEndian = data.GetDataToInt(System.BitConverter.IsLittleEndian) == MOTOROLA_BYTE_ORDER ? false : true;

            // メタバージョンの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.MetaVersion, 2);
            _dataList.Add(data);

            // セグメント番号の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.SegmentNumber, 2);
            _dataList.Add(data);
            // The segment number is read after the byte order is known, so it follows the
            // segment's own order.
            int segNo = data.GetDataToInt(_isLittleEndian);

            // 次セグメント番号の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.NextSegmentNumber, 2);
            _dataList.Add(data);

            // データオフセットの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.DataOffset, 2);
            _dataList.Add(data);

            return segNo;
        }

        /// <summary>
        /// ヘッダ情報を取得する.
        /// </summary>
        /// <param name="fileData">解析対象データ</param>
        /// <param name="seekHead">解析位置（移動される）</param>
        /// <param name="firstRmeta">メモ情報の有無(0:無し,1:有り)</param>
        /// <returns>セグメント番号</returns>
        private int CreateSegmentHeader(byte[] fileData, ref int seekHead, ref int firstRmeta)
        {
            // Reicon Meta形式判定.
            _isRmeta = 0;

            // データリストの作成.
            _dataList = new System.Collections.Generic.List<SegmentData>();

            // マーカの取得.
            SegmentData data = new SegmentData(fileData, ref seekHead, (int)Key.Marker, 2);
            _dataList.Add(data);
            // This overload builds the same header slices as the other one and also records the
            // RMETA state.
            _marker = data.GetDataToInt(false);

            // サイズの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Size, 2);
            _dataList.Add(data);

            // 識別子の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.Identifier, 6);
            _dataList.Add(data);

            // 識別子
            if (data.GetDataToString(_isLittleEndian) == "RMETA\0")
            {
                // firstRmeta is shared across segments. The first RMETA segment seen while it is 0
                // is marked as the memo segment and sets it to 1, so any later RMETA segment is
                // marked as not first.
                _isRmeta = 1;

                // メモ情報有無
                if (firstRmeta == 0)
                {
                    _isFirstRmeta = true;
                    firstRmeta = 1;
                }
                else
                {
                    _isFirstRmeta = false;
                }
            }

            // バイトオーダの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.ByteOrder, 2);
            _dataList.Add(data);
            // This uses the same byte-order rule as the two-argument header parse.
            _isLittleEndian = data.GetDataToInt(System.BitConverter.IsLittleEndian) == MOTOROLA_BYTE_ORDER ? false : true;

            // メタバージョンの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.MetaVersion, 2);
            _dataList.Add(data);

            // セグメント番号の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.SegmentNumber, 2);
            _dataList.Add(data);
            int segNo = data.GetDataToInt(_isLittleEndian);

            // 次セグメント番号の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.NextSegmentNumber, 2);
            _dataList.Add(data);

            // データオフセットの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.DataOffset, 2);
            _dataList.Add(data);

            return segNo;
        }

        /// <summary>
        /// 1Segment目情報.
        /// </summary>
        /// <param name="fileData">解析対象データ</param>
        /// <param name="seekHead">解析位置（移動される）</param>
        private void CreateSegment0Body(byte[] fileData, ref int seekHead)
        {
            SegmentData data;

            // メモ件数の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.EntryNum, 2);
            // Nothing in the segment header records how long the memo body is, so it is read piece
            // by piece.
            _dataList.Add(data);

            // 文字コード情報の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.CharCode, 8);
            _dataList.Add(data);

            // タイトルID情報の設定.
            data = new SegmentData(fileData, ref seekHead, (int)Key.TitleID, 2);
            _dataList.Add(data);

            // タイトル長の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.TitleSize, 2);
            _dataList.Add(data);
            // TitleSize counts its own 2 bytes, so the text is 2 bytes shorter: a TitleSize of 16
            // leaves 14 text bytes.
            int titleLen = data.GetDataToInt(_isLittleEndian) - 2;

            // タイトルの取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.TitleText, titleLen);
            _dataList.Add(data);

            // 項目ID情報の設定.
            data = new SegmentData(fileData, ref seekHead, (int)Key.ItemID, 2);
            _dataList.Add(data);

            // 項目長の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.ItemSize, 2);
            _dataList.Add(data);
            // ItemSize likewise counts its own 2 bytes.
            int itemLen = data.GetDataToInt(_isLittleEndian) - 2;

            // 項目の取得.
            data = new SegmentData(fileData, ref seekHead, (int)Key.ItemText, itemLen);
            _dataList.Add(data);

            // Any ID blocks after the item text are read next, until ID 0, an unknown ID or the
            // end of the data.
            CreateSegment0BodySub(fileData, ref seekHead);
        }

        /// <summary>
        /// 1Segment目情報の追加データ情報.
        /// </summary>
        /// <param name="fileData">解析対象データ</param>
        /// <param name="seekHead">解析位置（移動される）</param>
        private void CreateSegment0BodySub(byte[] fileData, ref int seekHead)
        {
            bool loop = true;

            // The loop runs while bytes remain; & evaluates both operands, which makes no
            // difference here.
            while ((seekHead < fileData.Length) & loop)
            {
                // ID情報を取得.
                SegmentData data = new SegmentData(fileData, ref seekHead, (int)Key.Dummy, 2);
                // Each block starts with a 2-byte ID read in the segment's byte order.
                int id = data.GetDataToInt(_isLittleEndian);

                switch (id)
                {
                    case 0:
                        // 引用元以降情報がない場合.
                        _dataList.Add(data);
                        // ID 0 is stored and ends the scan.
                        loop = false;
                        break;
                    case 0x0003:
                        // その他のIDの場合.
                        _dataList.Add(data);

                        // データ長を取得.
                        data = new SegmentData(fileData, ref seekHead, (int)Key.Dummy, 2);
                        // Blocks with ID 0x0003 are kept as three Dummy slices: ID, length and
                        // data. The length counts its own 2 bytes, so 2 is subtracted.
                        int num = data.GetDataToInt(_isLittleEndian) - 2;
                        _dataList.Add(data);

                        // データを取得.
                        data = new SegmentData(fileData, ref seekHead, (int)Key.Dummy, num);
                        _dataList.Add(data);
                        break;
                    case 0x0010:
                        // 引用元IDを設定する場合.
                        data.Key = (int)Key.RDataID;
                        // The ID slice, first read as Dummy, is re-keyed to RDataID so that it and
                        // the following RDataSize and RDataText slices can be looked up by key.
                        _dataList.Add(data);

                        // 引用元長を取得.
                        data = new SegmentData(fileData, ref seekHead, (int)Key.RDataSize, 2);
                        num = data.GetDataToInt(_isLittleEndian) - 2;

                        _dataList.Add(data);

                        // 引用元を取得.
                        data = new SegmentData(fileData, ref seekHead, (int)Key.RDataText, num);
                        _dataList.Add(data);
                        break;
                    default:
                        // Any other ID ends the scan without storing its 2 bytes. seekHead has
                        // already moved past them, and SetData then jumps to the segment end
                        // anyway.
                        loop = false;
                        break;
                }
            }
        }

        /// <summary>
        /// 2Segment目情報.
        /// </summary>
        /// <param name="fileData">解析対象データ</param>
        /// <param name="seekHead">解析位置（移動される）</param>
        private void CreateSegment1Body(byte[] fileData, ref int seekHead)
        {
            SegmentData data;

            // MultiMedia情報の取得.
            ushort num = (ushort)GetSegmentData((int)Key.Size).GetDataToInt(_isLittleEndian);
            // Size covers itself and the 16 header bytes that follow it, so Size − 18 is the
            // payload: a Size of 256 gives 238 bytes. In ushort arithmetic, a Size below 18 wraps
            // to a large length.
            num -= (ushort)18;
            data = new SegmentData(fileData, ref seekHead, (int)Key.MultiMedia, num);
            _dataList.Add(data);
        }

        /// <summary>
        /// 文字列情報への変換.
        /// </summary>
        /// <param name="data">データ</param>
        /// <param name="num">データ数</param>
        /// <param name="enc">変換に使用するエンコーダ</param>
        /// <returns>結果</returns>
        private string[] GetMemoData(byte[] data, int num, System.Text.Encoding enc)
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            int idx = 0;
            int size = 0;
            int cnt = 0;

            // Reads at most num strings; each one ends at a NUL byte or at the end of the data,
            // and empty data gives an empty array.
            while (cnt < num && idx < data.Length)
            {
                while (idx + size < data.Length && data[idx + size] != 0x00)
                {
                    size++;
                }

                byte[] tmp = new byte[size];
                System.Array.Copy(data, idx, tmp, 0, size);
                list.Add(enc.GetString(tmp));

                // Adding size + 1 steps over the NUL, and two NULs in a row yield an empty string.
                // For example, "AB\0\0C" with num 3 gives "AB", "", "C".
                idx += size + 1;
                size = 0;
                cnt++;
            }

            return list.ToArray();
        }

        /// <summary>
        /// APP5セグメント情報の作成（データ登録用）.
        /// </summary>
        /// <param name="memos">メモデータ</param>
        private void CreateMemoData(System.Collections.Generic.List<string[]> memos)
        {
            // The encoding comes from the CharCode slice of a memo-body parse, so this must run on
            // a segment parsed as the memo segment.
            System.Text.Encoding encode = Encode.GetEncode(GetSegmentData((int)Key.CharCode).GetData(_isLittleEndian));
            byte[] titleData = new byte[0];
            byte[] itemData = new byte[0];
            byte[] tmp;
            SegmentData data;
            int length = 0;
            int ptr = 0;
            byte[] endMarker = new byte[] { 0x00 };
            int len = 0;

            // Each memo needs at least two elements. Titles and items go into separate buffers,
            // each string followed by a NUL: [["AB","c"]] in a one-byte encoding gives titleData
            // "AB\0" (3 bytes) and itemData "c\0" (2 bytes).
            memos.ForEach(delegate(string[] v)
            {
                tmp = encode.GetBytes(v[0]);
                len = titleData.Length;
                System.Array.Resize(ref titleData, len + tmp.Length + endMarker.Length);
                System.Array.Copy(tmp, 0, titleData, len, tmp.Length);
                System.Array.Copy(endMarker, 0, titleData, len + tmp.Length, endMarker.Length);

                tmp = encode.GetBytes(v[1]);
                len = itemData.Length;
                System.Array.Resize(ref itemData, len + tmp.Length + endMarker.Length);
                System.Array.Copy(tmp, 0, itemData, len, tmp.Length);
                System.Array.Copy(endMarker, 0, itemData, len + tmp.Length, endMarker.Length);
            });

            // SIZE登録
            tmp = BitConverterEx.GetBytes((ushort)(titleData.Length + 2), _isLittleEndian);
            // Size fields count their own 2 bytes, so the example above stores a TitleSize of 5
            // and an ItemSize of 4.
            data = new SegmentData(tmp, ref ptr, (int)Key.TitleSize, 2);
            ReplaceSegmentData((int)Key.TitleSize, data);
            // ptr is reset before each new slice, because each SegmentData call moves it past the
            // bytes it took.
            ptr = 0;

            //TEXT登録
            data = new SegmentData(titleData, ref ptr, (int)Key.TitleText, titleData.Length);
            ReplaceSegmentData((int)Key.TitleText, data);
            ptr = 0;

            // SIZE登録
            tmp = BitConverterEx.GetBytes((ushort)(itemData.Length + 2), _isLittleEndian);
            data = new SegmentData(tmp, ref ptr, (int)Key.ItemSize, 2);
            ReplaceSegmentData((int)Key.ItemSize, data);
            ptr = 0;

            //TEXT登録
            data = new SegmentData(itemData, ref ptr, (int)Key.ItemText, itemData.Length);
            ReplaceSegmentData((int)Key.ItemText, data);
            ptr = 0;

            foreach (SegmentData tmpData in _dataList)
            {
                // Key 0 is Marker, so the total covers every slice except the 2-byte marker,
                // including the Size slice's own 2 bytes. The new title and item slices are
                // already in place when this sum is taken.
                length += tmpData.Key == 0 ? 0 : tmpData.Size;
            }
            // The cast keeps only the low 16 bits of a total above 65535.
            tmp = BitConverterEx.GetBytes((ushort)length, _isLittleEndian);
            data = new SegmentData(tmp, ref ptr, (int)Key.Size, 2);
            ReplaceSegmentData((int)Key.Size, data);
        }
        #endregion Private Method

        #region セグメント操作メソッド.
        /// <summary>
        /// セグメントの更新.
        /// </summary>
        /// <param name="key">セグメント位置</param>
        /// <param name="data">セグメント情報</param>
        private void ReplaceSegmentData(int key, SegmentData data)
        {
            int index = GetSegmentDataIndex(key);
            // Replacing at the same index keeps the slice order of the parsed segment.
            _dataList.RemoveAt(index);
            _dataList.Insert(index, data);
        }
        #endregion セグメント操作メソッド.
        #endregion Method.
    }
}
