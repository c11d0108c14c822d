/*
 * Dialog for print options: images per page, captions, memo colours and a title with its font. It
 * keeps them in a PropertyData instance and previews and prints a PrintDocument supplied by the
 * caller. The caller's Notify callback builds the pages, and the form calls it before every
 * preview refresh, Apply and print so the document matches the current options. The page count
 * comes from the selected files and images per page, and it drives the Prev/Next buttons. Printing
 * goes through the owning frmMain, which is told to turn its preview off before printing and back
 * on afterwards. The document is disposed when the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Text;
using System.Windows.Forms;

using RALVIRIX.ME2.Properties;

namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// 印刷フォームクラス
    /// </summary>
    public partial class PrintForm : Form
    {
        /// <summary>コール元にて印刷ページを組む処理を実行させるためのインスタンス</summary>
        private Notify CreatePrintPage;
        /// <summary>DataManagerのインスタンス</summary>
        private ThumbItemMng _thumbItemMng = ThumbItemMng.GetInstance();
        /// <summary>プリンタの印刷ドキュメント</summary>
	    private PrintDocument _printDocument;
        /// <summary>プロパティ情報の提供元、保存先</summary>
	    private PropertyData _data;
        /// <summary>印刷するページ数</summary>
        private int _printPageNum;
        /// <summary>印刷中止が押されたかを判断するフラグ</summary>
	    bool isCancelPrint;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pDoc">印刷情報を提供するインスタンス</param>
        /// <param name="callBackMethod">呼び出し元フォームでページを組む処理を実行させる</param>
        public PrintForm(PrintDocument pDoc, Notify callBackMethod)
        {
            // Controls must exist before Init, because Init both reads and sets them.
            InitializeComponent();
            // Runs before CreatePrintPage and _printDocument are assigned, so nothing reached from
            // Init may use either; the methods it calls do not.
            Init();
            this.CreatePrintPage = callBackMethod;
            this._printDocument = pDoc;
            // A plain controller, so that the preview pane wraps its own (see frmMain.PreviewMenuItem_Click).
            _printDocument.PrintController = new StandardPrintController();
            // The preview and the print path share this one document, so both show what the last
            // CreatePrintPage call built.
            ppcPrintPreview.Document = _printDocument;
        }

        /// <summary>
        /// 作成時の初期値設定
        /// </summary>
        private void Init()
        {
            // デフォルトを設定、反映
            _data.ReadDefault();
            // Fills the controls from the stored values; the font name is selected only after the
            // list below has been filled.
            this.InitComponentState();
            // 言語環境を考慮したフォント名の初期設定
            InstalledFontCollection fonts = new InstalledFontCollection();
            foreach (FontFamily family in fonts.Families)
            {
                // Only families with a Regular style are listed, because SaveProperties builds the
                // title font with new Font(name, size), which uses Regular and fails for a family
                // without it.
                if (family.IsStyleAvailable(FontStyle.Regular))
                {
                    cmbFontName.Items.Add(family.Name);
                }
            }
            fonts.Dispose();
            // IndexOf returns -1 when the stored name or size is not listed; both then fall back
            // to the first item. For example, a stored size of 12 is looked up as "12".
            int nameIndex = cmbFontName.Items.IndexOf(_data.TitleFont.Name);
            int sizeIndex = cmbFontSize.Items.IndexOf(_data.TitleFont.Size.ToString());
            cmbFontName.SelectedIndex = (-1 < nameIndex ? nameIndex : 0);
            cmbFontSize.SelectedIndex = (-1 < sizeIndex ? sizeIndex : 0);

            // Persists the values just read, before the user changes anything.
            _data.WriteData();
            // 印刷プレビュー画面の初期設定
            int fileCount = _thumbItemMng.GetSelectedFiles().Length;
            // Ceiling division: 7 files at 3 per page gives 2 + 1 = 3 pages, 6 files gives 2, and
            // 0 files gives 0. PrintImageNum must not be zero.
            _printPageNum
                = fileCount / _data.PrintImageNum
                  +
                  (fileCount % _data.PrintImageNum == 0 ? 0 : 1);
            // Preview visibility and form width follow the check state of the View menu item.
            this.SetVisiblePrintPreview();

            // メモタブグループの初期状態
            this.SetEnabledMemoTabGroup();
            // 表題タブグループの初期状態
            this.SetEnabledTitleTabGroup();
            // ボタンの初期設定
            this.InitButtonEnable();
        }

        /// <summary>
        /// ボタンの初期設定
        /// </summary>
        private void InitButtonEnable()
        {
            int fileCount = _thumbItemMng.GetSelectedFiles().Length;
            btnPrev.Enabled = false;
            // Next starts enabled only when the files do not fit on one page: 5 files at 4 per
            // page gives 1 > 0, so it is enabled; 4 files gives 0, so it is disabled.
            btnNext.Enabled = (0 < fileCount - _data.PrintImageNum ? true : false);
            // With no selected files, Print stays disabled.
            btnPrint.Enabled = (fileCount == 0 ? false : true);

        }

        /// <summary>
        /// 印刷オプション情報によるコンポーネントの初期値設定
        /// </summary>
        private void InitComponentState()
        {
            // 印刷タブ
            cmbPageNum.Text             = _data.PrintImageNum.ToString();
            chkPrintFileName.Checked    = _data.IsPrintFileName;
            chkPrintImgFrame.Checked    = _data.IsPrintFrame;
            chkPrintMakeDate.Checked    = _data.IsPrintMakeDate;
            chkPrintPageNo.Checked      = _data.IsPrintPageNo;
            chkPrintToday.Checked       = _data.IsPrintToday;

            // メモタブ
            chkPrintMemo.Checked        = _data.IsPrintMemo;
            // The colour swatches' BackColor is where the memo colours live while the form is
            // open; SaveProperties reads them back from there.
            chkTransparent.Checked      = _data.IsTransparent;
            chkPrintMemoFrame.Checked 	= _data.IsPrintMemoFrame;
            picTextColor.BackColor      = _data.MemoTextColor;
            picBackColor.BackColor      = _data.MemoBackColor;
            picFrameColor.BackColor     = _data.MemoFrameColor;

            // 表題タブ
            chkPrintTitle.Checked       = _data.IsPrintTitle;
            // The designer already checks rdbDirIsTitle, so assigning true raises no
            // CheckedChanged event; the branch below therefore fills the title itself.
            rdbDirIsTitle.Checked       = _data.IsDirTitle;
            cmbFontSize.Text            = _data.TitleFont.Size.ToString();
            if (rdbDirIsTitle.Checked)
            {
                rdbSetTitle.Checked = false;
                // Remove(2, 1) drops the third character, so at least three characters are
                // required or Remove throws; "abcd" becomes "abd". Shorter paths leave the text
                // unchanged.
                if (3 <= _data.NodePath.Length)
                {
                    txtTitle.Text = _data.NodePath.Remove(2,1);
                }
            }
            else
            {
                // Checking this raises rdbSetTitle_CheckedChanged, which clears the text box;
                // TitleName has to be assigned afterwards or it would be wiped.
                rdbSetTitle.Checked = true;
                txtTitle.Text = _data.TitleName;
            }
        }

        /// <summary>
        /// プロパティ情報の保存
        /// </summary>
        private void SaveProperties()
        {
            // 印刷タブ
            _data.PrintImageNum			= Int32.Parse(cmbPageNum.Text);
            // Int32.Parse on cmbPageNum.Text above throws unless the selected item is an integer
            // string.
            _data.IsPrintFileName		= chkPrintFileName.Checked;
            _data.IsPrintFrame      	= chkPrintImgFrame.Checked;
            _data.IsPrintMakeDate		= chkPrintMakeDate.Checked;
            _data.IsPrintPageNo			= chkPrintPageNo.Checked;
            _data.IsPrintToday			= chkPrintToday.Checked;

            // メモタブ
            _data.IsPrintMemo			= chkPrintMemo.Checked;
            _data.IsTransparent			= chkTransparent.Checked;
            _data.IsPrintMemoFrame 		= chkPrintMemoFrame.Checked;
            _data.MemoTextColor			= picTextColor.BackColor;
            _data.MemoBackColor			= picBackColor.BackColor;
            _data.MemoFrameColor		= picFrameColor.BackColor;

            // 表題タブ
            _data.IsPrintTitle			= chkPrintTitle.Checked;
            // In folder-title mode this stores the text derived from NodePath, not a user-entered
            // name.
            _data.TitleName           	= txtTitle.Text;
            // float.Parse uses the current culture, matching the Size.ToString() used when the
            // list was searched.
            _data.TitleFont   			= new Font(cmbFontName.Text, float.Parse(cmbFontSize.Text));
            _data.IsDirTitle       		= rdbDirIsTitle.Checked;

            // 変更内容を保存
            _data.WriteData();
        }

        /// <summary>
        /// 印刷プレビュー画面の表示状態の設定
        /// </summary>
        private void SetVisiblePrintPreview()
        {
            // One chained assignment sets both preview visibility and MaximizeBox to the menu
            // item's check state.
            bool isDisplay = tsmPrintPreviewItem.Checked;
            ppcPrintPreview.Visible
                = this.MaximizeBox
                = ppcPrintPreview.Visible = isDisplay;
            if (isDisplay)
            {
                // A fixed width of 862 makes room for the preview pane, and the form becomes
                // resizable.
                this.Width = 862;
                this.FormBorderStyle = FormBorderStyle.Sizable;
            }
            else
            {
                // Shrinks the form to the settings panel plus 8 pixels, so the preview is cut off,
                // and locks the size.
                this.Width = splitContainer.SplitterDistance + 8;
                this.FormBorderStyle = FormBorderStyle.FixedSingle;
            }
        }
        
        /// <summary>
        /// メモタブグループの有効状態の切り替え
        /// </summary>
        private void SetEnabledMemoTabGroup()
        {
            bool isEnabled = false;
            // Memo colours are editable only when memos are printed and exactly one image goes on
            // a page; the check compares the combo text with "1".
            if (chkPrintMemo.Checked && cmbPageNum.Text.Equals("1"))
            {
                isEnabled = true;
            }
            grpMemoColor.Enabled = isEnabled;
        }
        
        /// <summary>
        /// 表題タブグループの有効状態の切り替え
        /// </summary>
        private void SetEnabledTitleTabGroup()
        {
            bool isEnabled = false;
            // The title text and font groups are enabled or disabled together with the title check
            // box.
            if (chkPrintTitle.Checked)
            {
                isEnabled = true;
            }
            grpTitle.Enabled = isEnabled;
            grpTitleFont.Enabled = isEnabled;
        }

        /// <summary>
        /// フォームが閉じられた時にプリントドキュメントを開放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintForm_FormClosed( object sender, FormClosedEventArgs e )
        {
            // Disposes the document the caller passed in, so the caller must not use it after this
            // form closes.
            this._printDocument.Dispose();
        }

        /// <summary>
        /// プレビュー表示メニューがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsmPrintPreviewItem_Click( object sender, EventArgs e )
        {
            // CheckOnClick has already flipped the item's check state when Click runs. Pages are
            // rebuilt first so the invalidated preview redraws current content.
            this.CreatePrintPage();
            this.ppcPrintPreview.InvalidatePreview();
            this.SetVisiblePrintPreview();
        }
        
        /// <summary>
        /// OKボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK saves and closes; Cancel closes without saving, leaving only what was saved by an
            // earlier Apply.
            this.SaveProperties();
            this.Close();
        }
        
        /// <summary>
        /// Ｃancelボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
        /// <summary>
        /// 印刷ｵﾌﾟｼｮﾝボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrintOption_Click(object sender, EventArgs e)
        {
            PageSetupDialog dialog = new PageSetupDialog();
            dialog.Document = _printDocument;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Each margin is scaled by 2.54 and rounded, for example 100 becomes 254 and 39
                // becomes 99. The dialog edits the document's own default page settings, so the
                // change reaches the document directly.
                dialog.PageSettings.Margins.Left = (int)Math.Round(dialog.PageSettings.Margins.Left * 2.54);

                dialog.PageSettings.Margins.Right = (int)Math.Round(dialog.PageSettings.Margins.Right * 2.54);

                dialog.PageSettings.Margins.Top = (int)Math.Round(dialog.PageSettings.Margins.Top * 2.54);

                dialog.PageSettings.Margins.Bottom = (int)Math.Round(dialog.PageSettings.Margins.Bottom * 2.54);
            }
        }

        /// <summary>
        /// 印刷中止ボタン押下の設定
        /// </summary>
        public void setCancel()
        {
            // Public so that code outside this form can flag a cancel; btnPrint_Click checks the
            // flag after the printing form closes.
            isCancelPrint = true;
            return;
        }

        /// <summary>
        /// 印刷ボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrint_Click(object sender, EventArgs e)
        {

            ((frmMain)this.Owner).setOffPrintPreview();

            // Pages are built before the print dialog opens so printing uses the current options.
            // Owner must be a frmMain, because every cast in this method assumes it.
            this.CreatePrintPage();

            printDialog.Document = this._printDocument;
            // Installs a plain controller before the dialog; another one is installed again after
            // OK.
            printDialog.Document.PrintController = new StandardPrintController();
            ((frmMain)this.Owner).pageCount = this._thumbItemMng.GetSelectedItems().Count;

            // 印刷設定ダイアログをひらく
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                // Mono's PrintDialog wraps the controller in a PrintControllerWithStatusDialog on OK; the preview
                // pane would reuse it after printing (see frmMain.PreviewMenuItem_Click).
                printDialog.Document.PrintController = new StandardPrintController();
                ((frmMain) this.Owner).printingFrm = new PrintingForm(printDialog);

                ((frmMain)this.Owner).printingFrm.Owner = this;

                ((frmMain) this.Owner).strPrntMessage = ((frmMain) this.Owner).printingFrm.strPrntMessage;

                // 「MEプリント中」モーダレス保持
                if (((frmMain)this.Owner).printingFrm.ShowDialog() == DialogResult.No)
                {
                    // A No result from the printing form is reported as an error box on the
                    // default desktop.
                    MessageBox.Show(Resources.ERR_DISCNCT_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
                }

                // A cancel flagged during printing is passed on to the owner once the printing
                // form has closed.
                if (isCancelPrint)
                {
                    ((frmMain)this.Owner).setCancel();
                }
            }

            ((frmMain)this.Owner).setOnPrintPreview();

        }
        
        /// <summary>
        /// 適用ボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Saves, then reloads, so _data holds the stored values before the page count is
            // recomputed with the same ceiling division as Init.
            this.SaveProperties();
            _data.ReadDefault();
            
            // 印刷ページ数の取得
            string[] selectedFiles = _thumbItemMng.GetSelectedFiles();
            _printPageNum
                = selectedFiles.Length / _data.PrintImageNum
                  +
                  (selectedFiles.Length % _data.PrintImageNum == 0 ? 0 : 1);
            
            // プレビュー画面の初期状態
            ppcPrintPreview.StartPage = 0;
            // Button states are reset for the first page, which StartPage was just set to.
            this.InitButtonEnable();

            // Rebuilds the pages with the new options and forces the preview to redraw.
            this.CreatePrintPage();
            this.ppcPrintPreview.InvalidatePreview();
        }
        
        /// <summary>
        /// 前ページボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrev_Click(object sender, EventArgs e)
        {
            // Nothing happens on the first page. Moving from page 1 to page 0 disables Prev, and
            // moving back from any page before the last re-enables Next.
            if (0 != ppcPrintPreview.StartPage)
            {
                if (1 == ppcPrintPreview.StartPage)
                {
                    btnPrev.Enabled = false;
                }
                if (ppcPrintPreview.StartPage < _printPageNum)
                {
                    btnNext.Enabled = true;
                }
                ppcPrintPreview.StartPage--;
            }
        }
        
        /// <summary>
        /// 次ページボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Moves forward one page, then tries one more step to see whether another page
            // follows. If the second step left StartPage unchanged, nextPage is the last page and
            // Next is disabled; otherwise the extra step is undone.
            ppcPrintPreview.StartPage++;
            int nextPage = ppcPrintPreview.StartPage;
            ppcPrintPreview.StartPage++;
            
            int current = ppcPrintPreview.StartPage;
            // StartPage is at least 1 here after the increments, so Prev is enabled.
            if (0 < ppcPrintPreview.StartPage)
            {
                btnPrev.Enabled = true;
            }
            if (nextPage == current)
            {
                btnNext.Enabled = false;
            }
            else
            {
                ppcPrintPreview.StartPage--;
            }
            // Also disables Next by count: with 3 pages, reaching StartPage 2 gives 3 <= 3.
            if (_printPageNum <= (ppcPrintPreview.StartPage + 1))
            {
                btnNext.Enabled = false;
            }
        }
        
        /// <summary>
        /// 印刷件数の選択変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbPageNum_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the images per page can enable or disable the memo colour group.
            this.SetEnabledMemoTabGroup();
        }
        
        /// <summary>
        /// メモのチェックボックスの状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPrintMemo_CheckedChanged(object sender, EventArgs e)
        {
            // The memo colour group also depends on whether memos are printed.
            this.SetEnabledMemoTabGroup();
        }
        
        /// <summary>
        /// テキスト色ボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTextColor_Click(object sender, EventArgs e)
        {
            // Only the swatch changes here; the colour is stored when Apply or OK calls
            // SaveProperties, and a cancelled dialog leaves it as it was.
            ColorDialog colorDialog = new ColorDialog();
            if (DialogResult.OK == colorDialog.ShowDialog())
            {
                picTextColor.BackColor = colorDialog.Color;
            }
        }
        
        /// <summary>
        /// 背景色ボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBackColor_Click(object sender, EventArgs e)
        {
            // Same as the text colour: the swatch holds the choice until it is saved.
            ColorDialog colorDialog = new ColorDialog();
            if (DialogResult.OK == colorDialog.ShowDialog())
            {
                picBackColor.BackColor = colorDialog.Color;
            }
        }
        
        /// <summary>
        /// 枠色ボタンがクリックされた
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFrameColor_Click(object sender, EventArgs e)
        {
            // Same as the text colour: the swatch holds the choice until it is saved.
            ColorDialog colorDialog = new ColorDialog();
            if (DialogResult.OK == colorDialog.ShowDialog())
            {
                picFrameColor.BackColor = colorDialog.Color;
            }
        }
        
        /// <summary>
        /// 画像フォルダ名のチェックボックスの状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdbDirIsTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Folder-title mode makes the text read-only and refills it from NodePath.
            if(rdbDirIsTitle.Checked)
            {
                rdbSetTitle.Checked   = false;
                txtTitle.ReadOnly     = true;
                if (3 <= _data.NodePath.Length)
                {
                    // Same title text as in InitComponentState, with the same three-character
                    // minimum.
                    txtTitle.Text         = _data.NodePath.Remove(2, 1);
                }
            }
        }
        
        /// <summary>
        /// 指定の名称を表題にするチェックボックスの状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rdbSetTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Custom-title mode makes the text editable and clears it, so any text shown before is
            // discarded.
            if(rdbSetTitle.Checked)
            {
                rdbDirIsTitle.Checked = false;
                txtTitle.ReadOnly     = false;
                txtTitle.Text         = string.Empty;
            }
        }
        
        /// <summary>
        /// 表題を印刷するのチェックボックスの状態変更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkPrintTitle_CheckedChanged(object sender, EventArgs e)
        {
            // Enables or disables the title text and font groups to match the check box.
            this.SetEnabledTitleTabGroup();
        }
        
    }
}
