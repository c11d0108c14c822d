namespace RALVIRIX.ME2.src
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip srpMainForm;
        private System.Windows.Forms.ToolStripMenuItem FileMenu;
        private System.Windows.Forms.ToolStripMenuItem OpenMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PrintMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PreviewMenuItem;
        private System.Windows.Forms.ToolStripMenuItem PrintSettingMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ExitMenuItem;
        private System.Windows.Forms.ToolStripMenuItem HelpMenu;
        private System.Windows.Forms.ToolStripMenuItem VersionInfoMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ImageList lstDirectoryIcon;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Drawing.Printing.PrintDocument pdcPrintDoc;
        private System.Windows.Forms.SplitContainer splitContainer;
        private FlowLayoutControl flwPicture;
        private System.Windows.Forms.ToolStripMenuItem AllItemSelectMenuItem;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.TreeView treDirectory;
        private System.IO.FileSystemWatcher fileWatcher;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.treDirectory = new System.Windows.Forms.TreeView();
            this.flwPicture = new FlowLayoutControl();
            this.srpMainForm = new System.Windows.Forms.MenuStrip();
            this.FileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.OpenMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AllItemSelectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.PreviewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.PrintSettingMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.ExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HelpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.VersionInfoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.lstDirectoryIcon = new System.Windows.Forms.ImageList(this.components);
            this.pdcPrintDoc = new System.Drawing.Printing.PrintDocument();
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.fileWatcher = new System.IO.FileSystemWatcher();
            ((System.ComponentModel.ISupportInitialize)(this.fileWatcher)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.srpMainForm.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            resources.ApplyResources(this.splitContainer, "splitContainer");
            this.splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            resources.ApplyResources(this.splitContainer.Panel1, "splitContainer.Panel1");
            this.splitContainer.Panel1.BackColor = System.Drawing.SystemColors.Control;
            this.splitContainer.Panel1.Controls.Add(this.treDirectory);
            // 
            // splitContainer.Panel2
            // 
            resources.ApplyResources(this.splitContainer.Panel2, "splitContainer.Panel2");
            this.splitContainer.Panel2.Controls.Add(this.flwPicture);
            this.splitContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);
            // 
            // treDirectory
            // 
            resources.ApplyResources(this.treDirectory, "treDirectory");
            this.treDirectory.HideSelection = false;
            this.treDirectory.Name = "treDirectory";
            this.treDirectory.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treDirectory_BeforeExpand);
            this.treDirectory.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treDirectory_BeforeSelect);
            this.treDirectory.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treDirectory_AfterSelect);
            // 
            // flwPicture
            // 
            resources.ApplyResources(this.flwPicture, "flwPicture");
            this.flwPicture.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.flwPicture.BackColor = System.Drawing.Color.Gray;
            this.flwPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.flwPicture.Name = "flwPicture";
            // 
            // srpMainForm
            // 
            resources.ApplyResources(this.srpMainForm, "srpMainForm");
            this.srpMainForm.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMenu,
            this.HelpMenu});
            this.srpMainForm.Name = "srpMainForm";
            // 
            // FileMenu
            // 
            resources.ApplyResources(this.FileMenu, "FileMenu");
            this.FileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.OpenMenuItem,
            this.AllItemSelectMenuItem,
            this.toolStripSeparator1,
            this.PreviewMenuItem,
            this.PrintMenuItem,
            this.PrintSettingMenuItem,
            this.toolStripSeparator2,
            this.ExitMenuItem});
            this.FileMenu.Name = "FileMenu";
            this.FileMenu.DropDownOpened += new System.EventHandler(this.FileMenu_DropDownOpened);
            this.FileMenu.MouseEnter += new System.EventHandler(this.ToolStripMenuItem_MouseEnter);
            this.FileMenu.MouseLeave += new System.EventHandler(this.ToolStripMenuItem_MouseLeave);
            // 
            // OpenMenuItem
            // 
            resources.ApplyResources(this.OpenMenuItem, "OpenMenuItem");
            this.OpenMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.OpenMenuItem.Name = "OpenMenuItem";
            this.OpenMenuItem.Click += new System.EventHandler(this.OpenMenuItem_Click);
            // 
            // AllItemSelectMenuItem
            // 
            resources.ApplyResources(this.AllItemSelectMenuItem, "AllItemSelectMenuItem");
            this.AllItemSelectMenuItem.Name = "AllItemSelectMenuItem";
            this.AllItemSelectMenuItem.Click += new System.EventHandler(this.AllItemSelectMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // PreviewMenuItem
            // 
            resources.ApplyResources(this.PreviewMenuItem, "PreviewMenuItem");
            this.PreviewMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.PreviewMenuItem.Name = "PreviewMenuItem";
            this.PreviewMenuItem.Click += new System.EventHandler(this.PreviewMenuItem_Click);
            // 
            // PrintMenuItem
            // 
            resources.ApplyResources(this.PrintMenuItem, "PrintMenuItem");
            this.PrintMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.PrintMenuItem.Name = "PrintMenuItem";
            this.PrintMenuItem.Click += new System.EventHandler(this.PrintMenuItem_Click);
            // 
            // PrintSettingMenuItem
            // 
            resources.ApplyResources(this.PrintSettingMenuItem, "PrintSettingMenuItem");
            this.PrintSettingMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.PrintSettingMenuItem.Name = "PrintSettingMenuItem";
            this.PrintSettingMenuItem.Click += new System.EventHandler(this.PrintSettingMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // ExitMenuItem
            // 
            resources.ApplyResources(this.ExitMenuItem, "ExitMenuItem");
            this.ExitMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.ExitMenuItem.Name = "ExitMenuItem";
            this.ExitMenuItem.Click += new System.EventHandler(this.ExitMenuItem_Click);
            // 
            // HelpMenu
            // 
            resources.ApplyResources(this.HelpMenu, "HelpMenu");
            this.HelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.VersionInfoMenuItem});
            this.HelpMenu.Name = "HelpMenu";
            this.HelpMenu.MouseEnter += new System.EventHandler(this.ToolStripMenuItem_MouseEnter);
            this.HelpMenu.MouseLeave += new System.EventHandler(this.ToolStripMenuItem_MouseLeave);
            // 
            // VersionInfoMenuItem
            // 
            resources.ApplyResources(this.VersionInfoMenuItem, "VersionInfoMenuItem");
            this.VersionInfoMenuItem.Name = "VersionInfoMenuItem";
            this.VersionInfoMenuItem.Click += new System.EventHandler(this.VersionInfoMenuItem_Click);
            // 
            // lstDirectoryIcon
            // 
            this.lstDirectoryIcon.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.lstDirectoryIcon, "lstDirectoryIcon");
            this.lstDirectoryIcon.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // pdcPrintDoc
            // 
            this.pdcPrintDoc.BeginPrint += new System.Drawing.Printing.PrintEventHandler(this.pdcPrintDoc_BeginPrint);
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // fileWatcher
            // 
            this.fileWatcher.SynchronizingObject = this;
            this.fileWatcher.Changed += new System.IO.FileSystemEventHandler(this.fileWatcher_Changed);
            this.fileWatcher.Created += new System.IO.FileSystemEventHandler(this.fileWatcher_Changed);
            this.fileWatcher.Deleted += new System.IO.FileSystemEventHandler(this.fileWatcher_Changed);
            this.fileWatcher.Renamed += new System.IO.RenamedEventHandler(this.fileWatcher_Changed);
            // 
            // frmMain
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.srpMainForm);
            this.KeyPreview = true;
            this.Name = "frmMain";
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            ((System.ComponentModel.ISupportInitialize)(this.fileWatcher)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.Panel2.PerformLayout();
            this.splitContainer.ResumeLayout(false);
            this.srpMainForm.ResumeLayout(false);
            this.srpMainForm.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
