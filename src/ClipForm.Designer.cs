namespace RALVIRIX.ME2.src
{
    partial class ClipForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClipForm));
            this.pictureBoxClip = new System.Windows.Forms.PictureBox();
            this.ButtonClipOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClip)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxClip
            // 
            resources.ApplyResources(this.pictureBoxClip, "pictureBoxClip");
            this.pictureBoxClip.BackColor = System.Drawing.SystemColors.Control;
            this.pictureBoxClip.Name = "pictureBoxClip";
            this.pictureBoxClip.TabStop = false;
            // 
            // ButtonClipOK
            // 
            resources.ApplyResources(this.ButtonClipOK, "ButtonClipOK");
            this.ButtonClipOK.AccessibleRole = System.Windows.Forms.AccessibleRole.OutlineButton;
            this.ButtonClipOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.ButtonClipOK.Name = "ButtonClipOK";
            this.ButtonClipOK.UseVisualStyleBackColor = true;
            // 
            // ClipForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.CausesValidation = false;
            this.Controls.Add(this.ButtonClipOK);
            this.Controls.Add(this.pictureBoxClip);
            this.Name = "ClipForm";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxClip)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.PictureBox pictureBoxClip;
        private System.Windows.Forms.Button ButtonClipOK;
    }
}
