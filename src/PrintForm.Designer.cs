namespace RALVIRIX.ME2.src
{
    partial class PrintForm
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintForm));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.cmbPageNum = new System.Windows.Forms.ComboBox();
            this.lblPrintImgNum = new System.Windows.Forms.Label();
            this.chkPrintFileName = new System.Windows.Forms.CheckBox();
            this.chkPrintImgFrame = new System.Windows.Forms.CheckBox();
            this.chkPrintPageNo = new System.Windows.Forms.CheckBox();
            this.chkPrintMakeDate = new System.Windows.Forms.CheckBox();
            this.chkPrintToday = new System.Windows.Forms.CheckBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.grpMemoColor = new System.Windows.Forms.GroupBox();
            this.chkPrintMemoFrame = new System.Windows.Forms.CheckBox();
            this.label3 = new System.Windows.Forms.Label();
            this.btnFrameColor = new System.Windows.Forms.Button();
            this.chkTransparent = new System.Windows.Forms.CheckBox();
            this.picFrameColor = new System.Windows.Forms.PictureBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnBackColor = new System.Windows.Forms.Button();
            this.picBackColor = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnTextColor = new System.Windows.Forms.Button();
            this.picTextColor = new System.Windows.Forms.PictureBox();
            this.chkPrintMemo = new System.Windows.Forms.CheckBox();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.grpTitleFont = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbFontSize = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbFontName = new System.Windows.Forms.ComboBox();
            this.grpTitle = new System.Windows.Forms.GroupBox();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.rdbSetTitle = new System.Windows.Forms.RadioButton();
            this.rdbDirIsTitle = new System.Windows.Forms.RadioButton();
            this.chkPrintTitle = new System.Windows.Forms.CheckBox();
            this.btnPrint = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnPrintOption = new System.Windows.Forms.Button();
            this.sltPreviewContainer = new System.Windows.Forms.SplitContainer();
            this.btnPrev = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.ppcPrintPreview = new System.Windows.Forms.PrintPreviewControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.tsmView = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmPrintPreviewItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.grpMemoColor.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFrameColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBackColor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTextColor)).BeginInit();
            this.tabPage3.SuspendLayout();
            this.grpTitleFont.SuspendLayout();
            this.grpTitle.SuspendLayout();
            this.sltPreviewContainer.Panel1.SuspendLayout();
            this.sltPreviewContainer.Panel2.SuspendLayout();
            this.sltPreviewContainer.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
            this.splitContainer.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer.Panel1.Controls.Add(this.btnPrint);
            this.splitContainer.Panel1.Controls.Add(this.btnApply);
            this.splitContainer.Panel1.Controls.Add(this.btnOK);
            this.splitContainer.Panel1.Controls.Add(this.btnCancel);
            this.splitContainer.Panel1.Controls.Add(this.btnPrintOption);
            // 
            // splitContainer.Panel2
            // 
            resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
            this.splitContainer.Panel2.Controls.Add(this.sltPreviewContainer);
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPage1
            // 
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Controls.Add(this.cmbPageNum);
            this.tabPage1.Controls.Add(this.lblPrintImgNum);
            this.tabPage1.Controls.Add(this.chkPrintFileName);
            this.tabPage1.Controls.Add(this.chkPrintImgFrame);
            this.tabPage1.Controls.Add(this.chkPrintPageNo);
            this.tabPage1.Controls.Add(this.chkPrintMakeDate);
            this.tabPage1.Controls.Add(this.chkPrintToday);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // cmbPageNum
            // 
            resources.ApplyResources(this.cmbPageNum, "cmbPageNum");
            this.cmbPageNum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbPageNum.FormattingEnabled = true;
            this.cmbPageNum.Items.AddRange(new object[] {
            resources.GetString("cmbPageNum.Items"),
            resources.GetString("cmbPageNum.Items1"),
            resources.GetString("cmbPageNum.Items2")});
            this.cmbPageNum.Name = "cmbPageNum";
            this.cmbPageNum.SelectedIndexChanged += new System.EventHandler(this.cmbPageNum_SelectedIndexChanged);
            // 
            // lblPrintImgNum
            // 
            resources.ApplyResources(this.lblPrintImgNum, "lblPrintImgNum");
            this.lblPrintImgNum.Name = "lblPrintImgNum";
            // 
            // chkPrintFileName
            // 
            resources.ApplyResources(this.chkPrintFileName, "chkPrintFileName");
            this.chkPrintFileName.Name = "chkPrintFileName";
            this.chkPrintFileName.UseVisualStyleBackColor = true;
            // 
            // chkPrintImgFrame
            // 
            resources.ApplyResources(this.chkPrintImgFrame, "chkPrintImgFrame");
            this.chkPrintImgFrame.Name = "chkPrintImgFrame";
            this.chkPrintImgFrame.UseVisualStyleBackColor = true;
            // 
            // chkPrintPageNo
            // 
            resources.ApplyResources(this.chkPrintPageNo, "chkPrintPageNo");
            this.chkPrintPageNo.Name = "chkPrintPageNo";
            this.chkPrintPageNo.UseVisualStyleBackColor = true;
            // 
            // chkPrintMakeDate
            // 
            resources.ApplyResources(this.chkPrintMakeDate, "chkPrintMakeDate");
            this.chkPrintMakeDate.Name = "chkPrintMakeDate";
            this.chkPrintMakeDate.UseVisualStyleBackColor = true;
            // 
            // chkPrintToday
            // 
            resources.ApplyResources(this.chkPrintToday, "chkPrintToday");
            this.chkPrintToday.Name = "chkPrintToday";
            this.chkPrintToday.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Controls.Add(this.grpMemoColor);
            this.tabPage2.Controls.Add(this.chkPrintMemo);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // grpMemoColor
            // 
            resources.ApplyResources(this.grpMemoColor, "grpMemoColor");
            this.grpMemoColor.Controls.Add(this.chkPrintMemoFrame);
            this.grpMemoColor.Controls.Add(this.label3);
            this.grpMemoColor.Controls.Add(this.btnFrameColor);
            this.grpMemoColor.Controls.Add(this.chkTransparent);
            this.grpMemoColor.Controls.Add(this.picFrameColor);
            this.grpMemoColor.Controls.Add(this.label2);
            this.grpMemoColor.Controls.Add(this.btnBackColor);
            this.grpMemoColor.Controls.Add(this.picBackColor);
            this.grpMemoColor.Controls.Add(this.label1);
            this.grpMemoColor.Controls.Add(this.btnTextColor);
            this.grpMemoColor.Controls.Add(this.picTextColor);
            this.grpMemoColor.Name = "grpMemoColor";
            this.grpMemoColor.TabStop = false;
            // 
            // chkPrintMemoFrame
            // 
            resources.ApplyResources(this.chkPrintMemoFrame, "chkPrintMemoFrame");
            this.chkPrintMemoFrame.Name = "chkPrintMemoFrame";
            this.chkPrintMemoFrame.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnFrameColor
            // 
            resources.ApplyResources(this.btnFrameColor, "btnFrameColor");
            this.btnFrameColor.Name = "btnFrameColor";
            this.btnFrameColor.UseVisualStyleBackColor = true;
            this.btnFrameColor.Click += new System.EventHandler(this.btnFrameColor_Click);
            // 
            // chkTransparent
            // 
            resources.ApplyResources(this.chkTransparent, "chkTransparent");
            this.chkTransparent.Name = "chkTransparent";
            this.chkTransparent.UseVisualStyleBackColor = true;
            // 
            // picFrameColor
            // 
            resources.ApplyResources(this.picFrameColor, "picFrameColor");
            this.picFrameColor.BackColor = System.Drawing.Color.White;
            this.picFrameColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picFrameColor.Name = "picFrameColor";
            this.picFrameColor.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // btnBackColor
            // 
            resources.ApplyResources(this.btnBackColor, "btnBackColor");
            this.btnBackColor.Name = "btnBackColor";
            this.btnBackColor.UseVisualStyleBackColor = true;
            this.btnBackColor.Click += new System.EventHandler(this.btnBackColor_Click);
            // 
            // picBackColor
            // 
            resources.ApplyResources(this.picBackColor, "picBackColor");
            this.picBackColor.BackColor = System.Drawing.Color.White;
            this.picBackColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picBackColor.Name = "picBackColor";
            this.picBackColor.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // btnTextColor
            // 
            resources.ApplyResources(this.btnTextColor, "btnTextColor");
            this.btnTextColor.Name = "btnTextColor";
            this.btnTextColor.UseVisualStyleBackColor = true;
            this.btnTextColor.Click += new System.EventHandler(this.btnTextColor_Click);
            // 
            // picTextColor
            // 
            resources.ApplyResources(this.picTextColor, "picTextColor");
            this.picTextColor.BackColor = System.Drawing.Color.White;
            this.picTextColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picTextColor.Name = "picTextColor";
            this.picTextColor.TabStop = false;
            // 
            // chkPrintMemo
            // 
            resources.ApplyResources(this.chkPrintMemo, "chkPrintMemo");
            this.chkPrintMemo.Name = "chkPrintMemo";
            this.chkPrintMemo.UseVisualStyleBackColor = true;
            this.chkPrintMemo.CheckedChanged += new System.EventHandler(this.chkPrintMemo_CheckedChanged);
            // 
            // tabPage3
            // 
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Controls.Add(this.grpTitleFont);
            this.tabPage3.Controls.Add(this.grpTitle);
            this.tabPage3.Controls.Add(this.chkPrintTitle);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // grpTitleFont
            // 
            resources.ApplyResources(this.grpTitleFont, "grpTitleFont");
            this.grpTitleFont.Controls.Add(this.label5);
            this.grpTitleFont.Controls.Add(this.cmbFontSize);
            this.grpTitleFont.Controls.Add(this.label4);
            this.grpTitleFont.Controls.Add(this.cmbFontName);
            this.grpTitleFont.Name = "grpTitleFont";
            this.grpTitleFont.TabStop = false;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // cmbFontSize
            // 
            resources.ApplyResources(this.cmbFontSize, "cmbFontSize");
            this.cmbFontSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontSize.FormattingEnabled = true;
            this.cmbFontSize.Items.AddRange(new object[] {
            resources.GetString("cmbFontSize.Items"),
            resources.GetString("cmbFontSize.Items1"),
            resources.GetString("cmbFontSize.Items2"),
            resources.GetString("cmbFontSize.Items3"),
            resources.GetString("cmbFontSize.Items4"),
            resources.GetString("cmbFontSize.Items5"),
            resources.GetString("cmbFontSize.Items6")});
            this.cmbFontSize.Name = "cmbFontSize";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cmbFontName
            // 
            resources.ApplyResources(this.cmbFontName, "cmbFontName");
            this.cmbFontName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFontName.FormattingEnabled = true;
            this.cmbFontName.Name = "cmbFontName";
            // 
            // grpTitle
            // 
            resources.ApplyResources(this.grpTitle, "grpTitle");
            this.grpTitle.Controls.Add(this.txtTitle);
            this.grpTitle.Controls.Add(this.rdbSetTitle);
            this.grpTitle.Controls.Add(this.rdbDirIsTitle);
            this.grpTitle.Name = "grpTitle";
            this.grpTitle.TabStop = false;
            // 
            // txtTitle
            // 
            resources.ApplyResources(this.txtTitle, "txtTitle");
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.ReadOnly = true;
            // 
            // rdbSetTitle
            // 
            resources.ApplyResources(this.rdbSetTitle, "rdbSetTitle");
            this.rdbSetTitle.Name = "rdbSetTitle";
            this.rdbSetTitle.UseVisualStyleBackColor = true;
            this.rdbSetTitle.CheckedChanged += new System.EventHandler(this.rdbSetTitle_CheckedChanged);
            // 
            // rdbDirIsTitle
            // 
            resources.ApplyResources(this.rdbDirIsTitle, "rdbDirIsTitle");
            this.rdbDirIsTitle.Checked = true;
            this.rdbDirIsTitle.Name = "rdbDirIsTitle";
            this.rdbDirIsTitle.TabStop = true;
            this.rdbDirIsTitle.UseVisualStyleBackColor = true;
            this.rdbDirIsTitle.CheckedChanged += new System.EventHandler(this.rdbDirIsTitle_CheckedChanged);
            // 
            // chkPrintTitle
            // 
            resources.ApplyResources(this.chkPrintTitle, "chkPrintTitle");
            this.chkPrintTitle.Name = "chkPrintTitle";
            this.chkPrintTitle.UseVisualStyleBackColor = true;
            this.chkPrintTitle.CheckedChanged += new System.EventHandler(this.chkPrintTitle_CheckedChanged);
            // 
            // btnPrint
            // 
            resources.ApplyResources(this.btnPrint, "btnPrint");
            this.btnPrint.Name = "btnPrint";
            this.btnPrint.UseVisualStyleBackColor = true;
            this.btnPrint.Click += new System.EventHandler(this.btnPrint_Click);
            // 
            // btnApply
            // 
            resources.ApplyResources(this.btnApply, "btnApply");
            this.btnApply.Name = "btnApply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnOK
            // 
            resources.ApplyResources(this.btnOK, "btnOK");
            this.btnOK.Name = "btnOK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnPrintOption
            // 
            resources.ApplyResources(this.btnPrintOption, "btnPrintOption");
            this.btnPrintOption.Name = "btnPrintOption";
            this.btnPrintOption.UseVisualStyleBackColor = true;
            this.btnPrintOption.Click += new System.EventHandler(this.btnPrintOption_Click);
            // 
            // sltPreviewContainer
            // 
            resources.ApplyResources(this.sltPreviewContainer, "sltPreviewContainer");
            this.sltPreviewContainer.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.sltPreviewContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.sltPreviewContainer.Name = "sltPreviewContainer";
            // 
            // sltPreviewContainer.Panel1
            // 
            resources.ApplyResources(this.sltPreviewContainer.Panel1, "sltPreviewContainer.Panel1");
            this.sltPreviewContainer.Panel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.sltPreviewContainer.Panel1.Controls.Add(this.btnPrev);
            this.sltPreviewContainer.Panel1.Controls.Add(this.btnNext);
            // 
            // sltPreviewContainer.Panel2
            // 
            resources.ApplyResources(this.sltPreviewContainer.Panel2, "sltPreviewContainer.Panel2");
            this.sltPreviewContainer.Panel2.Controls.Add(this.ppcPrintPreview);
            // 
            // btnPrev
            // 
            resources.ApplyResources(this.btnPrev, "btnPrev");
            this.btnPrev.BackColor = System.Drawing.SystemColors.Control;
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.UseVisualStyleBackColor = false;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnNext
            // 
            resources.ApplyResources(this.btnNext, "btnNext");
            this.btnNext.BackColor = System.Drawing.SystemColors.Control;
            this.btnNext.Name = "btnNext";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // ppcPrintPreview
            // 
            resources.ApplyResources(this.ppcPrintPreview, "ppcPrintPreview");
            this.ppcPrintPreview.Name = "ppcPrintPreview";
            // 
            // menuStrip1
            // 
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmView});
            this.menuStrip1.Name = "menuStrip1";
            // 
            // tsmView
            // 
            resources.ApplyResources(this.tsmView, "tsmView");
            this.tsmView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmPrintPreviewItem});
            this.tsmView.Name = "tsmView";
            // 
            // tsmPrintPreviewItem
            // 
            resources.ApplyResources(this.tsmPrintPreviewItem, "tsmPrintPreviewItem");
            this.tsmPrintPreviewItem.CheckOnClick = true;
            this.tsmPrintPreviewItem.Name = "tsmPrintPreviewItem";
            this.tsmPrintPreviewItem.Click += new System.EventHandler(this.tsmPrintPreviewItem_Click);
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // PrintForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "PrintForm";
            this.ShowIcon = false;
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.PrintForm_FormClosed);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            this.tabPage2.PerformLayout();
            this.grpMemoColor.ResumeLayout(false);
            this.grpMemoColor.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picFrameColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBackColor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTextColor)).EndInit();
            this.tabPage3.ResumeLayout(false);
            this.tabPage3.PerformLayout();
            this.grpTitleFont.ResumeLayout(false);
            this.grpTitleFont.PerformLayout();
            this.grpTitle.ResumeLayout(false);
            this.grpTitle.PerformLayout();
            this.sltPreviewContainer.Panel1.ResumeLayout(false);
            this.sltPreviewContainer.Panel2.ResumeLayout(false);
            this.sltPreviewContainer.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblPrintImgNum;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.CheckBox chkPrintMemo;
        private System.Windows.Forms.Button btnPrintOption;
        private System.Windows.Forms.ComboBox cmbPageNum;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox chkTransparent;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.PrintPreviewControl ppcPrintPreview;
        private System.Windows.Forms.Button btnPrint;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.CheckBox chkPrintFileName;
        private System.Windows.Forms.CheckBox chkPrintPageNo;
        private System.Windows.Forms.CheckBox chkPrintToday;
        private System.Windows.Forms.CheckBox chkPrintMakeDate;
        private System.Windows.Forms.CheckBox chkPrintImgFrame;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.CheckBox chkPrintTitle;
        private System.Windows.Forms.GroupBox grpMemoColor;
        private System.Windows.Forms.Button btnTextColor;
        private System.Windows.Forms.PictureBox picTextColor;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button btnFrameColor;
        private System.Windows.Forms.PictureBox picFrameColor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnBackColor;
        private System.Windows.Forms.PictureBox picBackColor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox grpTitle;
        private System.Windows.Forms.RadioButton rdbSetTitle;
        private System.Windows.Forms.RadioButton rdbDirIsTitle;
        private System.Windows.Forms.GroupBox grpTitleFont;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbFontSize;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ComboBox cmbFontName;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.CheckBox chkPrintMemoFrame;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem tsmView;
        private System.Windows.Forms.ToolStripMenuItem tsmPrintPreviewItem;
        private System.Windows.Forms.SplitContainer sltPreviewContainer;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private System.Windows.Forms.PrintDialog printDialog;
    }
}
