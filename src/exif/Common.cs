using System;

namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Exif common class
	/// </summary>
	internal static class Common
	{
		/// <summary>
		/// Judgment the mov file.
		/// </summary>
		/// <param name="fileName">target file name</param>
		/// <returns>judgment result[true]:Mov file</returns>
		public static bool isMovFile(string fileName) {
			bool ret = false;
			// The last dot is used, so "a.b.MOV" is tested on "MOV" and a name without a dot is
			// never a mov file.
			int index = fileName.LastIndexOf(".");
			// The comparison is ordinal and case-insensitive, so "Mov" and "MOV" both match.
			if (index != -1 && fileName.Substring(index + 1).Equals("mov", StringComparison.OrdinalIgnoreCase)) {
				ret = true;
			}
			return ret;
		}
	}
}
