/*
 * Shows a progress window that prints the given dialog's document on a background worker as soon
 * as it loads, then closes itself when printing ends. A print exception only sets a flag, which
 * the completion handler turns into a DialogResult of No. Cancel notifies the owner form, asks the
 * worker to stop and closes at once.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;


namespace RALVIRIX.ME2.src
{
    public class PrintingForm : Form
    {
        public string strPrntMessage;
        private Boolean isError;
        private IContainer components;
        public Label lblPrntMessage;
        private Label lblCancelPrintMsg;
        private Button btnCancel;
        private PrintDialog printDialog;
        private BackgroundWorker bgwPrint;

        public PrintingForm(PrintDialog _printDialog)
        {
           
            InitializeComponent();
            // Replaces the dialog built in InitializeComponent, so the caller's document is the
            // one printed.
            printDialog = _printDialog;   
            lblCancelPrintMsg.Visible = false;
            strPrntMessage = lblPrntMessage.Text;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            btnCancel.Enabled = false;
            lblCancelPrintMsg.Visible = true;
            lblCancelPrintMsg.Refresh();
            lblPrntMessage.Visible = false;

            // Owner must be set; one named "frmMain" is cast to frmMain, and any other owner is
            // cast to PrintForm.
            if (this.Owner.Name == "frmMain")
            {
                ((frmMain)Owner).setCancel();
            }
            else
            {
                ((PrintForm)Owner).setCancel();
            }
            try
            {
                bgwPrint.CancelAsync();
            }
            catch (Exception)
            {

            }
            Close();
        }

        private void bgwPrint_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                printDialog.Document.Print();
            }
            catch (Exception)
            {
                // Set on the worker thread and read in RunWorkerCompleted after the work has
                // finished.
                isError = true;
            }


        }

        private void bgwPrint_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (isError)
            {
                this.DialogResult = DialogResult.No;
            }

            Close();
        }

        private void PrintingForm_Load(object sender, EventArgs e)
        {
            bgwPrint.RunWorkerAsync();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PrintingForm));
            this.lblPrntMessage = new Label();
            this.lblCancelPrintMsg = new Label();
            this.btnCancel = new Button();
            this.printDialog = new PrintDialog();
            this.bgwPrint = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // lblPrntMessage
            // 
            resources.ApplyResources(this.lblPrntMessage, "lblPrntMessage");
            this.lblPrntMessage.Name = "lblPrntMessage";
            // 
            // lblCancelPrintMsg
            // 
            resources.ApplyResources(this.lblCancelPrintMsg, "lblCancelPrintMsg");
            this.lblCancelPrintMsg.Name = "lblCancelPrintMsg";
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // bgwPrint
            // 
            this.bgwPrint.DoWork += new DoWorkEventHandler(this.bgwPrint_DoWork);
            this.bgwPrint.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.bgwPrint_RunWorkerCompleted);
            // 
            // PrintingForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.lblCancelPrintMsg);
            this.Controls.Add(this.lblPrntMessage);
            this.Name = "PrintingForm";
            this.Load += new EventHandler(this.PrintingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
