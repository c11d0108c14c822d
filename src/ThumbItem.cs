/*
 * Draws one thumbnail tile and hit-tests it. Draw lays out the tile's rectangles from a top-left
 * point, then paints the background, file name and status icons, and paints the picture only once
 * it is loaded. DrawThumbAndIcon is the call that loads: when the tile is not loaded it refreshes
 * Data from the movie or JPEG reader, then loads and paints the bitmap and icons into the
 * rectangles left by the last Draw. GetItemInfo hit-tests against those same rectangles, so Draw
 * must run first for a position to take effect. SetIsLoadFalse makes the next DrawThumbAndIcon
 * reload both Data and the bitmap.
 */
using System;
using System.Drawing;
using System.IO;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2.Properties;
namespace RALVIRIX.ME2.src {
    /// <summary>
    /// サムネイルの１個分を管理するクラス
    /// </summary>
    public class ThumbItem {
        /// <summary>
        /// サムネイルから渡された情報を格納
        /// </summary>
        private MemoData _data = new MemoData();

        /// <summary>
        /// Lock状態かどうかを返す/セットする
        /// ここがTrueの間処理をしない
        /// </summary>
        private bool _lock = false;
        /// <summary>
        /// This class only clears it, at the end of DrawThumbAndIcon; nothing here reads it.
        /// </summary>
        public bool Lock {
            get { return _lock; }
            set { _lock = value; }
        }

        /// <summary>
        /// サムネイルに紐付けられた画像情報を返す/セットする
        /// </summary>
        public MemoData Data {
            get { return _data; }
            // DrawThumbAndIcon replaces it with freshly read data whenever the tile is not yet
            // loaded.
            set { _data = value; }
        }


        /// <summary>
        /// Offsets only the base rectangle from the position passed to Draw; the other rectangles
        /// are placed from that position directly.
        /// </summary>
        readonly Point _margin = new Point(2, 2);
        /// <summary>
        /// Only X and Y change, in SetDrawPosition; sizes stay fixed, and GetItemInfo tests against
        /// the last positions set.
        /// </summary>
        Rectangle _baseRect  = new Rectangle(0, 0, 170, 220);
        Rectangle _thumbRect = new Rectangle(0, 10, 150, 150);
        /// <summary>
        /// The three icons sit in one row 30 pixels under the thumbnail area, at different X
        /// offsets from its right edge.
        /// </summary>
        Rectangle _gpsIconRect = new Rectangle(0, 0, 17, 17);
        Rectangle _clipIconRect = new Rectangle(0, 0, 17, 17);
        Rectangle _memoIconRect = new Rectangle(0, 0, 17, 17);
        Rectangle _fileNameRect = new Rectangle(0, 0, 150, 20);
        /// <summary>
        /// This item owns it: it is disposed before a reload replaces it, and it is null until a
        /// load succeeds.
        /// </summary>
        Bitmap _thumbnail;

        private bool _isSelected;

        /// <summary>
        /// DrawThumbnail sets it after a load attempt, including one whose file could not be
        /// opened; only SetIsLoadFalse clears it.
        /// </summary>
        private bool _isLoad;

        public bool IsSelected {
            get { return _isSelected; }
            set { _isSelected = value; }
        }

        /// <summary>
        /// 一回でもロードしたかどうかを返す
        /// </summary>
        public bool IsLoad {
            get { return _isLoad; }
        }

        /// <summary>
        /// Forces the next DrawThumbAndIcon to reread Data and the bitmap; until then Draw paints
        /// no picture.
        /// </summary>
        public void SetIsLoadFalse() {
            _isLoad = false;
        }

        /// <summary>
        /// 描画メソッド
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pos"></param>
        /// <param name="font"></param>
        public void Draw(Graphics g, Point pos, Font font) {
            Brush fill = Brushes.White;
            // GetFileNameDrawPos shortens this in place so it fits the file name strip.
            string fileName = Path.GetFileName(Data.FullPath);

            //SetDrawPosition内でそれぞれの座標を計算
            SetDrawPosition(pos);
            //ファイル名の描画座標計算
           Point fileNameDrawPos = GetFileNameDrawPos(g, font, ref fileName);

            //クリック
            if (_isSelected)
                fill = Brushes.Pink;
            //四角形を塗りつぶし
            g.FillRectangle(fill, _baseRect);
            // Gray fills the thumbnail area before the picture, so it shows around letterboxed
            // images and while nothing is loaded.
            g.FillRectangle(Brushes.LightGray, _thumbRect);
            if (_isLoad) {
                //画像を描画
                DrawThumbnail(g);
            }
            // Painted after the picture; the strip begins where the thumbnail area ends, 160
            // pixels below pos.
            g.FillRectangle(Brushes.White, _fileNameRect);
            //ファイル名描画
            g.DrawString(fileName, font, Brushes.Black, fileNameDrawPos);
            //アイコン描画
            DrawIcon(g);
        }

