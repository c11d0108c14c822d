using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// バージョン情報ダイアログ。表示内容はアセンブリの属性から取得する
    /// </summary>
    public class AboutBox : Form
    {
        private Label lblProductName;
        private Label lblVersion;
        private Label lblCopyright;
        private Label lblDescription;
        private Button btnOK;

        public AboutBox()
        {
            // Must run before the label writes below, because the labels are only created inside
            // InitializeComponent.
            InitializeComponent();
            Assembly assembly = Assembly.GetExecutingAssembly();
            this.Text = GetAttribute<AssemblyTitleAttribute>(assembly).Title;
            this.lblProductName.Text = GetAttribute<AssemblyProductAttribute>(assembly).Product;
            this.lblVersion.Text = "Version " + assembly.GetName().Version.ToString();
            this.lblCopyright.Text = GetAttribute<AssemblyCopyrightAttribute>(assembly).Copyright;
            this.lblDescription.Text = GetAttribute<AssemblyDescriptionAttribute>(assembly).Description;
        }

        /// <summary>
        /// Returns the attribute of type T on the assembly, or null when it has none; the
        /// constructor reads a property of the result directly, so each of the four attributes must
        /// be present.
        /// </summary>
        private static T GetAttribute<T>(Assembly assembly) where T : System.Attribute
        {
            return (T)System.Attribute.GetCustomAttribute(assembly, typeof(T));
        }

        private void InitializeComponent()
        {
            this.lblProductName = new Label();
            this.lblVersion = new Label();
            this.lblCopyright = new Label();
            this.lblDescription = new Label();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // labels
            // 
            this.lblProductName.Location = new Point(12, 12);
            this.lblProductName.Size = new Size(330, 20);
            this.lblProductName.Name = "lblProductName";
            this.lblVersion.Location = new Point(12, 36);
            this.lblVersion.Size = new Size(330, 20);
            this.lblVersion.Name = "lblVersion";
            this.lblCopyright.Location = new Point(12, 60);
            this.lblCopyright.Size = new Size(330, 20);
            this.lblCopyright.Name = "lblCopyright";
            this.lblDescription.Location = new Point(12, 84);
            this.lblDescription.Size = new Size(330, 40);
            this.lblDescription.Name = "lblDescription";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(267, 130);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(354, 165);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
