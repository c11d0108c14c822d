namespace RALVIRIX.ME2.src
{
    partial class FlowLayoutControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.vsbScrollBar = new System.Windows.Forms.VScrollBar();
            this.bgwDrawThumbnail = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // vsbScrollBar
            // 
            this.vsbScrollBar.AccessibleRole = System.Windows.Forms.AccessibleRole.ScrollBar;
            this.vsbScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.vsbScrollBar.Location = new System.Drawing.Point(134, 0);
            this.vsbScrollBar.Name = "vsbScrollBar";
            this.vsbScrollBar.Size = new System.Drawing.Size(16, 150);
            this.vsbScrollBar.TabIndex = 0;
            this.vsbScrollBar.ValueChanged += new System.EventHandler(this.vsbScrollBar_ValueChanged);
            // 
            // bgwDrawThumbnail
            // 
            this.bgwDrawThumbnail.WorkerReportsProgress = true;
            this.bgwDrawThumbnail.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwDrawThumbnail_DoWork);
            // 
            // FlowLayoutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this.Controls.Add(this.vsbScrollBar);
            this.Name = "FlowLayoutControl";
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.VScrollBar vsbScrollBar;
        private System.ComponentModel.BackgroundWorker bgwDrawThumbnail;
    }
}
