/*
 * Builds a folder tree of every logical drive, loads each folder's subfolders only when it is
 * expanded, and shows thumbnails for the .jpg, .jpeg and .mov files of the selected folder. Every
 * thumbnail refresh follows one pattern: set _isDrawThumbnail, call flwPicture.StopDraw with a
 * callback, and inside it reload if the flag is still set, then run flwPicture.Draw on the form's
 * thread through Invoke. A FileSystemWatcher is pointed at the shown folder so that changes there
 * trigger the same refresh. Printing, preview and print settings all rebuild _printPageMng from
 * the selected items in CreatePrintPage before pdcPrintDoc runs; BeginPrint resets the counters
 * and PrintPage draws pages until DrawPrintPage returns false. Win32 wraps the shell and user
 * calls used to fetch small folder and drive icons.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using System.Reflection;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Drawing.Printing;

using RALVIRIX.ME2.Properties;
namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// 香盤作成ツールのフォームクラスです　
    /// </summary>
    public partial class frmMain : Form
    {
        /// <summary>
        /// Holds the thumbnail items. The file list, the selection, the Open target and the print
        /// input are all read from it.
        /// </summary>
        private ThumbItemMng _thumbItemMng = ThumbItemMng.GetInstance();
        /// <summary>
        /// Rebuilt by CreatePrintPage before each print or preview. The pdcPrintDoc handlers use
        /// it, so it must be set before the document starts printing.
        /// </summary>
        private PrintPageMng _printPageMng;

        /// <summary>
        /// Set just before StopDraw. The first queued callback that finds it true reloads and
        /// draws, then clears it, so later callbacks of the same burst do nothing.
        /// </summary>
        private bool _isDrawThumbnail;
        /// <summary>
        /// Holds the top menu under the mouse, so frmMain_Activated can reopen its drop-down.
        /// </summary>
        private ToolStripMenuItem CurrentMenuItem = null;   // メニューアイテム
        private IntPtr _hImgSmall;    //the handle to the system image list
        /// <summary>
        /// Reused by every SHGetFileInfo call. Its hIcon is overwritten on each call and destroyed
        /// once the icon is copied.
        /// </summary>
        private SHFILEINFO _shinfo= new SHFILEINFO();
        private Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Created by PrintMenuItem_Click. During a real print, BeginPrint and PrintPage write
        /// progress text to its label.
        /// </summary>
        public PrintingForm printingFrm;
        /// <summary>
        /// Set to 1 in BeginPrint and raised by one for each page that reports more to come. For a
        /// 3-page job the label reads 1, 2, 3, because the last page does not raise it.
        /// </summary>
        private int nowPageCount;
        public int pageCount;
        /// <summary>
        /// Set through setCancel and cleared at the start of each real print. The next PrintPage
        /// call then cancels the job.
        /// </summary>
        private bool isCancelPrint;
        /// <summary>
        /// Copied from the printing form and formatted with nowPageCount as its only argument.
        /// </summary>
        public string strPrntMessage;

        /// <summary>
        /// True while a preview or the print-settings dialog is open. Page handlers then leave the
        /// printing form, its counter and the cancel flag alone.
        /// </summary>
        private bool isPrintPreview;

        /// <summary>
        /// 香盤作成ツールのフォームクラスです
        /// </summary>
        public frmMain()
        {
            InitializeComponent();
            CreateDirectoryTree();
            // PrintPage is attached here, while BeginPrint is attached by the designer code.
            pdcPrintDoc.PrintPage += new PrintPageEventHandler(pdcPrintDoc_PrintPage);
        // When no title font is stored, it defaults to the form's font family at 8 points. It is
        // not saved here.
        if (Settings.Default.TitleFont == null)
            {
                Settings.Default.TitleFont = new Font(this.Font.FontFamily, 8);
            }

        // Set after InitializeComponent, so it replaces the size that the resources applied.
        this.Size = new Size(917, 717);

        }

        #region 初期描画
        /// <summary>
        /// Tree形式でディレクトリを作成
        /// </summary>
        private void CreateDirectoryTree() {

            // Must run before any node is added, so that the app folder's icon sits at index 0,
            // the index AddNode gives plain folders.
            AddDirectoryIcon();

            // ドライブを追加
            string[] drives = Environment.GetLogicalDrives();
            foreach (string dirName in drives) {
                DirectoryInfo dir = new DirectoryInfo(dirName);
                // The "Dummy" child makes the tree show an expand glyph. AddChildNodes clears it
                // on the first expand.
                AddNode(dir, null, true).Nodes.Add("Dummy");
            }

            treDirectory.ImageList = lstDirectoryIcon;
        }

        /// <summary>
        /// ノードの子を追加する。
        /// </summary>
        /// <param name="node">ノード</param>
        /// <param name="depth">階層の深さ</param>
        private void AddChildNodes(TreeNode node, int depth) {
            // Nodes are cleared before reading, so a re-expand reloads the folder. If the read
            // then fails, the node is left with no children.
            try {
                node.Nodes.Clear();
                // The folder is read from the DirectoryInfo that AddNode keeps in Tag; FullPath
                // joins the node texts with "\", which is no file path where the root is "/".
                DirectoryInfo dir = (DirectoryInfo)node.Tag;

                // ディレクトの子を追加
                foreach (DirectoryInfo info in dir.GetDirectories()) {
                    // A depth of 0 adds nothing. Hidden and system folders are skipped, and each
                    // added folder gets its own "Dummy" placeholder.
                    if (depth != 0 &&
                        ((info.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden) &&
                            ((info.Attributes & FileAttributes.System) != FileAttributes.System)) {
                                AddNode(info, node, false).Nodes.Add("Dummy");
                    }
                }
            } catch (IOException) {
            } catch (UnauthorizedAccessException) {
            } catch (Exception ex) {
                // Access and I/O errors are silent, while any other failure is reported in a
                // message box.
                MessageBox.Show(ex.Message, Resources.ERR_MSG_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 子ノードがある時に孫ノードを作る
        /// できる限り表示が変わらないように、表示中のものに関しては削除と作成せず、足りないものだけ作る。
        /// </summary>
        /// <param name="node">目印ノード</param>
        private void AddGrandchildNodes(TreeNode node) {
            // Walks the direct children through NextNode. Only children with no nodes get loaded,
            // so a child that still holds its "Dummy" (count 1) is left as it is.
            int max = node.GetNodeCount(false);
            TreeNode tmpNode = node.FirstNode; ;

            for (int i = 0; i < max; i++) {
                if (tmpNode.GetNodeCount(false) == 0) {
                    AddChildNodes(tmpNode, 1);
                }
                tmpNode = tmpNode.NextNode;
            }
        }
        /// <summary>
        /// ディレクトリ用アイコンの設定
        /// </summary>
        private void AddDirectoryIcon() {
            // app
            string dir = System.IO.Path.GetDirectoryName(
                Assembly.GetEntryAssembly().Location);
            // Reads the folder of the entry assembly; its shell icon becomes image 0.
            DirectoryInfo info = new DirectoryInfo(dir);

            uint flags =
                Win32.SHGFI_ICON |
                Win32.SHGFI_SMALLICON;

            _hImgSmall = Win32.SHGetFileInfo(
                 info.FullName,
                 Win32.SHGFI_SMALLICON,
                 ref _shinfo,
                 (uint)Marshal.SizeOf(_shinfo),
                 flags);

            Icon fileIcon = Icon.FromHandle(_shinfo.hIcon);

            // ToBitmap copies the pixels into a new bitmap, which lets the shell handle be
            // destroyed on the next line.
            lstDirectoryIcon.Images.Add(fileIcon.ToBitmap());
            Win32.DestroyIcon(_shinfo.hIcon);
        }

        /// <summary>
        /// ノードを追加する。
        /// </summary>
        /// <returns>追加したノード</returns>
        private TreeNode AddNode(DirectoryInfo dirInfo, TreeNode parentNode, bool isDrive) {
            TreeNode node = new TreeNode(dirInfo.Name);
            try {
                // Only a non-drive folder whose attributes are exactly Directory uses shared image
                // 0. A folder with Directory|ReadOnly, or any drive, fetches its own shell icon
                // instead.
                if ((dirInfo.Attributes == FileAttributes.Directory) && !isDrive) {
                    // 通常のディレクトリ
                    node.ImageIndex = 0;
                    node.SelectedImageIndex = 0;
                } else {
                    try {
                        uint flags =
                            Win32.SHGFI_ICON |
                            Win32.SHGFI_SMALLICON;

                        // Get the small icon from the handle
                        _hImgSmall = Win32.SHGetFileInfo(
                             dirInfo.FullName,
                             Win32.SHGFI_SMALLICON,
                             ref _shinfo,
                             (uint)Marshal.SizeOf(_shinfo),
                             flags);

                        Icon fileIcon = Icon.FromHandle(_shinfo.hIcon);

                        // Each such node appends one more image, so the list grows with every
                        // drive or flagged folder that is added.
                        lstDirectoryIcon.Images.Add(fileIcon);
                        // The image list keeps its own copy, so the shell's icon is freed.
                        Win32.DestroyIcon(_shinfo.hIcon);
                        // The icon just appended is always the last one, at Count - 1.
                        node.ImageIndex = lstDirectoryIcon.Images.Count - 1;
                        node.SelectedImageIndex = lstDirectoryIcon.Images.Count - 1;
                    } catch (ArgumentException) {
                    }
                }

                // AddChildNodes and DrawThumbnail read this DirectoryInfo back from Tag.
                node.Tag = dirInfo;

                // A null parent makes the node a root.
                if (parentNode == null) {
                    treDirectory.Nodes.Add(node);
                } else {
                    parentNode.Nodes.Add(node);
                }
            } catch (UnauthorizedAccessException) {
                // NOP
            } catch (System.IO.IOException) {
                // NOP
            }
            return node;
        }

        /// <summary>
        /// 指定ディレクトリから指定拡張子のファイル名を一覧取得する
        /// </summary>
        private string[] GetFileNames(string dirPath, string[] patterns) {
            var fileList = new List<string>();
            var dirInfo = new DirectoryInfo(dirPath);

            // A missing folder gives an empty array.
            if (dirInfo.Exists) {
                // One GetFiles call per pattern, appended in pattern order without removing
                // duplicates. If one pattern fails, a message is shown and the other patterns
                // still run.
                foreach (var pattern in patterns) {
                    try {
                        fileList.AddRange(Directory.GetFiles(dirPath, pattern));
                    } catch (Exception ex) {
                        MessageBox.Show(ex.Message, Resources.ERR_MSG_TITLE,
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }

            return fileList.ToArray();
        }
        #endregion

        /// <summary>
        /// 印刷用イメージ作成
        /// </summary>
        private void CreatePrintPage()
        {
            if (treDirectory.SelectedNode == null)
            {
                Settings.Default.NodePath = string.Empty;
            }
            else
            {
                // FullPath joins the node texts with the tree's path separator.
                Settings.Default.NodePath = treDirectory.SelectedNode.FullPath;
            }
            // With IsDirTitle set, the title becomes that node path and the settings are saved at
            // once.
            if (Settings.Default.IsDirTitle)
            {
                Settings.Default.TitleName = Settings.Default.NodePath;
                Settings.Default.Save();
            }
            // The page manager takes the selection as it stands at this call, so a later change in
            // selection needs another call.
            _printPageMng = new PrintPageMng(_thumbItemMng.GetSelectedItems());
        }

        #region フォーム動作
        /// <summary>
        /// フォームのリサイズが開始されたことを通知、サムネイル描画処理が中断する
        /// </summary>
        protected override void OnResizeBegin(EventArgs e)
        {
            // An empty callback stops drawing without scheduling a redraw; OnResizeEnd schedules
            // it.
            flwPicture.StopDraw(delegate() { });
            base.OnResizeBegin(e);
        }
        /// <summary>
        /// フォームのリサイズが終了したことを通知、描画中止されたサムネイル描画処理が再開。
        /// </summary>
        protected override void OnResizeEnd(EventArgs e)
        {
            _isDrawThumbnail = true;
            flwPicture.StopDraw(delegate()
            {
                if (_isDrawThumbnail)
                {
                    // Invoke runs Draw on the form's thread, whichever thread StopDraw uses for
                    // the callback.
                    this.Invoke(new Notify(flwPicture.Draw));
                    _isDrawThumbnail = false;
                }
            });

            base.OnResizeEnd(e);
        }

        /// <summary>
        /// Splitterの移動が終わったら、TreeにFocusがいく。
        /// </summary>
        private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            treDirectory.Select();
        }
        #endregion

        #region 印刷
        /// <summary>
        /// ページの印刷を行う。
        /// 印刷が中止になると、印刷を取り消す。印刷するページが残っていれば続けて印刷する。
        /// </summary>
        private void pdcPrintDoc_PrintPage(object sender, PrintPageEventArgs e)
        {
            // setCancel sets this flag from outside, and the next page sets e.Cancel.
            if (isCancelPrint){
                e.Cancel = true;
            }

            // True means another page remains. HasMorePages then asks the document for one more
            // PrintPage call. Preview runs skip the counter and the label.
            if (_printPageMng.DrawPrintPage(e)) {
                if (!isPrintPreview) {
                    nowPageCount++;

                    // The label belongs to printingFrm, so the update is marshalled to the form's
                    // thread.
                    this.Invoke((MethodInvoker)delegate {
                        printingFrm.lblPrntMessage.Text = string.Format(strPrntMessage, nowPageCount);
                    });
                }
                e.HasMorePages = true;
            }
        }

        /// <summary>
        /// 印刷開始时処理
        /// </summary>
        private void pdcPrintDoc_BeginPrint(object sender, PrintEventArgs e)
        {
            // Only real prints reset the cancel flag and the counter. A preview leaves both alone.
            if (!isPrintPreview)
            {

                isCancelPrint = false;

                nowPageCount = 1;

                this.Invoke((MethodInvoker)delegate {
                    printingFrm.lblPrntMessage.Text = string.Format(strPrntMessage, nowPageCount);
                });
            }

            // Called at the start of every run, previews included.
            _printPageMng.ClearImageIndex();
        }
        #endregion

        #region メニュー
        /// <summary>
        /// OpenMenuItemが押されたときの処理
        /// 関連付けに基づいたアプリを起動する。
        /// </summary>
        private void OpenMenuItem_Click(object sender, EventArgs e)
        {
            string[] fileNames = _thumbItemMng.GetSelectedFiles();

            // An empty selection does nothing, and with several files selected only the first is
            // opened.
            if (fileNames.Length > 0)
            {
                 Program.OpenFile(fileNames[0]);
            }
        }

        /// <summary>
        /// 全て選択ボタンを押したときに選択されている画像を全てを選択する。
        /// </summary>
        private void AllItemSelectMenuItem_Click(object sender, EventArgs e)
        {
            // After selecting everything, the panel is redrawn with the usual flag-and-callback
            // pattern.
            _thumbItemMng.SelectAll();

            //---- 描画通知
            _isDrawThumbnail = true;
            flwPicture.StopDraw(delegate()
            {
                if (_isDrawThumbnail)
                {
                    this.Invoke(new Notify(flwPicture.Draw));
                    _isDrawThumbnail = false;
                }
            });
        }

        /// <summary>
        /// プリントプレビュー表示を行う。
        /// </summary>
        private void PrintSettingMenuItem_Click(object sender, EventArgs e) {
            // The flag stays set for the whole dialog. PrintForm gets the document and
            // CreatePrintPage, so it can rebuild the pages itself.
            isPrintPreview = true;
            CreatePrintPage();
            //オブジェクトを作成 お客様機種専用プリンタドライバ対応
            PrintForm frmPrintForm = new PrintForm(pdcPrintDoc, CreatePrintPage);
            frmPrintForm.Owner = this;
            frmPrintForm.ShowDialog();

            //印刷ドキュメントの破棄 お客様機種専用プリンタドライバ対応
            pdcPrintDoc.Dispose();
            // The flag is cleared only after the modal dialog has closed and the document has been
            // disposed.
            isPrintPreview = false;
        }

        //印刷の中止を設定 お客様機種専用プリンタドライバ対応
        public void setCancel() {
            // Called from outside this form, and read by the next PrintPage call.
            isCancelPrint = true;
        }
        //印刷プレビュー用のフラグをオンにする お客様機種専用プリンタドライバ対応
        public void setOnPrintPreview()
        {
            isPrintPreview = true;
        }
        public void setOffPrintPreview()
        {
            isPrintPreview = false;
        }
        /// <summary>
        /// 印刷を行うフォームを開き、印刷を行う。
        /// </summary>
        private void PrintMenuItem_Click(object sender, EventArgs e) {
            // Pages are built before the dialog opens, from the selection at click time.
            CreatePrintPage();

            printDialog.Document = pdcPrintDoc;
            // StandardPrintController prints without the framework's progress window, because
            // progress is shown on printingFrm instead.
            printDialog.Document.PrintController = new StandardPrintController();

            pageCount = _thumbItemMng.GetSelectedItems().Count;

            // Nothing is printed unless the dialog returns OK. The document is disposed either
            // way.
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                //印刷画面の表示 お客様機種専用プリンタドライバ対応
                printingFrm = new PrintingForm(printDialog);
                printingFrm.Owner = this;

                strPrntMessage = printingFrm.strPrntMessage;

                // A result of No from the printing form leads to the disconnect error, shown on
                // the default desktop.
                if (printingFrm.ShowDialog() == DialogResult.No)
                {
                    //プリント状態が15秒以上変化がなかった場合はエラーを出します。 お客様機種専用プリンタドライバ対応
                    MessageBox.Show(Resources.ERR_DISCNCT_MSG, Resources.ERR_MSG_TITLE,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

            }
            //印刷ドキュメントの破棄 お客様機種専用プリンタドライバ対応
            pdcPrintDoc.Dispose();
        }

        /// <summary>
        /// プリントプレビュー表示ボタンが押された時の処理を行う。
        /// </summary>
        private void PreviewMenuItem_Click(object sender, EventArgs e) {
            // The preview flag covers the whole dialog, and it is cleared again whether or not an
            // exception occurs.
            isPrintPreview = true;
            PrintPreviewDialog dlgPrintPreview = new PrintPreviewDialog();
            try {
                CreatePrintPage();

                // Mono's preview control prints into the document's controller when it already is a
                // PrintControllerWithStatusDialog: an earlier preview's, or the one Mono's PrintDialog wraps around
                // it on OK, whose window the printing thread owns (showing it again hangs). A plain controller
                // makes each preview wrap its own.
                pdcPrintDoc.PrintController = new StandardPrintController();
                dlgPrintPreview.Document = pdcPrintDoc;
                dlgPrintPreview.ShowDialog();
                dlgPrintPreview.Dispose();
            } catch (Exception ex) {
                // On failure, the dialog is disposed before the error is shown.
                dlgPrintPreview.Dispose();
                MessageBox.Show(ex.Message, Resources.ERR_MSG_TITLE,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            isPrintPreview = false;
        }

        /// <summary>
        /// 終了ボタンが押された時
        /// </summary>
        private void ExitMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }
        /// <summary>
        /// バージョン情報ボタンが押された時にバージョン情報ダイヤログを表示する。
        /// </summary>
        private void VersionInfoMenuItem_Click(object sender, EventArgs e) {
            AboutBox aboutBox = new AboutBox();
            aboutBox.ShowDialog();
        }
        /// <summary>
        /// マウスがメニューバーに入ったとき
        /// </summary>
        private void ToolStripMenuItem_MouseEnter(object sender, EventArgs e)
        {
            // Only FileMenu and HelpMenu are wired to this handler, so the cast holds.
            CurrentMenuItem = (ToolStripMenuItem)sender;
        }
        /// <summary>
        /// マウスがメニューバーから出たとき
        /// </summary>
        private void ToolStripMenuItem_MouseLeave(object sender, EventArgs e)
        {
            CurrentMenuItem = null;
        }
        /// <summary>
        /// フォームアクティブになったとき
        /// </summary>
        private void frmMain_Activated(object sender, EventArgs e)
        {
            // マウスがメニュー上にあるときは、再びドロップダウンを表示する。
            if (CurrentMenuItem != null)
            {
                // Reopens the drop-down once and clears the field, so a later activation does not
                // open it again.
                CurrentMenuItem.ShowDropDown();
                CurrentMenuItem = null;
            }
        }
        /// <summary>
        /// 選択されている画像の枚数が0以下の場合は、印刷、プレビューを選択できないようにする。
        /// </summary>
        private void FileMenu_DropDownOpened(object sender, EventArgs e)
        {
            // Preview and Print are enabled only when at least one file is selected.
            // PrintSettingMenuItem is not changed here.
            if (_thumbItemMng.GetSelectedFiles().Length < 1)
            {
                PreviewMenuItem.Enabled = false;
                PrintMenuItem.Enabled = false;
            }
            else
            {
                PreviewMenuItem.Enabled = true;
                PrintMenuItem.Enabled = true;
            }
        }
        #endregion

        #region TreeView
        /// <summary>
        /// treDirectoryExpand前
        /// </summary>
        private void treDirectory_BeforeExpand(object sender, TreeViewCancelEventArgs e) {

            // 選択された場所の子を追加する。
            AddChildNodes(e.Node, 1);
        }

        private void treDirectory_BeforeSelect(object sender, TreeViewCancelEventArgs e) {
        }

        private void treDirectory_AfterSelect(object sender, TreeViewEventArgs e) {
            // Every selection change triggers a full reload of the thumbnails.
            DrawThumbnail();
        }
        

        /// <summary>
        /// Changed, Created, Deleted and Renamed all arrive here. SynchronizingObject is the form,
        /// so these events are raised on its thread.
        /// </summary>
        private void fileWatcher_Changed(object source, FileSystemEventArgs e) {
            DrawThumbnail();
        }

        #endregion

        /// <summary>
        /// IMAGEサムネイルを更新する。
        /// </summary>
        private void DrawThumbnail() {
            _isDrawThumbnail = true;

            //---- 描画通知
            flwPicture.StopDraw(delegate()
            {
                if (_isDrawThumbnail)
                {
                    // Waits 500 ms before reading the folder. The node is read afterwards, so the
                    // selection current at that moment is used.
                    Thread.Sleep(500);

                    // Treeから選択されたフォルダ内のファイルを取得。
                    string dirPath = ((DirectoryInfo)treDirectory.SelectedNode.Tag).FullName;

                    // 表示中のフォルダを監視する
                    fileWatcher.Path = dirPath;
                    // The watcher moves to the folder now shown, so only changes there cause
                    // refreshes.
                    fileWatcher.EnableRaisingEvents = true;

                    // 表示するファイル拡張子を指定する
                    string[] filePatterns = { "*.jpg", "*.jpeg", "*.mov" };
                    string[] filePaths = GetFileNames(dirPath, filePatterns);

                    // アイテムマネージャをクリヤして再登録
                    _thumbItemMng.Clear();

                    bool isErr = false;
                    foreach(string path in filePaths)
                    {
                        // A path of 261 characters or more stops the loop with a warning, while a
                        // path of 260 passes. After the Clear above, the panel is then drawn
                        // empty.
                        if (path.Length >= (260+1))
                        {
                            MessageBox.Show(Resources.ERR_FILE_PATH_OVER, Resources.ERR_MSG_TITLE,
                                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            isErr = true;
                            break;
                        }
                    }
                    if (!isErr)
                    {
                        _thumbItemMng.AddRange(filePaths);
                    }

                    //---- フォルダ内ファイル名取得完了通知
                    this.Invoke(new Notify(flwPicture.Draw));
                    _isDrawThumbnail = false;
                }
            });
        }

        protected override void Dispose(bool disposing)
         {
             if (disposing && (components != null))
             {
                 // Disposing the container also disposes the image list created with it.
                 components.Dispose();
             }
             base.Dispose(disposing);
         }
    }
   
    /// <summary>
    /// Holds the shell and user calls that fetch and free small icons.
    /// </summary>
    internal class Win32
    {

      /// <summary>
      /// SHGFI_ICON asks SHGetFileInfo to put an icon handle in hIcon. That handle must be freed
      /// with DestroyIcon.
      /// </summary>
      public const uint SHGFI_ICON = 0x000000100;     // get icon
      public const uint SHGFI_LARGEICON = 0x000000000;    // get large icon
      public const uint SHGFI_SMALLICON = 0x000000001;    // get small icon

      /// <summary>
      /// Fills psfi for the given path. cbSizeFileInfo must be the marshalled size of the
      /// structure.
      /// </summary>
      [DllImport("shell32.dll")]
      public static extern IntPtr SHGetFileInfo(
       
         string pszPath, 
         uint dwFileAttributes, 
         ref SHFILEINFO psfi,
         uint cbSizeFileInfo, 
         uint uFlags); 

      /// <summary>
      /// Frees an icon handle returned in SHFILEINFO.hIcon.
      /// </summary>
      [DllImport("user32.dll")]
      public static extern bool DestroyIcon(IntPtr hIcon);
        
    }
}
