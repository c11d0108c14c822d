using System;
using System.Drawing;
using System.Windows.Forms;
using RALVIRIX.ME2.exif;
using RALVIRIX.ME2.Properties;

namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// GPS情報ダイアログ
    /// </summary>
    public class GpsInfoForm : Form
    {
        private ListView lvwGpsInfo;
        private ColumnHeader hdrItem;
        private ColumnHeader hdrContents;
        private Button btnOK;

        public GpsInfoForm(string fileName)
        {
            InitializeComponent();
            SetGpsInfo(GetGpsInfo(fileName));
        }

        /// <summary>
        /// MOVはMovMngから、JPEGはExifMngの各項目から取得する
        /// </summary>
        private static GpsInfo GetGpsInfo(string fileName)
        {
            if (Common.isMovFile(fileName))
            {
                return MovMng.GetGpsInfo(fileName);
            }

            GpsInfo gpsInfo = new GpsInfo();
            // Same form as MovMng's position: "N:35°41' 22.5" E:139°..."
            gpsInfo.placeInfo = ExifMng.GetGPSLatitudeRef(fileName) + ":" + ExifMng.GetGPSLatitude(fileName)
                              + ExifMng.GetGPSLongitudeRef(fileName) + ":" + ExifMng.GetGPSLongitude(fileName);
            gpsInfo.gpsMessureMode = ExifMng.GetGPSMessureMode(fileName);
            DateTime dateTime = ExifMng.GetDateTimeOriginal(fileName);
            // A default DateTime from ExifMng is shown as an empty cell instead of as the minimum
            // date; the movie path keeps whatever MovMng returns.
            gpsInfo.dateTime = (dateTime == new DateTime()) ? string.Empty : dateTime.ToString();
            gpsInfo.copyright = ExifMng.GetCopyright(fileName);
            return gpsInfo;
        }

        private void SetGpsInfo(GpsInfo gpsInfo)
        {
            AddRow(Resources.GPS_PLACE, gpsInfo.placeInfo);
            AddRow(Resources.GPS_DATUM, gpsInfo.gpsMessureMode);
            AddRow(Resources.GPS_DAY, gpsInfo.dateTime);
            AddRow(Resources.GPS_USER, gpsInfo.copyright);
        }

        private void AddRow(string item, string contents)
        {
            // The label goes in the first column and the value in the sub-item; rows appear in the
            // order SetGpsInfo calls this.
            lvwGpsInfo.Items.Add(item).SubItems.Add(contents);
        }

        private void InitializeComponent()
        {
            this.lvwGpsInfo = new ListView();
            this.hdrItem = new ColumnHeader();
            this.hdrContents = new ColumnHeader();
            this.btnOK = new Button();
            this.SuspendLayout();
            // 
            // lvwGpsInfo
            // 
            this.hdrItem.Text = Resources.GPS_ITEM;
            this.hdrItem.Width = 140;
            this.hdrContents.Text = Resources.GPS_CONTENTS;
            this.hdrContents.Width = 260;
            this.lvwGpsInfo.Columns.AddRange(new ColumnHeader[] { this.hdrItem, this.hdrContents });
            this.lvwGpsInfo.FullRowSelect = true;
            this.lvwGpsInfo.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvwGpsInfo.Location = new Point(12, 12);
            this.lvwGpsInfo.Name = "lvwGpsInfo";
            this.lvwGpsInfo.Size = new Size(410, 110);
            this.lvwGpsInfo.TabIndex = 0;
            this.lvwGpsInfo.View = View.Details;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(347, 132);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // GpsInfoForm
            // 
            this.AcceptButton = this.btnOK;
            this.ClientSize = new Size(434, 167);
            this.Controls.Add(this.lvwGpsInfo);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GpsInfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "GPS";
            this.ResumeLayout(false);
        }
    }
}