        /// <summary>
        /// Loads if needed and paints only the picture and icons, without recomputing positions or
        /// the background, so it relies on rectangles from an earlier Draw.
        /// </summary>
        public void DrawThumbAndIcon(Graphics g) {
            if (!_isLoad) {
                // Picks the reader by file type; the JPEG reader is given an absolute path.
                if (RALVIRIX.ME2.exif.Common.isMovFile(Data.FullPath)) {
                    Data = MovMng.GetMemoData(Data.FullPath);
                }
                else {
                    Data = JpegMng.GetMemoData(Path.GetFullPath(Data.FullPath));
                }
            }
            //画像を描画
            DrawThumbnail(g);
            DrawIcon(g);
            //今のうちにロックを解除しておく
            Lock = false;
        }

        /// <summary>
        /// [pos]座標が乗っている要素をビットの和で返す
        /// (1:ベース 2:サムネイル 4:GPS 8:メモ 16:クリップ)
        /// 何も乗っていなかったら0を返す
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int GetItemInfo(Point pos) {
            // Bits add independently because the regions nest. With the layout from
            // SetDrawPosition, the thumbnail and icons lie inside the base, so a point on the
            // thumbnail gives 1+2=3 and a point on the GPS icon gives 1+4=5.
            int existElement = 0;
            if (OnEnter(_baseRect, pos)) {
                existElement++;
            }
            if (OnEnter(_thumbRect, pos)) {
                existElement += 2;
            }
            if (OnEnter(_gpsIconRect, pos)) {
                existElement += 4;
            }
            if (OnEnter(_memoIconRect, pos)) {
                existElement += 8;
            }
            if (OnEnter(_clipIconRect, pos)) {
                existElement += 16;
            }
            return existElement;
        }

        /// <summary>
        /// サムネイル描画メソッド
        /// </summary>
        /// <param name="g"></param>
        private void DrawThumbnail(Graphics g) {
            try {
                //新規追加されたものの場合新規データ読み出し
                if (_thumbnail == null || !_isLoad) {
                    // A reload replaces the bitmap of the last load.
                    if (_thumbnail != null) {
                        _thumbnail.Dispose();
                    }
                    if (RALVIRIX.ME2.exif.Common.isMovFile(Data.FullPath)) {
                        _thumbnail = MovMng.GetThumbnail(Data.FullPath, new Size(150, 150));
                    }
                    else {
                        _thumbnail = ExifMng.GetThumbnail(Data.FullPath, new Size(150, 150));
                    }
                    // When neither reader yields a thumbnail, the whole file is decoded as an
                    // image; data that is not an image raises ArgumentException, and the built-in
                    // unknown icon is used instead.
                    if (_thumbnail == null) {
                        FileStream fs = null;
                        try {
                            using (fs = new FileStream(_data.FullPath, FileMode.Open, FileAccess.Read)) {
                                try {
                                    // Loaded from a copy in memory, which stays open while the
                                    // bitmap is drawn after fs is closed.
                                    MemoryStream copy = new MemoryStream();
                                    fs.CopyTo(copy);
                                    _thumbnail = (Bitmap)Bitmap.FromStream(copy);
                                }
                                catch (ArgumentException) {
                                    _thumbnail = Resources.unknown.ToBitmap();
                                }
                            }
                        }
                        catch (IOException) { }
                        finally {
                            if (fs != null) {
                                fs.Close();
                            }
                        }
                    }
                    // Set even when the file could not be opened and _thumbnail stays null.
                    _isLoad = true;
                }
                // With a null bitmap, reading Width throws NullReferenceException, which is caught
                // below, so nothing is drawn; the next call retries the load because _thumbnail is
                // still null.
                g.DrawImage(_thumbnail, AdjustImageRect(_thumbRect, _thumbnail.Width, _thumbnail.Height));
            }
            catch (InvalidOperationException) { }
            catch (NullReferenceException) { }
        }

        /// <summary>
        /// メモの有無でアイコンの画像を切り替える
        /// </summary>
        /// <param name="g"></param>
        private void DrawIcon(Graphics g) {
            // Each icon starts as its _f image and switches to its _t image when Data reports that
            // kind of information.
            Image gpsImage = Resources.GPS_f;
            Icon memoIcon = Resources.memo_f;
            Image clipImage = Resources.clip_f;

            if (Data.HasClipInfo) {
                clipImage = Resources.clip_t;
            }
            g.DrawImage(clipImage, _clipIconRect);

            if (Data.HasGpsInfo) {
                gpsImage = Resources.GPS_t;
            }
            g.DrawImage(gpsImage, _gpsIconRect);

            //メモの有無で画像切替え
            if (Data.HasMemoInfo) {
                memoIcon = Resources.memo_t;
            }
            g.DrawIcon(memoIcon, _memoIconRect);
        }

