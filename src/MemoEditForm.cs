/*
 * Dialog that edits the item and memo text pairs held in a MemoData for one file, plays or exports
 * the sound memo of a row, and saves the pairs back. On construction it prepares wave files and
 * fills the list view. Selecting a row copies it into the two edit boxes, where each change is
 * validated against byte limits and forbidden characters and rolled back to the last accepted text
 * on failure. Apply writes the boxes into the selected row, and Save gathers every row and hands
 * them to MovMng or JpegMng, chosen by Common.isMovFile. Closing without a save prompts on unsaved
 * differences through a message box whose button captions are replaced by a CBT hook on the
 * current thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using RALVIRIX.ME2.Properties;
using RALVIRIX.ME2.exif;

namespace RALVIRIX.ME2.src
{
    public class MemoEditForm : Form
    {
        /// <summary>
        /// True while a sound memo is playing; it decides whether the play button starts or stops,
        /// and is cleared on MM_MCINOTIFY, on row change and on stop.
        /// </summary>
        private bool _isPlaySound;
        /// <summary>
        /// When false, the next txtItem TextChanged skips validation; the handler sets it back to
        /// true after every change, and a rejected edit clears it so restoring the old text is not
        /// checked again.
        /// </summary>
        private bool _isItemTextCheck;
        /// <summary>
        /// Same role as _isItemTextCheck, for txtMemo.
        /// </summary>
        private bool _isMemoTextCheck;
        /// <summary>
        /// Set only by a successful save so the following FormClosing skips the unsaved-changes
        /// prompt once; FormClosing clears it again.
        /// </summary>
        private bool _isSave;

        [DllImport("user32.dll")]
        static extern IntPtr SetWindowsHookEx(int idHook, HOOKPROC lpfn, IntPtr hInstance, IntPtr threadId);
        [DllImport("user32.dll")]
        static extern bool UnhookWindowsHookEx(IntPtr hHook);
        [DllImport("user32.dll")]
        static extern IntPtr CallNextHookEx(IntPtr hHook, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("kernel32.dll")]
        static extern IntPtr GetCurrentThreadId();

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern bool SetDlgItemText(IntPtr hWnd, int nIDDlgItem, string lpString);

        /// <summary>
        /// CBT hook type for SetWindowsHookEx; HCBT_ACTIVATE is the CBT code sent when a window is
        /// about to be activated.
        /// </summary>
        const int WH_CBT = 5;
        const int HCBT_ACTIVATE = 5;
        /// <summary>
        /// Standard dialog control IDs of the OK and Cancel buttons, used to relabel the message
        /// box buttons.
        /// </summary>
        const int ID_BUT_OK = 1;
        const int ID_BUT_CANCEL = 2;

        public class CustomButtonText
        {
            public String OK { set; get; }
            public String Cancel { set; get; }
        }
        /// <summary>
        /// Signature of the hook callback passed to SetWindowsHookEx.
        /// </summary>
        delegate IntPtr HOOKPROC(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Replaced by the constructor argument; Memo, SoundInfo and EntryNum are read from it by
        /// row index.
        /// </summary>
        private MemoData _data= new MemoData();
        /// <summary>
        /// Last item and memo text that passed CheckInputText; a rejected edit is rolled back to
        /// these, and FormClosing compares them with the stored memo.
        /// </summary>
        private string _tmpTextItem = string.Empty;
        private string _tmpTextMemo = string.Empty;

        /// <summary>
        /// Handle of the installed CBT hook, IntPtr.Zero when none is set; EndHook relies on this
        /// to unhook at most once.
        /// </summary>
        private IntPtr hHook = IntPtr.Zero;
        // Holds the delegate handed to SetWindowsHookEx, so it is not collected while the hook is set.
        private HOOKPROC hookProc;
        private MemoEditForm()
        {
        }
        #region <<<  IniEvent  >>>
        /// <summary>
        /// Init must run after InitializeComponent because it selects txtItem and fills
        /// lvwMemoInfo.
        /// </summary>
        public MemoEditForm(MemoData data)
        {
            InitializeComponent();
            _data = data;
            _isPlaySound = false;

            Init();
        }
        private void Init()
        {

            // Every sound and save operation in this form picks MovMng or JpegMng by this same
            // Common.isMovFile test on FullPath.
            if (Common.isMovFile(_data.FullPath))
            {
                MovMng.CreateWaveFile(_data.FullPath);
            }
            else
            {
                JpegMng.CreateWaveFile(_data.FullPath);
            }
            // 左リストボックスにフォーカスを設定する
            this.txtItem.Select();
            InitMemoInfoList();
        }

        protected override void WndProc(ref Message msg)
        {
            const int MM_MCINOTIFY = 0x03B9;

            switch (msg.Msg)
            {
                // MM_MCINOTIFY is treated as the end of playback: the play state and button
                // caption are reset and the matching StopSound is called. Every message, this one
                // included, still reaches base.WndProc.
                case MM_MCINOTIFY:
                    _isPlaySound = false;
                    btnPlaySound.Text = Resources.WAV_PLAY;
                    if (Common.isMovFile(_data.FullPath))
                    {
                        MovMng.StopSound();
                    }
                    else
                    {
                        JpegMng.StopSound();
                    }
                    break;
            }
            base.WndProc(ref msg);
        }

        private void InitMemoInfoList()
        {
            // A missing or empty SoundInfo marks all rows as silent.
            bool isSoundMemo = true;
            if (_data.SoundInfo == null || _data.SoundInfo.Count == 0)
            {
                isSoundMemo = false;
            }

            // The list is filled only when EntryNum is at most the number of stored memo entries,
            // so every row has its entry; otherwise it stays empty.
            if (_data.Memo != null && _data.EntryNum <= _data.Memo.Count)
            {
                for (int cnt = 0; cnt < _data.EntryNum; cnt++)
                {
                    lvwMemoInfo.Items.Add(_data.Memo[cnt][0]);
                    lvwMemoInfo.Items[cnt].SubItems.Add(_data.Memo[cnt][1]);
                    // SoundInfo may be shorter than EntryNum; rows beyond it get image 0.
                    if (isSoundMemo && cnt < _data.SoundInfo.Count)
                    {
                        lvwMemoInfo.Items[cnt].ImageIndex = _data.SoundInfo[cnt] ? 1 : 0;// Key: sound_fl.ico
                    }
                    else
                    {
                        lvwMemoInfo.Items[cnt].ImageIndex = 0;                        // Key: space_ic.ico
                    }
                }
                // Selecting the first row raises ItemSelectionChanged, which loads that row into
                // txtItem and txtMemo and sets the sound buttons.
                lvwMemoInfo.Items[0].Selected = true;
            }
        }
        /*
         *  指定した index より前のサウンドメモ数を取得
         */
        private int GetSoundMemoIndex(int index)
        {
            // Counts the true flags in SoundInfo[0..index] and subtracts one, giving the
            // zero-based position of the row among sound rows. Example: SoundInfo {true, false,
            // true}, index 2: -1, then 0 after row 0, unchanged at row 1, 1 after row 2, so 1 is
            // returned. A null SoundInfo or an index outside it returns -1. The result is appended
            // to WaveFileName to build wave file names.
            int soundIndex = -1;

            if (_data.SoundInfo != null && index > -1 && index < _data.SoundInfo.Count)
            {
                for (int cnt = 0; cnt < (index + 1); cnt++)
                {
                    if (_data.SoundInfo[cnt]) soundIndex++;
                }
            }

            return soundIndex;
        }
        /*  
         *  変数 txtItem と txtMemo にコメントデータをセットする
         */
        private void SetEditGroupText()
        {
            // MultiSelect is false, so the loop handles at most one row; with no selection the
            // boxes stay empty and both sound buttons end disabled.
            ListView.SelectedListViewItemCollection items = lvwMemoInfo.SelectedItems;
            bool isSoundMemo = false;

            //変数初期化
            txtItem.Text = string.Empty;
            txtMemo.Text = string.Empty;
            try
            {
                foreach (ListViewItem item in items)
                {
                    // メモの表示
                    txtItem.Text = item.SubItems[0].Text;
                    txtMemo.Text = item.SubItems[1].Text;
                    _tmpTextMemo = txtMemo.Text;

                    // 対象の記録画像がサウンドメモの有無を判定
                    // Rows past the end of SoundInfo, as in InitMemoInfoList, have no sound.
                    if (_data.SoundInfo != null && item.Index < _data.SoundInfo.Count && _data.SoundInfo[item.Index])
                    {
                        //選択された行がサウンドメモ付であれば、
                        //ボタンアクティブ
                        isSoundMemo = true;
                    }
                }
                //テキスト取得のためボタンアクティブ
                btnPlaySound.Enabled = isSoundMemo;
                btnMakeFile.Enabled = isSoundMemo;

                // The loaded text becomes the last accepted text, and both checks are switched on
                // for the user's edits.
                _tmpTextItem = txtItem.Text;
                _tmpTextMemo = txtMemo.Text;
                _isItemTextCheck = true;
                _isMemoTextCheck = true;
            }
            catch ( ArgumentOutOfRangeException e )
            {
                // An out-of-range subitem is only written to the console; the boxes keep whatever
                // was set before the exception.
                Console.Out.Write(e.Message);
            }
        }
        /* 
         *  変数 txtItem と txtMemo の内容を選択行に反映する
         */
        private void ApplyEditData()
        {
            int selIndex = 0;

            ListView.SelectedListViewItemCollection items = lvwMemoInfo.SelectedItems;
            // A fresh item is built from the boxes and keeps the old row's ImageIndex so the sound
            // icon survives; assigning it replaces the row in place.
            ListViewItem newItem = new ListViewItem(new string[] { txtItem.Text, txtMemo.Text });
            try
            {
                foreach (ListViewItem li in items)
                {
                    //選択された行を取得

                    selIndex = li.Index;

                    //新規に作成したListViewItemをセット
                    newItem.ImageIndex = li.ImageIndex;
                    // The new item is not selected, so it is selected again to keep the boxes and
                    // sound buttons tied to that row.
                    lvwMemoInfo.Items[selIndex] = newItem;
                    //インサートした行を反転
                    lvwMemoInfo.Items[selIndex].Selected = true;
                }
            }
            catch (ArgumentOutOfRangeException) { }
        }

        /// <summary>　入力された文字列が仕様を満たしているかを確認する</summary>
        /// <param name="str">チェックする文字列</param>
        /// <param name="length">バイト数</param>
        /// <returns>仕様を満たしていればtrue、できていなければfalse</returns>
        private bool CheckInputText(string str, int length)
        {
            bool ret = false;
            // ngflg collects one bit per failed rule; several can be set together.
            int ngflg = 0;
            // 使用禁止文字
            /* "¥", "/", ":", "*", "?", "<", ">", "|", """ */
            Regex singleByteNG = new Regex(@"[\\|\/|\:|\*|\?|\<|\>|\|\""]");
            // Only the lowest set bit is reported, in the order sound, length, character, ASCII.
            // Example: a too-long string containing '*' gives 2 + 4 = 6 and shows only the length
            // message.
            const int ERR_SOUND = 1;
            const int ERR_OVER  = 2;
            const int ERR_CHAR  = 4;
            const int ERR_ASCII = 8;

            // サウンドメモが付いていて、128bytesを扱う場合
            if (btnPlaySound.Enabled && length == 128)
            {
                // When the caller checks the memo box (limit 128) and the selected row has a sound
                // memo, every change is rejected.
                ngflg += ERR_SOUND;
            }
            // 文字列が制限文字数を超えている場合
            if (length < Encoding.Default.GetBytes(str).Length)
            {
                // length is a byte count in Encoding.Default, not a character count. Example: with
                // limit 20, ten characters of two bytes each pass, eleven fail.
                ngflg += ERR_OVER;
            }
            // 文字列にて禁止文字を使用している場合
            if (singleByteNG.IsMatch(str))
            {
                ngflg += ERR_CHAR;
            }
            // 言語設定が英語以外で、入力文字列にアスキー文字以外を使用している場合
            CultureInfo ci = Thread.CurrentThread.CurrentCulture.Parent;
            string[] wkCultureInfoRes = { "zh-CHS", "zh-CHT", "ko" };
            // For the listed cultures with ASCII memo encoding, any character above U+007F sets
            // ERR_ASCII.
            if (_data.Encode == Encoding.ASCII && Array.Exists(wkCultureInfoRes, v => ( v == ci.ToString() )))
            {
                bool flg = true;
                Array.ForEach(str.ToCharArray(), v => {
                    flg = IsAscii(v) ? flg : false;
                });
                if (! flg) { ngflg |= ERR_ASCII; }
            }
            // 言語設定が英語以外で、入力文字列にアスキー文字以外を使用している場合
            if (Array.Exists(wkCultureInfoRes, v => (v == ci.ToString())))
            {
                // The same ASCII test, here applied for the listed cultures whatever _data.Encode
                // is.
                bool checkflg = true;
                Array.ForEach(str.ToCharArray(), v => {
                    checkflg = IsAscii(v) ? checkflg : false;
                });
                if (!checkflg)
                {
                    ngflg |= ERR_ASCII;
                }
            }

            // True only when no rule failed; otherwise one error box is shown and false is
            // returned.
            if (ngflg == 0)
            {
                ret = true;
            }
            else
            {
                if ((ngflg & ERR_SOUND) > 0)
                {
                    MessageBox.Show(Resources.ERR_SOUND_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if ((ngflg & ERR_OVER) > 0)
                {
                    MessageBox.Show(Resources.ERR_TEXT_LEN_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if ((ngflg & ERR_CHAR) > 0)
                {
                    MessageBox.Show(Resources.ERR_CANNOT_CHAR_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if ((ngflg & ERR_ASCII) > 0)
                {
                    MessageBox.Show(Resources.ERR_ASCII_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }


            return ret;
        }
        private bool IsAscii(char val)
        {
            // True for U+0000 through U+007F.
            if ('\x00' <= val && val <= '\x7f')
                return true;
            else
                return false;
        }
        private bool IsAscii(Byte[] bs)
        {
            // False once any byte is above 0x7F; an empty array gives true.
            bool rtn = true;
            Array.ForEach(bs, v => {
                if (0x00 > v || v > 0x7f) { rtn = false; }
            });
            return rtn;
        }

        /* 文字コードを判別する */
        private void SetMemoEncode(CultureInfo culture)
        {
            // A null result from GetCultureEncode leaves _data.Encode unchanged.
            Encoding wkEncoding = Encode.GetCultureEncode(culture);
            if (wkEncoding != null)
            {
                _data.Encode = wkEncoding;
            }
        }

        #endregion
        #region <<<  EventFunction  >>>
        /* ボタンアクティブ状態 */
        private void lvwMemoInfo_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
        {
            // WAVボタンがアクティブの場合、WAVのプレイを停止
            // WAVボタンタイトルを変更
            // WAVボタンを非アクティブ状態とする。
            if (_isPlaySound)
            {
                if (Common.isMovFile(_data.FullPath))
                {
                    MovMng.StopSound();
                }
                else
                {
                    JpegMng.StopSound();
                }
                _isPlaySound = false;
                btnPlaySound.Text = Resources.WAV_PLAY;
            }
            // Both checks are cleared before loading the row; SetEditGroupText turns them on
            // again. This runs for deselection as well as selection, and SetEditGroupText reads
            // whatever is selected at that moment.
            _isItemTextCheck = false;
            _isMemoTextCheck = false;
            SetEditGroupText();
        }
        /* ItemBoxがTextChangedイベント発行 */
        private void txtItem_TextChanged(object sender, EventArgs e)
        {
            if (_isItemTextCheck)
            {
                // Item names are limited to 20 bytes.
                if (CheckInputText(((RichTextBox)sender).Text, 20))
                {
                    _tmpTextItem = ((RichTextBox)sender).Text;
                }
                else
                {
                    // Clearing the flag first means the TextChanged raised by restoring the old
                    // text is not validated; the assignment after the if re-enables it.
                    _isItemTextCheck = false;
                    ((RichTextBox)sender).Text = _tmpTextItem;
                    ((RichTextBox)sender).SelectionLength = _tmpTextItem.Length;
                }
            }
            _isItemTextCheck = true;
        }
        /* memoBoxがTextChangedイベント発行 */
        private void txtMemo_TextChanged(object sender, EventArgs e)
        {
            // Memo edits are validated only while a row is selected, and the flag is re-enabled
            // only then.
            if (lvwMemoInfo.SelectedItems.Count > 0)
            {
                if (_isMemoTextCheck)
                {
                    // Memo text is limited to 128 bytes; this limit also triggers the sound-memo
                    // rule in CheckInputText.
                    if (CheckInputText(((RichTextBox)sender).Text, 128))
                    {
                        _tmpTextMemo = ((RichTextBox)sender).Text;
                    }
                    else
                    {
                        _isMemoTextCheck = false;
                        ((RichTextBox)sender).Text = _tmpTextMemo;
                        if (_tmpTextMemo.Length != 0)
                        {
                            ((RichTextBox)sender).SelectionLength = _tmpTextMemo.Length;
                        }
                    }

                }
                _isMemoTextCheck = true;
            }
        }
        /* Saveボタンクリック（文字列チェック後、JPEGコメント領域に保存する） */
        private void btnSave_Click(object sender, EventArgs e)
        {
            List<string[]> memo = new List<string[]>(); // 保存用のMEMO情報
            bool isAscii = true;                        // 言語設定が日本語以外の対応
            // The boxes are applied first so edits still sitting in them are part of what is
            // saved.
            ApplyEditData();
            //  保存用のMEMO情報作成
            for (int ecnt = 0; ecnt < _data.EntryNum; ecnt++)
            {
                // Each of the EntryNum rows is read from the list view, so the list must hold at
                // least that many rows.
                string saveItemText = lvwMemoInfo.Items[ecnt].Text;
                string saveMemoText = lvwMemoInfo.Items[ecnt].SubItems[1].Text;
                memo.Add(new string[] { saveItemText, saveMemoText });

                // isAscii stays true only if every character of every item and memo is U+007F or
                // below.
                Array.ForEach(saveItemText.ToCharArray(), v => { isAscii = IsAscii(v) ? isAscii : false; });
                Array.ForEach(saveMemoText.ToCharArray(), v => { isAscii = IsAscii(v) ? isAscii : false; });
            }
            // Any non-ASCII text switches _data.Encode to the encoding for the parent of the
            // current culture before saving.
            if (! isAscii) { SetMemoEncode(Thread.CurrentThread.CurrentCulture.Parent); }
            bool ret = false;
            if (Common.isMovFile(_data.FullPath))
            {
                ret = MovMng.SaveMemo(_data, memo);
            }
            else
            {
                ret = JpegMng.SaveMemo(_data, memo);
            }
            if ( ret ) // 終了条件にて、メモの更新有無のチェックしている為、ここではチェック無し
            {
                // After a successful save the flags are cleared and _isSave makes the next
                // FormClosing skip the prompt.
                _isItemTextCheck = false;
                _isMemoTextCheck = false;
                _isSave = true;
            }
            else
            {
                MessageBox.Show(Resources.ERR_SAVE_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        /* Applyボタンクリック */
        private void btnApply_Click(object sender, EventArgs e)
        {
            ApplyEditData();
        }
        /* サウンドメモ再生処理処理 */
        private void btnPlaySound_Click(object sender, EventArgs e)
        {
            // Toggles playback: stop when playing, otherwise play the wave file of the selected
            // row.
            if (_isPlaySound)
            {
                _isPlaySound = false;
                btnPlaySound.Text = Resources.WAV_PLAY;

                if (Common.isMovFile(_data.FullPath))
                {
                    MovMng.StopSound();
                }
                else
                {
                    JpegMng.StopSound();
                }
            }
            else
            {   
                // 生成したテンポラリディレクトリ配下をカレントとして作成
                string filename = Settings.Default.TmpDirPath + "\\\\" + Settings.Default.WaveFileName + GetSoundMemoIndex(lvwMemoInfo.SelectedItems[0].Index) + ".wav";
                // The wave file sits in TmpDirPath and is named WaveFileName plus the row's
                // position among sound rows; SelectedItems[0] requires a selected row.
                bool ret = false;
                if (Common.isMovFile(_data.FullPath))
                {
                    ret = MovMng.PlaySound(filename, this.Handle);
                }
                else
                {
                    ret = JpegMng.PlaySound(filename, this.Handle);
                }
                // Only a successful start flips the caption to stop and sets the playing flag.
                if (ret)
                {
                    btnPlaySound.Text = Resources.WAV_STOP;
                    _isPlaySound = true;
                }
                else
                {
                    MessageBox.Show(Resources.ERR_PLAY_MSG, Resources.ERR_MSG_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /* サウンドファイル作成処理 */
        private void btnMakeFile_Click(object sender, EventArgs e)
        {
            // メモファイルパス
            int index = lvwMemoInfo.SelectedItems[0].Index;
            // Same name scheme as playback; the dialog proposes the bare file name in the folder
            // of the edited file.
            string filename = Settings.Default.TmpDirPath + "\\\\" + Settings.Default.WaveFileName + GetSoundMemoIndex(index) +".wav";
            // アプリケーションのカレントディレクトリを変更
            System.IO.Directory.SetCurrentDirectory(System.IO.Path.GetDirectoryName(_data.FullPath));

            // ファイル保存ダイアログの設定
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.FileName = Settings.Default.WaveFileName + GetSoundMemoIndex(index) + ".wav";
            dlg.Filter = Resources.WAVE_MAKE;
            dlg.InitialDirectory = System.IO.Path.GetDirectoryName(_data.FullPath);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Copies the temporary wave file to the chosen path, overwriting an existing file.
                File.Copy(filename, dlg.FileName, true);
            }

            dlg.Dispose();
        }

        private void MemoEditForm_Load(object sender, EventArgs e)
        {

        }

        private void btnCancel_Click(object sender, EventArgs e)
        {

        }
        private void MemoEditForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // A save that just succeeded lets the form close once without checking.
            if (_isSave)
            {
                _isSave = false;
                return;
            }
            bool isMemoUpdate = false;
            int saveIndex = 0;
            int selNum = 0;
            ListView.SelectedListViewItemCollection items = lvwMemoInfo.SelectedItems;
            try{
                // Finds the selected row; with MultiSelect off, selNum ends at 0 or 1.
                foreach (ListViewItem item in items)
                {
                    //選択された行を取得
                    saveIndex = item.Index;
                    selNum++;
                }
            }
            catch (ArgumentOutOfRangeException) {}
            // If the last accepted text differs from the stored memo of the selected row, there
            // are unsaved edits; otherwise every list row is compared with _data.Memo to catch
            // applied but unsaved edits.
            if ( selNum == 0 || ( _tmpTextItem == _data.Memo[saveIndex][0] && _tmpTextMemo == _data.Memo[saveIndex][1] ) )
            {
                for (int cnt = 0; cnt < _data.EntryNum; cnt++)
                {
                    if (lvwMemoInfo.Items[cnt].Text != _data.Memo[cnt][0] || lvwMemoInfo.Items[cnt].SubItems[1].Text != _data.Memo[cnt][1])
                    {
                        isMemoUpdate = true;
                        break;
                    }
                }
            }
            else
            {
                isMemoUpdate = true;
            }

            // The prompt's OK button is captioned from lblDiscard and its Cancel button from
            // btnCancel; Cancel keeps the form open, OK lets it close without saving.
            if ( isMemoUpdate && Show(lblMessage.Text, "ME2", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.Cancel) 
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shows a standard message box with relabelled buttons: the hook is set just before the
        /// call, and finally removes it even if the box never activated or threw.
        /// </summary>
        public DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icons)
        {
            try
            {
                // フックを開始
                BeginHook();
                return MessageBox.Show(text, caption, buttons, icons); // ダイアログを表示
            }
            finally
            {
                // フックを終了
                EndHook();
            }
        }


        /// <summary>
        /// Any earlier hook is removed first so hHook never drops a live handle. The hook covers
        /// only the current thread, the one that shows the message box.
        /// </summary>
        void BeginHook()
        {
            // まずはフックを終了させる。
            EndHook();

            hookProc = HookProc;
            hHook = SetWindowsHookEx(WH_CBT, hookProc, IntPtr.Zero, GetCurrentThreadId());
        }

        IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // wParam of HCBT_ACTIVATE is the handle of the window being activated, here the
            // message box, so its OK and Cancel buttons get new captions.
            if (nCode == HCBT_ACTIVATE)
            {
                SetDlgItemText(wParam, ID_BUT_OK, lblDiscard.Text);
                SetDlgItemText(wParam, ID_BUT_CANCEL, btnCancel.Text);


                // フックを終了する。
                EndHook();
            }
            // The hook is removed on the first activation so later windows keep their captions;
            // the call is still passed on.
            return CallNextHookEx(hHook, nCode, wParam, lParam);
        }

        void EndHook()
        {
            if (hHook != IntPtr.Zero)
            {
                UnhookWindowsHookEx(hHook);
                hHook = IntPtr.Zero;
            }
        }

        private void txtItem_KeyDown(object sender, KeyEventArgs e)
        {
            // Return is marked handled in the item box; other keys go through.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here before the base class runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MemoEditForm));
            this.btnSave = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblItem = new System.Windows.Forms.Label();
            this.lblMemo = new System.Windows.Forms.Label();
            this.txtItem = new System.Windows.Forms.RichTextBox();
            this.txtMemo = new System.Windows.Forms.RichTextBox();
            this.lvwMemoInfo = new System.Windows.Forms.ListView();
            this.hdrMemoItem = new System.Windows.Forms.ColumnHeader();
            this.hdrMemoMemo = new System.Windows.Forms.ColumnHeader();
            this.imgIconList = new System.Windows.Forms.ImageList(this.components);
            this.grpMemoEdit = new System.Windows.Forms.GroupBox();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnPlaySound = new System.Windows.Forms.Button();
            this.btnMakeFile = new System.Windows.Forms.Button();
            this.lblDiscard = new System.Windows.Forms.Label();
            this.lblMessage = new System.Windows.Forms.Label();
            this.grpMemoEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnSave
            // 
            resources.ApplyResources(this.btnSave, "btnSave");
            this.btnSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnSave.Name = "btnSave";
            this.btnSave.UseVisualStyleBackColor = true;
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblItem
            // 
            resources.ApplyResources(this.lblItem, "lblItem");
            this.lblItem.Name = "lblItem";
            // 
            // lblMemo
            // 
            resources.ApplyResources(this.lblMemo, "lblMemo");
            this.lblMemo.Name = "lblMemo";
            // 
            // txtItem
            // 
            resources.ApplyResources(this.txtItem, "txtItem");
            this.txtItem.Name = "txtItem";
            this.txtItem.TextChanged += new System.EventHandler(this.txtItem_TextChanged);
            this.txtItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtItem_KeyDown);
            // 
            // txtMemo
            // 
            resources.ApplyResources(this.txtMemo, "txtMemo");
            this.txtMemo.Name = "txtMemo";
            this.txtMemo.TextChanged += new System.EventHandler(this.txtMemo_TextChanged);
            // 
            // lvwMemoInfo
            // 
            resources.ApplyResources(this.lvwMemoInfo, "lvwMemoInfo");
            this.lvwMemoInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.hdrMemoItem,
            this.hdrMemoMemo});
            this.lvwMemoInfo.FullRowSelect = true;
            this.lvwMemoInfo.GridLines = true;
            this.lvwMemoInfo.HideSelection = false;
            this.lvwMemoInfo.MultiSelect = false;
            this.lvwMemoInfo.Name = "lvwMemoInfo";
            this.lvwMemoInfo.SmallImageList = this.imgIconList;
            this.lvwMemoInfo.UseCompatibleStateImageBehavior = false;
            this.lvwMemoInfo.View = System.Windows.Forms.View.Details;
            this.lvwMemoInfo.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.lvwMemoInfo_ItemSelectionChanged);
            // 
            // hdrMemoItem
            // 
            resources.ApplyResources(this.hdrMemoItem, "hdrMemoItem");
            // 
            // hdrMemoMemo
            // 
            resources.ApplyResources(this.hdrMemoMemo, "hdrMemoMemo");
            // 
            // imgIconList
            // 
            this.imgIconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgIconList.ImageStream")));
            this.imgIconList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgIconList.Images.SetKeyName(0, "space_ic.ico");
            this.imgIconList.Images.SetKeyName(1, "sound_fl.ico");
            // 
            // grpMemoEdit
            // 
            resources.ApplyResources(this.grpMemoEdit, "grpMemoEdit");
            this.grpMemoEdit.Controls.Add(this.btnApply);
            this.grpMemoEdit.Controls.Add(this.txtMemo);
            this.grpMemoEdit.Controls.Add(this.lblItem);
            this.grpMemoEdit.Controls.Add(this.lblMemo);
            this.grpMemoEdit.Controls.Add(this.txtItem);
            this.grpMemoEdit.Name = "grpMemoEdit";
            this.grpMemoEdit.TabStop = false;
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnPlaySound
            // 
            resources.ApplyResources(this.btnPlaySound, "btnPlaySound");
            this.btnPlaySound.Name = "btnPlaySound";
            this.btnPlaySound.UseVisualStyleBackColor = true;
            this.btnPlaySound.Click += new System.EventHandler(this.btnPlaySound_Click);
            // 
            // btnMakeFile
            // 
            resources.ApplyResources(this.btnMakeFile, "btnMakeFile");
            this.btnMakeFile.Name = "btnMakeFile";
            this.btnMakeFile.UseVisualStyleBackColor = true;
            this.btnMakeFile.Click += new System.EventHandler(this.btnMakeFile_Click);
            // 
            // lblDiscard
            // 
            resources.ApplyResources(this.lblDiscard, "lblDiscard");
            this.lblDiscard.Name = "lblDiscard";
            // 
            // lblMessage
            // 
            resources.ApplyResources(this.lblMessage, "lblMessage");
            this.lblMessage.Name = "lblMessage";
            // 
            // MemoEditForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnMakeFile);
            this.Controls.Add(this.btnPlaySound);
            this.Controls.Add(this.grpMemoEdit);
            this.Controls.Add(this.lvwMemoInfo);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "MemoEditForm";
            this.ShowIcon = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MemoEditForm_FormClosing);
            this.Load += new System.EventHandler(this.MemoEditForm_Load);
            this.grpMemoEdit.ResumeLayout(false);
            this.grpMemoEdit.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        #region <<< 定義 Controls Object >>>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblItem;
        private System.Windows.Forms.Label lblMemo;
        private System.Windows.Forms.RichTextBox txtItem;
        private System.Windows.Forms.RichTextBox txtMemo;
        private System.Windows.Forms.ListView lvwMemoInfo;
        private System.Windows.Forms.ColumnHeader hdrMemoItem;
        private System.Windows.Forms.ColumnHeader hdrMemoMemo;
        private System.Windows.Forms.ImageList imgIconList;
        private System.Windows.Forms.GroupBox grpMemoEdit;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnPlaySound;
        private System.Windows.Forms.Button btnMakeFile;
        /// <summary>
        /// Not added to any control collection in InitializeComponent; its localized Text supplies
        /// the OK caption of the close prompt.
        /// </summary>
        private System.Windows.Forms.Label lblDiscard;
        /// <summary>
        /// Also not added to the form; its localized Text is the body of the close prompt.
        /// </summary>
        private System.Windows.Forms.Label lblMessage;
        #endregion
        #endregion
    }
}
