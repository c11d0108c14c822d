namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Exif GPS information class
	/// </summary>
	public class GpsInfo
	{
		/// <summary>
		/// Exif UserComment
		/// </summary>
		public string placeInfo;
		
		/// <summary>
		/// Exif Gps messure mode
		/// </summary>
		public string gpsMessureMode;
		
		/// <summary>
		/// Exif copyright
		/// </summary>
		public string copyright;
		
		/// <summary>
		/// Exif date time
		/// </summary>
		public string dateTime;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public GpsInfo()
		{
		}
	}
}
