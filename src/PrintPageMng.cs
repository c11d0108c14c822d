/*
 * Lays out and draws printed pages of pictures, with their file names, dates and memos, for a
 * PrintPage event. DrawPrintPage is called once per page. It shrinks the margin rectangle for the
 * header and footer and splits the rest into one slot per picture with GetImageRect. It then draws
 * pictures from the shared list, starting at the index _imgIdx. That index persists across calls,
 * so each page continues where the last one stopped, and ClearImageIndex resets it for a new run.
 * Layout settings come from a PropertyData struct loaded from application settings at
 * construction, and PropertyData can also write them back and save them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.IO;
using RALVIRIX.ME2.exif;

namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// 印刷物の細かいページ構成を管理するクラス
    /// </summary>
    class PrintPageMng
    {
        //印刷物の属性情報
        private PropertyData _property;
        /// <summary>
        /// The caller's list is kept by reference, so changes the caller makes to it between pages
        /// change what later pages print.
        /// </summary>
        private readonly List<MemoData> _dataList;
        
        //DataList配列のインデックス
        private int _imgIdx;

        /// <summary>
        /// Settings are copied into _property only here, so later changes to the saved settings do
        /// not alter this instance's layout. DrawPrintPage still reads a few flags, such as
        /// IsPrintFrame and IsPrintMemo, straight from the settings on every page.
        /// </summary>
        public PrintPageMng(List<MemoData> dataList)
        {
            _dataList = dataList;
            // _property is a struct field, so ReadDefault fills this field in place; until then
            // every member is zero, false or null.
            _property.ReadDefault();
        }

        /// <summary>
        /// ImageListの参照位置を最初に戻す
        /// </summary>
        public void ClearImageIndex()
        {
            // Call this before each new print run. DrawPrintPage only moves the index forward, and
            // the footer's page number is derived from it, so a second run would otherwise start
            // after the last printed picture.
            _imgIdx = 0;
        }

        /// <summary>
        /// PrintPageイベントで一ページ分の印刷物を作成する
        /// </summary>
        /// <param name="e">イベントデータ</param>
        public bool DrawPrintPage(PrintPageEventArgs e)
        {
            // Stays true unless this page reaches the end of the list or memory runs out, so true
            // means pictures remain for another page.
            bool flg = true;

            //タイトル文字列
            string title = _property.TitleName;

            //１ページの画像数
            int Num = _property.PrintImageNum;

            //印刷領域の調整
            int max = _imgIdx + Num;
            // Slot position on the current page, from 0 to Num-1, used to pick entries in imgRect
            // and memoPos. It also counts skipped missing files, so a missing file leaves its slot
            // empty.
            int imageNo = 0;

            // Rectangle is a value type, so the header and footer shrink this local copy and the
            // event's own MarginBounds is left as it is.
            Rectangle marginBounds = e.MarginBounds;
            // Both arrays hold one entry per picture on the page and are filled by GetImageRect
            // from the same PrintImageNum.
            Rectangle[] imgRect = new Rectangle[Num];
            Point[] memoPos = new Point[Num];

            // Only OutOfMemoryException is caught here; any other exception leaves this method and
            // reaches the caller.
            try
            {
                //印刷領域からヘッダとフッタの分を除く
                DrawHeader(e.Graphics, ref marginBounds, title);
                // Header and footer each shrink marginBounds in place, so both must run before
                // GetImageRect or pictures overlap the title line and page number.
                DrawFooter(e.Graphics, ref marginBounds);

                //印刷領域から、画像を印刷する矩形と
                //メモを印刷する座標を求める
                GetImageRect(marginBounds, ref imgRect, ref memoPos);

                //ページ上の最後の画像か判定
                if (max >= _dataList.Count)
                {
                    // Example: with 7 pictures and 3 per page, the third call starts at _imgIdx 6,
                    // so max is 9. It is clamped to 7 and flg turns false, which ends the run
                    // after this page. With exactly 6 pictures, the second call gives max 6 >= 6,
                    // so that page is reported as the last.
                    max = _dataList.Count;
                    flg = false;
                }

                //ページ上の１画像毎ループ
                while (_imgIdx < max)
                {
                    //ファイルの情報を読み込む
                    MemoData memoData = _dataList[_imgIdx];

                    // A missing file still uses up its list index and its slot, so the pictures
                    // after it keep their positions on the page.
                    if (!File.Exists(memoData.FullPath))
                    {
                        _imgIdx++;
                        imageNo++;
                        continue;
                    }
                    //印刷しようとしているファイルがＭＯＶファイルかどうかの判定を追加
                    Image fileImg;
                    // Movie files get a still frame from MovMng. If none comes back, the built-in
                    // unknown icon is drawn in its place.
                    if (RALVIRIX.ME2.exif.Common.isMovFile(memoData.FullPath))
                    {
                        fileImg = MovMng.GetMovImage(memoData.FullPath);

                        if (fileImg == null)
                        {
                            fileImg = RALVIRIX.ME2.Properties.Resources.unknown.ToBitmap();
                        }
                    }
                    else
                    {
                        // The file stream is closed at the end of this block, so the picture is
                        // loaded from a copy in memory that stays open while the picture is used.
                        using (FileStream stream = new FileStream(memoData.FullPath, FileMode.Open, FileAccess.Read))
                        {
                            // An ArgumentException from Image.FromStream means the bytes are not a
                            // readable image, so the unknown icon is used and the page carries on.
                            try
                            {
                                MemoryStream copy = new MemoryStream();
                                stream.CopyTo(copy);
                                fileImg = Image.FromStream(copy);
                            }
                            catch (System.ArgumentException)
                            {
                                fileImg = RALVIRIX.ME2.Properties.Resources.unknown.ToBitmap();
                            }
                        }
                    }
                    // The picture is scaled into its slot with its aspect ratio kept. The
                    // rectangle that comes back positions everything below it: the frame, the
                    // name, the date and, on single-picture pages, the memo.
                    Rectangle dest = AdjustImageSize(fileImg, imgRect[imageNo]);
                    e.Graphics.DrawImage(fileImg, dest);
                    // Only the rectangle dest is used after this point, so the image can be
                    // disposed right after it is drawn.
                    fileImg.Dispose();

                    //外枠の描画
                    if (Properties.Settings.Default.IsPrintFrame)
                    {
                        e.Graphics.DrawRectangle(Pens.Black, dest);
                    }

                    // The name and the date use a 10-point font in the title font's family, so
                    // they follow the typeface the user chose.
                    string fileName = Path.GetFileName(memoData.FullPath);
                    Font font = new Font(_property.TitleFont.FontFamily, 10);
                    SizeF size = e.Graphics.MeasureString(fileName, font);
                    // Centres the name under the picture, 2 units below its bottom edge. y is
                    // computed even when the name is not printed, so the date line always sits one
                    // line below the name's position.
                    float x = dest.X + (dest.Width - size.Width) / 2.0F;
                    float y = (float)dest.Y + (float)dest.Height + 2;
                    if (Properties.Settings.Default.IsPrintFileName)
                    {
                        e.Graphics.DrawString(fileName, font, Brushes.Black, x, y);
                    }

                    //作成日時の描画
                    if (Properties.Settings.Default.IsPrintMakeDate)
                    {
                        //印刷しようとしているファイルがＭＯＶファイルかどうかの判定を追加
                        string dt_str = string.Empty;
                        // Movies return their date as a string, while other files return a
                        // DateTime that is turned into text with the current culture.
                        if (RALVIRIX.ME2.exif.Common.isMovFile(memoData.FullPath))
                        {
                            dt_str = MovMng.GetDateTimeOriginal(memoData.FullPath);
                        }
                        else
                        {
                            DateTime dt = ExifMng.GetDateTimeOriginal(memoData.FullPath);
                            dt_str = dt.ToString();
                        }

                        // Text shorter than ten characters is treated as having no date and is
                        // skipped. Longer text is parsed with DateTime.Parse and shown as a short
                        // date.
                        if (dt_str != null && dt_str.Length >= 10)
                        {
                            dt_str = DateTime.Parse(dt_str).ToShortDateString();
                            size = e.Graphics.MeasureString(dt_str, font);
                            // The date is right-aligned to the picture's right edge, one text line
                            // below where the name goes.
                            x = (float)dest.X + (float)dest.Width - size.Width;
                            y += size.Height;
                            e.Graphics.DrawString(dt_str, font, Brushes.Black, x, y);
                        }
                    }
                    font.Dispose();

                    //メモの描画
                    if (Properties.Settings.Default.IsPrintMemo)
                    {
                        // With one picture per page, the memo is laid over the picture's
                        // bottom-right corner (align 3) in the memo text color. With two or three,
                        // it is drawn in black beside the picture at memoPos. Any other count
                        // prints no memo.
                        switch (Num)
                        {
                            case 1:
                                DrawMemo(e.Graphics, memoData.FullPath, dest, 100, 3, true);
                                break;
                            case 2:
                                // Every slot has the same size, so the size of slot 0 serves as
                                // the memo area for each picture.
                                Rectangle destImg = 
                                    new Rectangle(memoPos[imageNo].X, memoPos[imageNo].Y, imgRect[0].Width, imgRect[0].Height);
                                DrawMemo(e.Graphics, memoData.FullPath, destImg, 100, 0, false);
                                break;
                            case 3:
                                destImg = new Rectangle(memoPos[imageNo].X, memoPos[imageNo].Y, imgRect[0].Width, imgRect[0].Height);
                                DrawMemo(e.Graphics, memoData.FullPath, destImg, 100, 0, false);
                                break;
                            default:
                                break;
                        }
                    }

                    // Both counters move together, so the next picture takes the next slot and the
                    // next list entry.
                    _imgIdx++;
                    imageNo++;
                }
            }
            catch (System.OutOfMemoryException)
            {
                // Returning false after the message stops the print run at this page.
                MessageBox.Show(RALVIRIX.ME2.Properties.Resources.ERR_PRINT_MSG, RALVIRIX.ME2.Properties.Resources.ERR_MSG_TITLE,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                flg = false;
            }
            return flg;
        }

        /// <summary>
        /// 印刷可能な矩形からヘッダとフッタの分を除いて
        /// さらにイメージとメモの配置を求める
        /// </summary>
        /// <param name="baseRect">印刷可能な矩形</param>
        /// <param name="imgRect">イメージを配置可能な矩形</param>
        /// <param name="memoPos">メモの配置位置</param>
        private void GetImageRect(Rectangle baseRect, ref Rectangle[] imgRect, ref Point[] memoPos)
        {
            //マージン
            Size offset = new Size(5, 5);

            //引ほどの大きさ
            int captionHeight = 50;

            //イメージを印刷する矩形を決定する処理

            //メモを印刷するかどうかの判定
            bool flgPrintMemo = _property.IsPrintMemo;
            //１ページに印刷する画像数
            int num = _property.PrintImageNum;

            // Example: baseRect at (50,50) sized 800x1000, two pictures, memos on. left is 55, top
            // 55, width 790 halved to 395, and height 500. Slot 0 becomes (55,60,395,440) with its
            // memo at (455,60). Slot 1 starts 500 units lower.
            int left = baseRect.X + offset.Width;
            int top = baseRect.Y + offset.Height;
            int width = baseRect.Width - offset.Width * 2;
            // Each picture gets an equal band of the height. Inside the band, 5 units above and
            // below and a 50-unit caption area under the picture are held back for the name and
            // date.
            int height = baseRect.Height / num;

            // Only with two or three pictures per page does the memo take the right half of the
            // width. With one picture the memo is drawn over the image, so the full width is kept.
            if (num == 2 || num == 3)
            {
                if (flgPrintMemo)
                {
                    width /= 2;
                }
            }

            // memoPos sits just right of the picture column and level with the picture's top,
            // which is where DrawPrintPage anchors side memos.
            for (int count = 0; count < num; count++)
            {
                imgRect[count] = new Rectangle(left, top + offset.Height,
                    width, height - offset.Height * 2 - captionHeight);

                memoPos[count] = new Point(left + width + offset.Width, top + offset.Height);

                top += height;
            }
        }

        /// <summary>
        /// 印刷可能矩形にヘッダの分を作成する
        /// </summary>
        /// <param name="baseRect">印刷可能矩形</param>
        private void DrawHeader(Graphics g, ref Rectangle baseRect, string title)
        {
            // The title font is used at its own size here, while other text on the page uses only
            // its family at 10 points.
            Font font = _property.TitleFont;   //テキハン明朝対策 フォントをProperty値に

            string now = DateTime.Today.ToShortDateString();
            bool titleFlag = _property.IsPrintTitle;
            bool todayFlag = (_property.IsPrintToday);

            // Stays 0 when neither the title nor the date is printed, and in that case baseRect is
            // left unchanged.
            int titleHeight = 0;

            //タイトル名と作成日に印刷フラグが立っているか
            if (titleFlag || todayFlag)
            {
                //タイトル名の印刷
                if (titleFlag)
                {
                    //ディレクトリをタイトル名にしていた場合
                    if (_property.IsDirTitle && 3 < title.Length)
                    {
                        // For a directory title longer than three characters, the character at
                        // index 2 is removed before drawing. Shorter titles are drawn as they are.
                        title = title.Remove(2, 1);
                    }

                    g.DrawString(title, font, Brushes.Black, baseRect.X, baseRect.Y);
                    titleHeight = (int)g.MeasureString(title, font).Height;
                }

                //作成日の印刷
                if (todayFlag)
                {
                    SizeF size = g.MeasureString(now, font);
                    g.DrawString(now, font, Brushes.Black, baseRect.X + baseRect.Width - size.Width, baseRect.Y);
                    // When both are printed, the date's height replaces the title's, and that
                    // single height sets how far the body is pushed down.
                    titleHeight = (int)size.Height;
                }

                Pen p = new Pen(Brushes.Black);
                // The body starts 5 units below the header text, and the separator line is drawn
                // along that new top edge across the full width.
                baseRect.Y += titleHeight + 5;
                baseRect.Height -= titleHeight + 5;
                g.DrawLine(p, baseRect.X, baseRect.Y, baseRect.X + baseRect.Width, baseRect.Y);
            }
        }

        /// <summary>
        /// 印刷可能矩形に ページ番号 フッタの分を作成する
        /// </summary>
        /// <param name="baseRect">印刷可能矩形</param>
        private void DrawFooter(Graphics g, ref Rectangle baseRect)
        {
            if (_property.IsPrintPageNo)
            {
                // The number comes from the index before this page's pictures are drawn. With 3
                // per page, an _imgIdx of 6 gives 6/3+1 = 3. This is why the footer is drawn
                // before the picture loop advances the index.
                int pageNo = _imgIdx / _property.PrintImageNum + 1;
                Font font = new Font(_property.TitleFont.FontFamily, 10);   //テキハン明朝対策 フォントをProperty値に

                string str = "- " + pageNo.ToString() + " -";

                SizeF size = g.MeasureString(str, font);
                int x = (int)(baseRect.X + (baseRect.Width - size.Width) / 2.0F);
                // The number sits at the bottom of the remaining area. Only the height then
                // shrinks, so the picture slots end above it.
                int y = (int)(baseRect.Y + baseRect.Height - size.Height);
                g.DrawString(str, font, Brushes.Black, x, y);

                baseRect.Height -= (int)size.Height;
            }
        }

        /// <summary>
        /// メモを描画する
        /// </summary>
        /// <param name="g">描画ターゲット</param>
        /// <param name="fileName">描画するファイル名</param>
        /// <param name="drawArea">描画矩形</param>
        /// <param name="num">描画文字数</param>
        /// <param name="align">描画位置</param>
        /// <param name="DrawOnImage">メモを印刷物の上に描画するか</param>
        private void DrawMemo(Graphics g, string fileName, Rectangle drawArea, int num, int align, bool DrawOnImage)
        {
            //メモ描画に使用する変数
            Font font = new Font(_property.TitleFont.FontFamily, 10);   //テキハン明朝対策 フォントをProperty値に
            SolidBrush textBrush;
            SolidBrush fillBrush = new SolidBrush(Properties.Settings.Default.MemoBackColor);
            SolidBrush frameBrush = new SolidBrush(Properties.Settings.Default.MemoFrameColor);
            // frameWidth sets how far the memo box stays inside the picture's edges, and
            // marginWidth is the padding between the box edge and its text.
            int frameWidth = 10;
            int marginWidth = 2;
            int offset = 0;
            float maxWidthEx = 0;
            float maxHeight = 0;
            float maxWidthMemo = 0;
            Point textArea = new Point();
            Rectangle frame = new Rectangle();

            //メモを印刷物中に描画するか、印刷物の外に描画するか判定
            if (DrawOnImage)
            {
                // Over a picture, the text uses the configured memo color and rows are packed with
                // no extra spacing.
                textBrush = new SolidBrush(_property.MemoTextColor);
            }
            else
            {
                // Beside a picture, rows get 3 extra units of spacing, which leaves room for the
                // rule drawn under each row.
                textBrush = new SolidBrush(Color.Black);
                offset = 3;
            }

            // Each memo entry is a pair: element 0 is drawn as a label column and element 1 as a
            // value next to it.
            List<string[]> memo = null;
            //ファイルからメモを抜き出す
            if (RALVIRIX.ME2.exif.Common.isMovFile(fileName))
            {
                memo = MovMng.GetMemo(fileName);
            }
            else
            {
                memo = JpegMng.GetMemo(fileName);
            }

            // Without memo rows, nothing is drawn, not even the box.
            if (memo == null || memo.Count == 0)
                return;

            //メモの描画文字数が、メモ数より多くならないようにする
            if (memo.Count < num)
            {
                // num caps the number of rows drawn. Callers pass 100, so usually every row is a
                // candidate.
                num = memo.Count;
            }

            //メモの欄に描画できるか文字数をかえながら判定
            for (int i = 0; i < num; i++)
            {
                // First pass: each label is measured with a trailing space and shortened one
                // character at a time until it fits the area width. The widest label becomes the x
                // offset of the value column.
                float widthEx = g.MeasureString(memo[i][0] + " ", font).Width;
                if ((int)widthEx > drawArea.Width)
                {
                    //メモの描画予定位置をメモの描画幅にしていたら、
                    //描画しない
                    if (drawArea.Width <= 0)
                        return;

                    int substr = memo[i][0].Length - 1;
                    while ((int)widthEx > drawArea.Width)
                    {
                        memo[i][0] = memo[i][0].Remove(substr);
                        widthEx = g.MeasureString(memo[i][0], font).Width;
                        substr--;
                    }
                }
                //メモの高さを判定
                maxHeight += (int)g.MeasureString(memo[i][0], font).Height + offset;
                if (maxHeight > drawArea.Height)
                {
                    maxHeight -= (int)g.MeasureString(memo[i][0], font).Height + offset;
                    num = i;
                    break;
                }

                if (widthEx > maxWidthEx)
                {
                    maxWidthEx = widthEx;
                }
            }
            // Second pass: each value is shortened from its end until label column plus value fit
            // the area width, and the widest value is recorded.
            for (int i = 0; i < num; i++)
            {
                float widthMemo = g.MeasureString(memo[i][1], font).Width;

                int substr = memo[i][1].Length - 1;
                // This test uses the full label column width maxWidthEx, not this row's own label,
                // so every value fits the same column layout.
                while ((int)(maxWidthEx + widthMemo) > drawArea.Width)
                {
                    memo[i][1] = memo[i][1].Remove(substr);
                    widthMemo = g.MeasureString(memo[i][1], font).Width;
                    substr--;
                }
                if (widthMemo > maxWidthMemo)
                {
                    maxWidthMemo = widthMemo;
                }
            }

            //メモの描画位置を決める
            switch (align)
            {
                // align picks a corner of the area: 0 top-left, 1 top-right, 2 bottom-left, 3
                // bottom-right. Any other value puts the text at the page origin.
                case 0:
                    textArea.X = drawArea.X;
                    textArea.Y = drawArea.Y;
                    break;
                case 1:
                    textArea.X = drawArea.X + drawArea.Width - (int)(maxWidthEx + maxWidthMemo);
                    textArea.Y = drawArea.Y;
                    break;
                case 2:
                    textArea.X = drawArea.X;
                    textArea.Y = drawArea.Y + drawArea.Height - (int)maxHeight;
                    break;
                case 3:
                    // Example: area (100,100,400,300), widest label 60, widest value 120, total
                    // height 45. X = 100+400-180 = 320 and Y = 100+300-45 = 355.
                    textArea.X = drawArea.X + drawArea.Width - (int)(maxWidthEx + maxWidthMemo);
                    textArea.Y = drawArea.Y + drawArea.Height - (int)maxHeight;
                    break;
                default:
                    textArea.X = 0;
                    textArea.Y = 0;
                    break;
            }

            //画像上に描画するか、画像外に描画するか判定
            if (DrawOnImage)
            {
                // Over a picture, the box moves 12 units (frame plus margin) left, but no closer
                // than 8 units to the left edge. Align 2 instead moves right by the frame width.
                // With the example above, X goes from 320 to 308.
                if (align == 2)
                {
                    textArea.X += frameWidth;
                }
                else
                {
                    textArea.X -= (frameWidth + marginWidth);
                    if (textArea.X < drawArea.X + (frameWidth - marginWidth))
                    {
                        textArea.X = drawArea.X + (frameWidth - marginWidth);
                    }
                }

                // The box also moves 12 units up, so in the example Y goes from 355 to 343.
                textArea.Y -= (frameWidth + marginWidth);
                if (textArea.Y < drawArea.Y + (frameWidth - marginWidth))
                {
                    // If moving up would cross the top inset, the last kept row is dropped and the
                    // box is re-anchored from the bottom using the smaller height.
                    maxHeight -= (int)g.MeasureString(memo[num - 1][0], font).Height + offset;
                    textArea.Y = drawArea.Y + drawArea.Height - (int)maxHeight - (frameWidth + marginWidth);
                    num--;
                }
                frame.X = textArea.X;
                frame.Y = textArea.Y;
                // The box width is both columns plus padding on each side. If that is wider than
                // the picture minus both side insets (drawArea.Width - 16), the box is narrowed
                // and rows are shortened to fit.
                frame.Width = (int)(maxWidthEx + maxWidthMemo) + marginWidth * 2;
                //メモの幅を判定
                if (frame.Width > (drawArea.Width - (frameWidth - marginWidth) * 2))
                {
                    frame.Width = drawArea.Width - (frameWidth - marginWidth) * 2;
                    for (int i = 0; i < num; i++)
                    {
                        // A zero label column width stops the memo from being drawn.
                        if (maxWidthEx == 0)
                            return;

                        // If the label column alone is too wide, labels are cut to the box's inner
                        // width. Otherwise values are cut until label column plus value fit inside
                        // it.
                        if ((int)maxWidthEx > (frame.Width - marginWidth * 2))
                        {
                            int substr = memo[i][0].Length - 1;
                            while ((int)g.MeasureString(memo[i][0], font).Width >
                                (frame.Width - marginWidth * 2))
                            {
                                memo[i][0] = memo[i][0].Remove(substr);
                                substr--;
                            }
                        }
                        else
                        {
                            int substr = memo[i][1].Length - 1;
                            while ((int)(maxWidthEx +
                                    g.MeasureString(memo[i][1], font).Width) >
                                    (frame.Width - marginWidth * 2))
                            {
                                memo[i][1] = memo[i][1].Remove(substr);
                                substr--;
                            }
                        }
                    }
                }
                // The height is taken from the rows still kept after any drops, plus padding at
                // the top and bottom.
                frame.Height = (int)maxHeight + marginWidth * 2;

                //背景色を塗る
                if (!_property.IsTransparent)
                    g.FillRectangle(fillBrush, frame);

                //枠を描画する
                if (_property.IsPrintMemoFrame)
                    g.DrawRectangle(new Pen(frameBrush), frame);
            }

            //印刷矩形内からメモ描画位置のマージンを除く
            textArea.X += marginWidth;
            // The padding applies in both modes, so memos beside a picture also start 2 units in
            // from memoPos.
            textArea.Y += marginWidth;
            
            //描画する
            for (int i = 0; i < num; i++)
            {
                // Each row draws its label at the box's left and its value at the fixed offset
                // maxWidthEx, so the values line up in one column.
                g.DrawString(memo[i][0], font, textBrush, textArea);
                g.DrawString(memo[i][1], font, textBrush, textArea.X + maxWidthEx, textArea.Y);

                //描画した文字列の高さを取得し、枠線を描画する
                float height = g.MeasureString(memo[i][0] + memo[i][1], font).Height;
                // Beside a picture, each row gets a rule under it, spanning the full area width
                // and placed from the row's measured height.
                if (!DrawOnImage && height > 0)
                {
                    g.DrawLine(new Pen(textBrush), textArea.X, textArea.Y + height - 1, textArea.X + drawArea.Width, textArea.Y + height - 1);
                }

                // The next row starts after this row's measured height plus offset, the same
                // spacing used when the heights were summed.
                textArea.Y += (int)height + offset;
            }
        }

        /// <summary>
        /// イメージの大きさを調整する
        /// </summary>
        /// <param name="img">描画するイメージ</param>
        /// <param name="rect">描画可能な矩形</param>
        /// <returns>描画するイイメージの矩形</returns>
        private Rectangle AdjustImageSize(Image img, Rectangle rect)
        {
            //拡大・縮小再後の幅
            float ratio = (float)rect.Width / img.Width;

            //高さもチェック
            if ((int)(img.Height * ratio) > rect.Height)
            {
                // Scale to fit the width first, and switch to fitting the height if the result is
                // too tall. Example: in a 400x300 slot, a 1600x800 image gets ratio 0.25 and
                // becomes 400x200, which fits. An 800x1600 image gets 0.5, giving 800 > 300, so
                // ratio 0.1875 makes it 150x300.
                ratio = (float)rect.Height / img.Height;
            }
            int imgWidth = (int)(img.Width * ratio);
            int imgHeight = (int)(img.Height * ratio);

            int px = rect.X;
            int py = rect.Y;

            //指定した矩形のセンタリングにする
            int x = px + (rect.Width - imgWidth) / 2;

            // Pictures are always centred horizontally, but they are centred vertically only when
            // one picture fills the page. With several per page they sit at the top of their slot,
            // just above the caption area.
            if (_property.PrintImageNum == 1)
            {
                py += (rect.Height - imgHeight) / 2;
            }
            return new Rectangle(x, py, imgWidth, imgHeight);
        }
    }

    /// <summary>
    /// 印刷物の属性情報
    /// </summary>
    public struct PropertyData
    {
        /// <summary>
        /// PropertyData is a value type, so each copy holds its own set of these fields. Changing a
        /// copy leaves the others and the saved settings alone until WriteData runs.
        /// </summary>
        private string _nodePath;
        private int _printImageNum;
        private bool _isPrintFrame;
        private bool _isPrintMakeDate;
        private bool _isPrintToday;
        private bool _isPrintPageNo;
        private bool _isPrintFileName;
        private bool _isPrintMemo;
        private bool _isTransparent;
        private bool _isPrintMemoFrame;
        private Color _memoTextColor;
        private Color _memoBackColor;
        private Color _memoFrameColor;
        private bool _isPrintTitle;
        private string _titleName;
        private Font _titleFont;
        private bool _isDirTitle;

        public string NodePath
        {
            get { return _nodePath; }
            set { _nodePath = value; }
        }
        /// <summary>
        /// Slots per page. DrawPrintPage, GetImageRect, DrawFooter and AdjustImageSize all read it,
        /// and the layout branches cover the values 1, 2 and 3.
        /// </summary>
        public int PrintImageNum
        {
            get { return _printImageNum; }
            set { _printImageNum = value; }
        }
        public bool IsPrintFrame
        {
            get { return _isPrintFrame; }
            set { _isPrintFrame = value; }
        }
        public bool IsPrintMakeDate
        {
            get { return _isPrintMakeDate; }
            set { _isPrintMakeDate = value; }
        }
        public bool IsPrintToday
        {
            get { return _isPrintToday; }
            set { _isPrintToday = value; }
        }
        public bool IsPrintPageNo
        {
            get { return _isPrintPageNo; }
            set { _isPrintPageNo = value; }
        }
        public bool IsPrintFileName
        {
            get { return _isPrintFileName; }
            set { _isPrintFileName = value; }
        }
        /// <summary>
        /// This copy decides whether GetImageRect halves the picture width, while DrawPrintPage
        /// checks the settings value of the same name to decide whether memos are drawn.
        /// </summary>
        public bool IsPrintMemo
        {
            get { return _isPrintMemo; }
            set { _isPrintMemo = value; }
        }
        public bool IsTransparent
        {
            get { return _isTransparent; }
            set { _isTransparent = value; }
        }
        public bool IsPrintMemoFrame
        {
            get { return this._isPrintMemoFrame; }
            set { this._isPrintMemoFrame = value; }
        }
        public Color MemoTextColor
        {
            get { return this._memoTextColor; }
            set { this._memoTextColor = value; }
        }
        public Color MemoBackColor
        {
            get { return _memoBackColor; }
            set { _memoBackColor = value; }
        }
        public Color MemoFrameColor
        {
            get { return _memoFrameColor; }
            set { _memoFrameColor = value; }
        }
        public bool IsPrintTitle
        {
            get { return _isPrintTitle; }
            set { _isPrintTitle = value; }
        }
        public string TitleName
        {
            get { return _titleName; }
            set { _titleName = value; }
        }
        /// <summary>
        /// The header draws with this font as it is, and the file name, date, page number and memo
        /// text use only its family at 10 points.
        /// </summary>
        public Font TitleFont
        {
            get { return _titleFont; }
            set { _titleFont = value; }
        }
        public bool IsDirTitle
        {
            get { return _isDirTitle; }
            set { _isDirTitle = value; }
        }

        /// <summary>
        /// Copies every setting into this struct. It must be called on the stored variable, not a
        /// copy, for the values to stay, as the PrintPageMng constructor does with its field.
        /// </summary>
        public void ReadDefault()
        {
            NodePath = Properties.Settings.Default.NodePath;
            PrintImageNum = Properties.Settings.Default.PrintImageNum;
            IsPrintFrame = Properties.Settings.Default.IsPrintFrame;
            IsPrintMakeDate = Properties.Settings.Default.IsPrintMakeDate;
            IsPrintToday = Properties.Settings.Default.IsPrintToday;
            IsPrintPageNo = Properties.Settings.Default.IsPrintPageNo;
            IsPrintFileName = Properties.Settings.Default.IsPrintFileName;
            IsPrintMemo = Properties.Settings.Default.IsPrintMemo;
            IsTransparent = Properties.Settings.Default.IsTransparent;
            IsPrintMemoFrame = Properties.Settings.Default.IsPrintMemoFrame;
            MemoTextColor = Properties.Settings.Default.MemoTextColor;
            MemoBackColor = Properties.Settings.Default.MemoBackColor;
            MemoFrameColor = Properties.Settings.Default.MemoFrameColor;
            IsPrintTitle = Properties.Settings.Default.IsPrintTitle;
            TitleName = Properties.Settings.Default.TitleName;
            TitleFont = Properties.Settings.Default.TitleFont;
            IsDirTitle = Properties.Settings.Default.IsDirTitle;
        }

        /// <summary>
        /// Writes every field back to the application settings. On a struct that was never filled
        /// by ReadDefault, this would write zeros, false values and nulls.
        /// </summary>
        public void WriteData()
        {
            Properties.Settings.Default.NodePath = NodePath;
            Properties.Settings.Default.PrintImageNum = PrintImageNum;
            Properties.Settings.Default.IsPrintFrame = IsPrintFrame;
            Properties.Settings.Default.IsPrintMakeDate = IsPrintMakeDate;
            Properties.Settings.Default.IsPrintToday = IsPrintToday;
            Properties.Settings.Default.IsPrintPageNo = IsPrintPageNo;
            Properties.Settings.Default.IsPrintFileName = IsPrintFileName;
            Properties.Settings.Default.IsPrintMemo = IsPrintMemo;
            Properties.Settings.Default.IsTransparent = IsTransparent;
            Properties.Settings.Default.IsPrintMemoFrame = IsPrintMemoFrame;
            Properties.Settings.Default.MemoTextColor = MemoTextColor;
            Properties.Settings.Default.MemoBackColor = MemoBackColor;
            Properties.Settings.Default.MemoFrameColor = MemoFrameColor;
            Properties.Settings.Default.IsPrintTitle = IsPrintTitle;
            Properties.Settings.Default.TitleName = TitleName;
            Properties.Settings.Default.TitleFont = TitleFont;
            Properties.Settings.Default.IsDirTitle = IsDirTitle;

            // Save runs once, after every field has been assigned, so all the values are stored
            // together.
            Properties.Settings.Default.Save();
        }
    }
}
