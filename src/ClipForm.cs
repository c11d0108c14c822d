/*
 * Shows the clip image for one file in a dialog. The constructor runs the designer setup and then
 * Init, which anchors the picture box to all four edges, zooms the image and calls setClipInfo.
 * Movie files are read through MovMng and all other files through JpegMng. When the loader returns
 * null, a placeholder icon is shown and the window is fixed in size.
 */
using System.Drawing;
using System.Windows.Forms;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2;
using RALVIRIX.ME2.Properties;

namespace RALVIRIX.ME2.src
{
    public partial class ClipForm : Form
    {
        public ClipForm(string fileName)
        {
            InitializeComponent();
            // Init must run after InitializeComponent because it changes controls that the
            // designer code creates.
            Init(fileName);
        }

        private void Init(string fileName)
        {
            this.pictureBoxClip.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.pictureBoxClip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;

            this.ButtonClipOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;

            this.Controls.Add(this.pictureBoxClip);
            this.Controls.Add(this.ButtonClipOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            
            setClipInfo(fileName);
        }

        private void setClipInfo(string fileName)
        {
            Image image = null;

            if (Common.isMovFile(fileName))
            {
                image = MovMng.GetMovClipImageInfo(fileName);
            }
            else
            {
                image = JpegMng.GetClipImageInfo(fileName);
            }

            // return null then use substitute image
            if (image == null)
            {
                // Both loaders can return null, so the placeholder is what the picture box shows
                // in that case.
                image = setUnknownImage();
            }

            // if image provided try to set
            if (image != null)
            {
                this.pictureBoxClip.Image = image;
            }
        }

        private Image setUnknownImage()
        {
            Bitmap bitmap = RALVIRIX.ME2.Properties.Resources.unknown.ToBitmap();
            // The placeholder replaces the Sizable border set in Init with a fixed 356x285 client
            // area and no maximize button.
            this.ClientSize = new System.Drawing.Size(356, 285);
            this.MaximizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            return bitmap;
        }
    }
}
