/*
 * Reads single EXIF tags from image files through GDI+ property items, and writes two of them
 * back. Every getter calls GetPropertyItem, which opens the file afresh, finds the tag by id and
 * disposes the image, so calls share no state. A missing file, a non-image or an absent tag leaves
 * the getter's default: null, an empty string or a default DateTime. SetModifyDateAndSoftware
 * loads a temporary copy, stamps the software and modify-date tags, and saves over the original
 * path as JPEG. GetThumbnail decodes the embedded thumbnail and scales it with AdjustImageSize.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using RALVIRIX.ME2.exif;

namespace RALVIRIX.ME2.exif {
  internal static class ExifMng {

    /// <summary>
    /// Ids are the values GDI+ reports in PropertyIdList and PropertyItem.Id; the GPS ids are small
    /// numbers from GDI+'s separate GPS tag range.
    /// </summary>
    private const int EXIF_TAG_THUMBNAIL = 0x501B;
    private const int EXIF_TAG_SOFTWARE = 0x0131;
    private const int EXIF_TAG_UPDATE_DATE = 0x0132;
    private const int EXIF_TAG_GPS_LAT_REF = 0x0001;
    private const int EXIF_TAG_GPS_LAT = 0x0002;
    private const int EXIF_TAG_GPS_LONG_REF = 0x0003;
    private const int EXIF_TAG_GPS_LONG = 0x0004;
    private const int EXIF_TAG_GPS_MESSURE_MODE = 0x0012;
    private const int EXIF_TAG_COPYRIGHT = 0x8298;
    private const int EXIF_TAG_EXIF_DATE_ORIGINAL = 0x9003;
    /// <summary>
    /// EXIF type code for NUL-terminated ASCII text. It marks the items this class writes and is
    /// checked on the original-date item before that item is parsed.
    /// </summary>
    private const int PropertyTagTypeASCII = 2;

    #region public

    /// <summary>
    /// Returns null when the file has no thumbnail tag. Otherwise it returns a new bitmap, owned by
    /// the caller, scaled to fit inside baseSize with the aspect ratio kept.
    /// </summary>
    public static Bitmap GetThumbnail(string fileName, Size baseSize) {
      Bitmap thumbnailImage = null;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_THUMBNAIL);

      if(item != null) {
        ImageConverter converter = new ImageConverter();
        // The tag value holds a complete encoded image, which ImageConverter decodes from the byte
        // array.
        using(Image image = (Image)converter.ConvertFrom(item.Value)) {
          // Drawing into a new Bitmap of the adjusted size gives an independent copy, so the
          // decoded image can be disposed when the using block ends.
          thumbnailImage = new Bitmap(image, AdjustImageSize(baseSize, image.Size));
        }
      }
      return thumbnailImage;
    }

    public static void SetModifyDateAndSoftware(string fileName) {
      // The image is loaded from a temporary copy because GDI+ keeps an image's source open while
      // the image is in use; reading from the copy lets Save write to fileName itself.
      string tmpName = Path.GetTempFileName();
      File.Copy(fileName, tmpName, true);

      using(FileStream stream = new FileStream(tmpName, FileMode.Open, FileAccess.Read)) {
        // Image.FromStream throws an ArgumentException for data it cannot decode; that exception
        // is swallowed, so the original file stays as it was and the temporary file is still
        // deleted.
        try {
          using(Bitmap bitmap = (Bitmap)Image.FromStream(stream)) {
            // Files with no property items at all are left unchanged, since there is no item to
            // reuse.
            if(bitmap.PropertyItems.Length > 0) {
              // The first existing item is reused as a template because PropertyItem has no public
              // constructor; its Id, Type, Value and Len are replaced.
              PropertyItem item = bitmap.PropertyItems[0];
              item.Type = PropertyTagTypeASCII;
              // Made of the assembly name, the text " version" and the version number, with no
              // space between "version" and the number.
              string prgName = Assembly.GetExecutingAssembly().GetName().Name + " version" + Assembly.GetExecutingAssembly().GetName().Version.ToString();
              // The EXIF date layout uses colons in the date part as well; the local time is
              // written.
              string updateDate = DateTime.Now.ToString(@"yyyy:MM:dd HH:mm:ss");

              item.Id  = EXIF_TAG_SOFTWARE;
              // A trailing NUL is appended because EXIF ASCII values include their terminator. Len
              // must then be updated to match the new byte count.
              item.Value = System.Text.Encoding.Default.GetBytes(prgName + '\x0');
              item.Len   = item.Value.Length;
              bitmap.SetPropertyItem(item);

              // The same item object is changed again only after SetPropertyItem has been called
              // with its software values.
              item.Id  = EXIF_TAG_UPDATE_DATE;
              item.Value = System.Text.Encoding.Default.GetBytes(updateDate + '\x0');
              item.Len   = item.Value.Length;
              bitmap.SetPropertyItem(item);

              // The image is always saved as JPEG, whatever the input format was, so it is
              // re-encoded.
              bitmap.Save(fileName, ImageFormat.Jpeg);
            }
          }
        } catch(ArgumentException) {
        }
      }
      // This runs after the using block has closed the stream, since the copy cannot be deleted
      // while it is still open.
      File.Delete(tmpName);
    }

    /// <summary>
    /// Returns the trimmed ASCII reference letter (N or S in EXIF), or an empty string when the tag
    /// is missing.
    /// </summary>
    public static string GetGPSLatitudeRef(string fileName) {
      string latitudeRef = string.Empty;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_GPS_LAT_REF);

      if(item != null) {
        latitudeRef = System.Text.Encoding.ASCII.GetString(item.Value);
        latitudeRef = latitudeRef.Trim('\0');
      }
      return latitudeRef;
    }

    /// <summary>
    /// Returns null, not an empty string, when the tag is missing. The value holds three unsigned
    /// rationals of two 32-bit numbers each (24 bytes), read in the host's byte order.
    /// </summary>
    public static string GetGPSLatitude(string fileName) {
      string latitude = null;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_GPS_LAT);

      if(item != null) {
        // Each rational is divided as doubles, so 4530/100 minutes give 45.3; a zero denominator
        // (no fix) gives infinity or NaN.
        double degree = (double)BitConverter.ToUInt32(item.Value, 0) / (double)BitConverter.ToUInt32(item.Value, 4);
        double minute = (double)BitConverter.ToUInt32(item.Value, 8) / (double)BitConverter.ToUInt32(item.Value, 12);
        double second = (double)BitConverter.ToUInt32(item.Value, 16) / (double)BitConverter.ToUInt32(item.Value, 20);

        // Example: 35/1, 4530/100 and 0/1 give 35°45.3' 0" followed by a trailing space. ToString
        // uses the current culture, so the decimal separator can be a comma.
        latitude = new System.Text.StringBuilder().Append(degree.ToString()).Append("°").Append(minute.ToString()).Append("' ").Append(second.ToString()).Append(@""" ").ToString();
      }
      return latitude;
    }

    /// <summary>
    /// Decoded the same way as GetGPSLatitudeRef; in EXIF this letter is E or W.
    /// </summary>
    public static string GetGPSLongitudeRef(string fileName) {
      string longitudeRef = string.Empty;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_GPS_LONG_REF);

      if(item != null) {
        longitudeRef = System.Text.Encoding.ASCII.GetString(item.Value);
        longitudeRef = longitudeRef.Trim('\0');
      }
      return longitudeRef;
    }

    /// <summary>
    /// Decoded and formatted exactly as in GetGPSLatitude, including the null result when the tag
    /// is missing.
    /// </summary>
    public static string GetGPSLongitude(string fileName) {
      string longitude = null;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_GPS_LONG);

      if(item != null) {
        double degree = (double)BitConverter.ToUInt32(item.Value, 0) / (double)BitConverter.ToUInt32(item.Value, 4);
        double minute = (double)BitConverter.ToUInt32(item.Value, 8) / (double)BitConverter.ToUInt32(item.Value, 12);
        double second = (double)BitConverter.ToUInt32(item.Value, 16) / (double)BitConverter.ToUInt32(item.Value, 20);

        longitude = new System.Text.StringBuilder().Append(degree.ToString()).Append("°").Append(minute.ToString()).Append("' ").Append(second.ToString()).Append(@""" ").ToString();
      }
      return longitude;
    }

    /// <summary>
    /// Returns default(DateTime), which is year 1, when the tag is missing or its type is not
    /// ASCII.
    /// </summary>
    public static DateTime GetDateTimeOriginal(string fileName) {
      DateTime dateTimeOriginal = new DateTime();
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_EXIF_DATE_ORIGINAL);

      if(item != null && item.Type == PropertyTagTypeASCII) {
        string dateTime = System.Text.Encoding.ASCII.GetString(item.Value);
        dateTime = dateTime.Trim('\0');

        try {
          // The format matches the EXIF layout of a colon-separated date followed by the time; a
          // null provider means the current culture is used.
          dateTimeOriginal = DateTime.ParseExact(dateTime, "yyyy:MM:dd HH:mm:ss", null);
        } catch(FormatException) {
          // Fallback for strings ParseExact rejects: splits on ':' and ' ' and builds the date
          // from the first six parts. An unknown date written as blanks gives no parts and keeps
          // the default; int.Parse or the DateTime constructor can still throw here.
          string[] sp = dateTime.Split(new char[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);

          // Parts after the sixth are ignored.
          if(5 < sp.Length) {
            dateTimeOriginal = new DateTime(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]), int.Parse(sp[3]), int.Parse(sp[4]), int.Parse(sp[5]));
          }
        }
      }
      return dateTimeOriginal;
    }

    /// <summary>
    /// Decoded as UTF-8 rather than ASCII. Trim removes NULs only at the ends, so a NUL separating
    /// two parts inside the value stays in the string.
    /// </summary>
    public static string GetCopyright(string fileName) {
      string copyright = string.Empty;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_COPYRIGHT);

      if(item != null) {
        copyright = System.Text.Encoding.UTF8.GetString(item.Value);
        copyright = copyright.Trim('\0');
      }
      return copyright;
    }

    /// <summary>
    /// Returns the trimmed ASCII text of the GPS measure-mode tag ("2" or "3" in EXIF), or an empty
    /// string when the tag is missing.
    /// </summary>
    public static string GetGPSMessureMode(string fileName) {
      string gpsMessureMode = string.Empty;
      PropertyItem item = GetPropertyItem(fileName, EXIF_TAG_GPS_MESSURE_MODE);

      if(item != null) {
        gpsMessureMode = System.Text.Encoding.ASCII.GetString(item.Value);
        gpsMessureMode = gpsMessureMode.Trim('\0');
      }
      return gpsMessureMode;
    }

    #endregion

    #region private

    /// <summary>
    /// Returns null for a missing or undecodable file (an ArgumentException or IOException) and for
    /// an absent tag. PropertyIdList and PropertyItems share one order, so the index of the id also
    /// selects the item.
    /// </summary>
    private static PropertyItem GetPropertyItem(string fileName, int exifTag) {
      PropertyItem retPropItem = null;
      Image img = null;

      try {
        // libgdiplus reads the property items only from a path, not from a stream.
        img = new Bitmap(fileName);

        int index = Array.IndexOf(img.PropertyIdList, exifTag);
        if(0 <= index) {
          retPropItem = img.PropertyItems[index];
        }
      } catch(ArgumentException) {
      } catch(IOException) {
      } finally {
        if(null != img) {
          // Disposed in finally so the file is released even when reading fails.
          img.Dispose();
        }
      }
      return retPropItem;
    }

    /// <summary>
    /// Uses the smaller of the two scale ratios, so the result fits inside baseSize on both axes
    /// and keeps the aspect ratio; results are truncated to whole pixels. Example: base 160x120 and
    /// image 320x160 give ratios 0.5 and 0.75, so 0.5 is used and the size becomes 160x80.
    /// </summary>
    private static Size AdjustImageSize(Size baseSize, Size imageSize) {
      Size retImageSize = new Size();
      float widthRatio = (float)baseSize.Width / imageSize.Width;
      float heightRatio = (float)baseSize.Height / imageSize.Height;

      if(widthRatio < heightRatio) {
        retImageSize.Width  = (int)(widthRatio * imageSize.Width);
        retImageSize.Height = (int)(widthRatio * imageSize.Height);
      } else {
        retImageSize.Width  = (int)(heightRatio * imageSize.Width);
        retImageSize.Height = (int)(heightRatio * imageSize.Height);
      }
      return retImageSize;
    }

    #endregion
  }
}
