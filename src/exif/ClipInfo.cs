namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Exif clip information class
	/// </summary>
	public class ClipInfo
	{
		/// <summary>
		/// Exif offset
		/// </summary>
		public int clipOffset;
		/// <summary>
		/// Exif clip size
		/// </summary>
		public int clipSize;
		/// <summary>
		/// Exif clip position
		/// </summary>
		public int clipPosition;
		
		/// <summary>
		/// Constructor
		/// </summary>
		public ClipInfo()
		{
		}
	}
}