        /// <summary>
        /// [pos]を基準に各矩形描画位置を計算
        /// </summary>
        /// <param name="pos"></param>
        private void SetDrawPosition(Point pos) {
            //ベースの情報
            _baseRect.X = (pos.X + _margin.X);
            _baseRect.Y = (pos.Y + _margin.Y);

            //サムネイル描画位置を計算
            _thumbRect.X = pos.X + (_baseRect.Width - _thumbRect.Width) / 2;
            // The thumbnail is centered in the base width relative to pos, not to the
            // margin-shifted base: (170-150)/2 gives X = pos.X+10.
            _thumbRect.Y = pos.Y + 10;

            //ファイル名表示位置計算
            _fileNameRect.X = _thumbRect.X;
            _fileNameRect.Y = _thumbRect.Y + _thumbRect.Height;

            
            //描画位置を取得
            _clipIconRect.X = _thumbRect.X + _thumbRect.Width - 64;
            // With pos at (0,0), the icons land at Y 190 and at X 96, 120 and 144 for clip, GPS
            // and memo. Each is 17 wide, so all stay inside the base rectangle spanning
            // (2,2)-(172,222).
            _clipIconRect.Y = _thumbRect.Y + _thumbRect.Height + 30;

            _gpsIconRect.X = _thumbRect.X + _thumbRect.Width - 40;
            _gpsIconRect.Y = _thumbRect.Y + _thumbRect.Height + 30;

            _memoIconRect.X = _thumbRect.X + _thumbRect.Width - 16;
            _memoIconRect.Y = _thumbRect.Y + _thumbRect.Height + 30;
        }

        /// <summary>
        /// [rect]の矩形内に[pos]座標があればtrueを返す
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private bool OnEnter(Rectangle rect, Point pos) {
            bool result = false;
            // The comparisons are strict, so a point on any edge of rect counts as outside.
            if (rect.X < pos.X && pos.X < rect.X + rect.Width && rect.Y < pos.Y && pos.Y < rect.Y + rect.Height) {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 画像の比率を保ったまま指定した領域に表示する矩形を返す
        /// </summary>
        /// <param name="baseRect"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        private Rectangle AdjustImageRect(Rectangle baseRect, int width, int height ) {
            Rectangle rect = new Rectangle();
            float widthRatio = (float)baseRect.Width / (float)width;
            float heightRatio = (float)baseRect.Height / (float)height;
            // The smaller ratio decides which side fills the area. For example, a 300x200 image in
            // the 150x150 area gives ratios 0.5 and 0.75, so it becomes 150x100 at the base X,
            // with Y offset by (150-100)/2 = 25.
            if (widthRatio < heightRatio) {
                //Xにあわせる
                rect.Width = (int)(widthRatio * width);
                rect.Height = (int)(widthRatio * height);
                rect.X = baseRect.X;
                rect.Y = baseRect.Y + (baseRect.Height - rect.Height) / 2;
            }
            else {
                //Yにあわせる
                rect.Width = (int)(heightRatio * width);
                rect.Height = (int)(heightRatio * height);
                rect.X = baseRect.X + (baseRect.Width - rect.Width) / 2;
                rect.Y = baseRect.Y;
            }
            return rect;
        }
        /// <summary>
        /// 領域の中央に画像を置くときのPointを返す
        /// </summary>
        /// <param name="baseRect"></param>
        /// <param name="imageSize"></param>
        /// <returns></returns>
        private Point GetImagePosition(Rectangle baseRect, Size imageSize) {
            Point pos = new Point();
            // The offsets turn negative when the image is larger than the area, which places it up
            // and to the left of the area.
            pos.X = baseRect.X + (baseRect.Width - imageSize.Width) / 2;
            pos.Y = baseRect.Y + (baseRect.Height - imageSize.Height) / 2;
            return pos;
        }


        /// <summary>
        /// ファイル名からファイル名描画位置を決める
        /// [str]には表示領域に収まるよう短縮されたファイル名が返る
        /// </summary>
        /// <param name="g"></param>
        /// <param name="font"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        private Point GetFileNameDrawPos(Graphics g, Font font, ref string str) {
            Point result = new Point(0, 0);
            string tempStr = "";

            //表示する文字数
            int charCount = str.Length;

            //表示サイズ
            SizeF strSize;

            tempStr = str;

            strSize = g.MeasureString(tempStr, font);
            // An empty name skips the fitting and returns (0,0) with str unchanged.
            if (str.Length > 0) {
                // Drops one trailing character per pass until the measured width fits the
                // 150-pixel strip.
                while (_fileNameRect.Width < strSize.Width) {
                    tempStr = str.Substring(0, --charCount);
                    strSize = g.MeasureString(tempStr, font);
                }

                //座標計算
                result.X = _fileNameRect.X + ((_fileNameRect.Width - (int)strSize.Width) / 2);
                result.Y = _fileNameRect.Y + ((_fileNameRect.Height - (int)strSize.Height) / 2);
                str = tempStr;
            }
            return result;
        }
    }
}
