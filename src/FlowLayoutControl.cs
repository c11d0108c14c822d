using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2.Properties;

namespace RALVIRIX.ME2.src
{
    public partial class FlowLayoutControl : UserControl
    {
        /// <summary>
        /// One grid cell is 172x222 pixels. SCALE is the number of scroll steps per row, so one
        /// step moves 222/3 = 74 pixels.
        /// </summary>
        private const int GRID_WIDTH = 172;
        private const int GRID_HEIGHT = 222;
        private const int SCALE = 3;
        /// <summary>
        /// Scrolling counts as finished once the scroll value has not changed for 500 ms.
        /// </summary>
        private const int SLEEP_TIME = 500;

        private ThumbItemMng _thumbItemMng = ThumbItemMng.GetInstance();
        private int _cols = 0;
        private int _rows = 0;
        private bool _isScroll = false;
        private bool _isDrawStop = false;
        private bool _isDrawing = false;
        private bool _isRedraw = false;
        private Notify NotifyDrawFinish;

        private System.Threading.Thread _thread = null;

        public FlowLayoutControl()
        {
            InitializeComponent();

            this.SetStyle(ControlStyles.DoubleBuffer, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            // With LargeChange 1, Maximum itself can be reached by the user. A larger value would
            // leave the last rows out of reach.
            this.vsbScrollBar.LargeChange = 1;
        }

        /// <summary>
        /// _isRedraw makes the loader thread invalidate once more after it finishes, so thumbnails
        /// in a new range get loaded.
        /// </summary>
        public void Draw()
        {
            _isDrawStop = false;
            _isRedraw = true;

            if (this.bgwDrawThumbnail.IsBusy)
            {
                this.StopDraw(delegate
                {
                    // Do Nothing!
                }
                );
            }

            SetColsRows();
            this.Refresh();
        }

        /// <summary>
        /// If the loader is running, only a flag is set, and the loader invokes the callback on the
        /// UI thread when it exits. Otherwise the callback runs at once, so it must not be null.
        /// </summary>
        public void StopDraw(Notify notifyMethod)
        {
            NotifyDrawFinish = notifyMethod;

            if (_isDrawing)
            {
                _isDrawStop = true;
                return;
            }

            NotifyDrawFinish();
        }

        /// <summary>
        /// Example: width 700 with a 16 px bar gives 684/172 = 3 columns. Height 500 gives 2 full
        /// rows. 10 items give 4 rows, so Maximum = (4-2)*3 = 6. With 0 columns nothing is updated.
        /// </summary>
        private void SetColsRows()
        {
            //draw disp item max cols (y)
            this._cols = (this.ClientSize.Width - this.vsbScrollBar.Width) / GRID_WIDTH;
            //draw disp item visible rows
            int visibleRows = this.ClientSize.Height / GRID_HEIGHT;

            int cntItem = this._thumbItemMng.GetItemCount();

            if (0 < this._cols)
            {
                //draw disp item max rows
                this._rows = (cntItem / this._cols + ((cntItem % this._cols) > 0 ? 1 : 0));

                //scroll range min
                this.vsbScrollBar.Minimum = 0;

                //scroll range max = (draw disp item max rows (y) - draw disp item max cols (y) ) * dip
                this.vsbScrollBar.Maximum = (_rows - visibleRows) * SCALE;

                if (_rows <= visibleRows)
                {
                    this.vsbScrollBar.Visible = false;
                }
                else
                {
                    this.vsbScrollBar.Visible = true;
                }
            }
        }

        /// <summary>
        /// Returns false with no items and leaves the indices untouched. Example: 3 columns, value
        /// 7, height 500 give start 3*(7/3) = 6 and end 6 + 3*(3+1) = 18. end can pass the item
        /// count, and callers handle null items.
        /// </summary>
        private bool GetDrawIndex(ref int startIndex, ref int endIndex)
        {
            bool base_ret = false;

            //＜コメント＞
            //描画開始位置 ＝ 表示可能列数 ＊ (スクロールバーの値 / スケール)
            //描画終了位置 ＝ 表示可能列数 ＊ (y方向描画可能数＋１)
            //    先にＳｔａｒｔＩｎｄex作成

            //thumbnail count
            int cntItem = this._thumbItemMng.GetItemCount();

            if (0 < cntItem)
            {
                //check scroll value < 0 : scroll value = 0
                int scrollPos = this.vsbScrollBar.Value < 0 ? 0 : this.vsbScrollBar.Value;
                //表示可能行数作成（表示判断は曖昧だがそこまで厳密にいらないので「切れたら表示しない」で対応）
                int yDispCnt = this.ClientSize.Height / GRID_HEIGHT + 1;
                //start draw point
                startIndex = _cols * (scrollPos / SCALE);
                //end draw point
                endIndex = startIndex + _cols * (yDispCnt + 1);

                base_ret = true;
            }

            return base_ret;
        }

        private void DrawBase(Graphics g)
        {
            int startIndex = 0;
            int endIndex = 0;
            
            if (0 < this._thumbItemMng.GetItemCount())
            {
                this.BackColor = Color.White;
            }
            else
            {
                this.BackColor = Color.Gray;
            }

            //get start and end
            if (GetDrawIndex(ref startIndex, ref endIndex))
            {
                int xpos = 0;           //start point for x
                int ypos = 0;           //start point for y
                int cnt = 0;            //draw grid count interval for x
            
                //in drawing up and down grid length are optimized to 74
                ypos = (-GRID_HEIGHT / SCALE) * (this.vsbScrollBar.Value % SCALE);

                for (int i = startIndex; i < endIndex; i++)
                {
                    //if x coordinate over limit, reset x position, y position to next row
                    if (this._cols <= cnt)
                    {
                        cnt = 0;
                        xpos = 0;
                        ypos = ypos + GRID_HEIGHT;
                    }

                    ThumbItem thumbItem = this._thumbItemMng.GetItem(i);
                    if (thumbItem != null)
                    {
                        try
                        {
                            thumbItem.Draw(g, new Point(xpos, ypos), this.Font);

                            //if draw stop and now drawing, redraw! 
                            if (_isDrawStop == false)
                            {
                                _isDrawStop = thumbItem.IsLoad ? _isDrawStop : false;
                            }
                        }
                        catch (ArgumentException)
                        {
                            /// nop
                        }   
                    }
                    //adding x coordinate
                    xpos = xpos + GRID_WIDTH;
                    //count for control when count bigger than limit reset x position and add y position
                    cnt = cnt + 1;
                }

                //thread start because get thumbnail and draw to panel

                //if drawing mode then drawing
                if (_isScroll == false && _isDrawStop == false)
                {
                    // A loader that is still running is left alone. _isRedraw makes it invalidate
                    // when done, which starts a loader for the current range.
                    // _isDrawing is set before the start, so a StopDraw right after it waits for
                    // the new loader.
                    if (this._thread == null || this._thread.ThreadState == System.Threading.ThreadState.Stopped)
                    {
                        this._thread = new System.Threading.Thread(DrawThumbnailImage);
                        this._thread.Priority = System.Threading.ThreadPriority.BelowNormal;
                        this._isDrawing = true;
                        this._thread.Start();
                    }
                    else if (this._thread.ThreadState != System.Threading.ThreadState.Running)
                    {
                        this._thread.Abort();
                        this._thread = new System.Threading.Thread(DrawThumbnailImage);
                        this._thread.Priority = System.Threading.ThreadPriority.BelowNormal;
                        this._isDrawing = true;
                        this._thread.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Runs on its own thread and paints through CreateGraphics. It stops at the first null
        /// item or when scrolling or a stop starts, so half-loaded ranges are finished on a later
        /// pass.
        /// </summary>
        private void DrawThumbnailImage()
        {
            //create draw instance
            Graphics g = this.CreateGraphics();

            int startIndex = 0;
            int endIndex = 0;

            this._isDrawing = true;
            //get start and end
            if (GetDrawIndex(ref startIndex, ref endIndex))
            {
                //get ThumbItem and thumbnail
                for (int i = startIndex; i < endIndex; i++)
                {
                    ThumbItem thumbItem = this._thumbItemMng.GetItem(i);
                    if (this._isScroll || this._isDrawStop || thumbItem == null)
                    {
                        //check scroll, check continue
                        break;
                    }

                    // Only unloaded items are fetched. SetIsLoadFalse is how an item is made to
                    // reload.
                    if (!thumbItem.IsLoad)
                    {
                        try
                        {
                            //if not thumbnail thumb loaded, load&draw thumbnail
                            thumbItem.DrawThumbAndIcon(g);
                        }
                        catch (System.Runtime.InteropServices.ExternalException)
                        {
                            //if GDI+ error because form closed then break loop.
                            break;
                        }
                        catch (ArgumentException)
                        {
                            break;
                        }
                    }
                }
            }
            g.Dispose();

            // Cleared before notifying, so a later StopDraw calls its callback directly. This also
            // runs when the items were cleared and there was nothing to draw.
            this._isDrawing = false;
            try
            {
                //if stop then call stop and callback function
                if (_isDrawStop == true)
                {
                    this.Invoke(this.NotifyDrawFinish);
                }
                //if valid then drawin again
                else if (_isRedraw == true)
                {
                    _isRedraw = false;
                    this.Invoke(new Notify(this.Invalidate));
                }
            }
            catch (System.InvalidOperationException)
            {
                /// nop
            }
        }

        /// <summary>
        /// Uses the same row offset as DrawBase. Example: value 7, 3 columns, mouse (200,100) gives
        /// y -74, row (174/222)+2 = 2, index 2*3+1 = 7. Returns -1 right of the last column. The
        /// index may pass the item count.
        /// </summary>
        private int GetOnMouseItemIndex()
        {
            //Get mouse position
            Point pos = this.PointToClient(Control.MousePosition);

            //Draw initialize point for Y
            int y = (-GRID_HEIGHT / SCALE) * (this.vsbScrollBar.Value % SCALE);

            //Get scroll bar value
            int scrollValue = this.vsbScrollBar.Value / SCALE;

            int xindex = pos.X / GRID_WIDTH;

            //get onMouse index
            int ret = -1;

            if (xindex > -1 && xindex < _cols)
            {
                //if scroll value smaller than 0 then scroll value = 0
                scrollValue = scrollValue > 0 ? scrollValue : 0;
                //mouse position(y) - initint draw point(y) / grid height + scroll value * cols => get click item
                ret = ((pos.Y - y) / GRID_HEIGHT + scrollValue) * _cols + pos.X / GRID_WIDTH;
            }

            return ret;
        }

        /// <summary>
        /// Without Ctrl, every selection is cleared first. Ctrl-click toggles one item and keeps
        /// the others. A click outside an item's hit area deselects that item.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            int index = GetOnMouseItemIndex();
            Point pos = this.PointToClient(Control.MousePosition);

            //control key is pressed.
            if (Control.ModifierKeys != Keys.Control)
            {
                //clear exist focus item
                this._thumbItemMng.ClearFocus();
            }

            //get click item
            if (-1 < index && index < this._thumbItemMng.GetItemCount())
            {
                ThumbItem item = this._thumbItemMng.GetItem(index);
                if (item != null)
                {
                    //get onMouse control
                    int ret = item.GetItemInfo(pos);

                    //change back color
                    item.IsSelected = 0 < ret ? !item.IsSelected : false;
                }
            }

            //refresh
            this.Invalidate();

            base.OnClick(e);
        }

        /// <summary>
        /// ret is a HitInfo bit mask, so one double-click can trigger several actions. A missing
        /// file, or a Win32Exception from Process.Start, shows the message and removes the item.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            ThumbItem thumbItem = null;
            int index = GetOnMouseItemIndex();
            Point pos = this.PointToClient(Control.MousePosition);

            try
            {
                if (-1 < index && index < this._thumbItemMng.GetItemCount())
                {
                    //get double click thumbItem
                    thumbItem = this._thumbItemMng.GetItem(index);
                    //check file exist
                    if (File.Exists(thumbItem.Data.FullPath))
                    {
                        //get onMouse control
                        int ret = thumbItem.GetItemInfo(pos);

                        //call program from extension
                        if (0 < (ret & (int)HitInfo.DispFile))
                        {
                            Program.OpenFile(Path.GetFullPath(thumbItem.Data.FullPath));
                        }
                        if (0 < (ret & (int)HitInfo.DispGpsInfoDlg))
                        {
                            //show gps
                            if (thumbItem.Data.HasGpsInfo)
                            {
                                GpsInfoForm gpsInfoForm = new GpsInfoForm(thumbItem.Data.FullPath);
                                gpsInfoForm.ShowDialog();
                                gpsInfoForm.Dispose();
                            }
                        }
                        if (0 < (ret & (int)HitInfo.DispMemoInfoDlg))
                        {
                            //show memo & sound
                            if (thumbItem.Lock == false)
                            {
                                if (thumbItem.Data.HasMemoInfo)
                                {
                                    // Pauses background loading while the dialog is open. Cleared
                                    // again below.
                                    this._isDrawStop = true;
                                    thumbItem.Lock = true;

                                    MemoEditForm memoEditForm = new MemoEditForm(thumbItem.Data);
                                    DialogResult dr = memoEditForm.ShowDialog();
                                    memoEditForm.Dispose();

                                    if (dr == DialogResult.OK)
                                    {
                                        thumbItem.Lock = true;
                                        thumbItem.SetIsLoadFalse();
                                    }
                                    else
                                    {
                                        thumbItem.Lock = false;
                                    }

                                    if (Common.isMovFile(thumbItem.Data.FullPath))
                                    {
                                        MovMng.StopSound();
                                    }
                                    else
                                    {
                                        JpegMng.StopSound();
                                    }

                                    // Deletes numbered temp wave files from 0 upward and stops at
                                    // the first missing number, so files after a gap are kept.
                                    int index2 = 0;
                                    string filePathWav = Settings.Default.TmpDirPath + @"\\" + Settings.Default.WaveFileName;
                                    while (File.Exists(filePathWav + index2 + ".wav"))
                                    {
                                        File.Delete(filePathWav + index2 + ".wav");

                                        index2++;
                                    }

                                    this._isDrawStop = false;
                                }
                            }
                        }
                        if (0 < (ret & (int)HitInfo.DispClipInfo))
                        {
                            if (thumbItem.Data.HasClipInfo)
                            {
                                ClipForm clipForm = new ClipForm(thumbItem.Data.FullPath);
                                clipForm.ShowDialog();
                                clipForm.Dispose();
                            }
                        }
                    }
                    else if (thumbItem != null)
                    {
                        throw new Win32Exception();
                    }
                }
            }
            catch (Win32Exception w32Ex)
            {
                MessageBox.Show(w32Ex.Message, Resources.ERR_MSG_TITLE,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                this._thumbItemMng.Remove(thumbItem);
                this.Refresh();
            }

            //refresh
            this.Invalidate();

            base.OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            DrawBase(e.Graphics);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            SetColsRows();
            this.Refresh();
        }

        /// <summary>
        /// Moves one step per wheel event whatever the Delta size, within 0 to Maximum. The value
        /// change triggers vsbScrollBar_ValueChanged.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (0 < e.Delta)
            {
                if (0 < this.vsbScrollBar.Value)
                {
                    this.vsbScrollBar.Value -= 1;
                }
            }
            else
            {
                if (this.vsbScrollBar.Value < this.vsbScrollBar.Maximum)
                {
                    this.vsbScrollBar.Value += 1;
                }
            }

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Repaints at once with what is loaded. The worker then waits for scrolling to settle
        /// before loading.
        /// </summary>
        private void vsbScrollBar_ValueChanged(object sender, EventArgs e)
        {
            this.Refresh();

            if (bgwDrawThumbnail.IsBusy!=true)
            {
                // Start the asynchronous operation.
                bgwDrawThumbnail.RunWorkerAsync();
            }
        }

        private delegate void RefreshDelegate();
        private void bgwDrawThumbnail_DoWork(object sender, DoWorkEventArgs e)
        {
            // While this is true, DrawBase starts no loader and a running loader breaks out.
            _isScroll = true;

            while (_isScroll)
            {
                int oldValue = this.vsbScrollBar.Value;

                // sleep
                System.Threading.Thread.Sleep(SLEEP_TIME);

                if (oldValue == this.vsbScrollBar.Value)
                {
                    _isScroll = false;
                }
            }

            try
            {
                // This Refresh reaches DrawBase with _isScroll false, which starts thumbnail
                // loading for the final position.
                this.Invoke(new RefreshDelegate(this.Refresh));
            }
            // exception Invalid Operation Exception!catch
            catch (System.InvalidOperationException)
            {
            }
        }
    }
}
