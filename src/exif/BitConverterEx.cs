using System;
using System.Text;

namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Provides extensions about endianness of BitConverter.
	/// </summary>
	internal static class BitConverterEx
	{
		/// <summary>
		/// Returns the two bytes of value in the requested order; true gives least significant byte
		/// first.
		/// </summary>
		public static byte[] GetBytes(ushort value, bool isLittleEndian)
		{
			byte[] src = BitConverter.GetBytes(value);
			// System.BitConverter.IsLittleEndian value is fixed by runtime  it cannot be changed.
			// If it differs from the requested order, the bytes are reversed.
			if (BitConverter.IsLittleEndian != isLittleEndian) {
				Array.Reverse(src);
			}
			return src;
		}
		
		public static byte[] GetBytesInt32(int value, bool isLittleEndian)
		{
			byte[] src = BitConverter.GetBytes(value);
			// System.BitConverter.IsLittleEndian value is fixed by runtime  it cannot be changed.
			// If it differs from the requested order, the bytes are reversed.
			if (BitConverter.IsLittleEndian != isLittleEndian) {
				Array.Reverse(src);
			}
			return src;
		}

		/// <summary>
		/// The input array is reversed in place when the orders differ, so the caller's buffer is
		/// changed and startIndex counts from the reversed end; callers pass a buffer of exactly
		/// two bytes at index 0.
		/// </summary>
		public static ushort ToUInt16(byte[] value, int startIndex, bool isLittleEndian)
		{
			// System.BitConverter.IsLittleEndian value is fixed by runtime  it cannot be changed.
			// If it differs from the requested order, the bytes are reversed.
			if (BitConverter.IsLittleEndian != isLittleEndian) {
				Array.Reverse(value);
			}
			return BitConverter.ToUInt16(value, startIndex);
		}
		
		/// <summary>
		/// Same in-place reversal as ToUInt16; with a four-byte buffer and startIndex 0 the result
		/// is correct, e.g. bytes 00 00 01 00 big-endian give 256.
		/// </summary>
		public static int ToInt32(byte[] value, int startIndex, bool isLittleEndian)
		{
			// System.BitConverter.IsLittleEndian value is fixed by runtime  it cannot be changed.
			// If it differs from the requested order, the bytes are reversed.
			if (BitConverter.IsLittleEndian != isLittleEndian) {
				Array.Reverse(value);
			}
			return BitConverter.ToInt32(value, startIndex);
		}
		
		/// <summary>
		/// Reverses value in place like ToInt32, so the caller's array is left in the reversed
		/// order.
		/// </summary>
		public static uint ToUInt32(byte[] value, int startIndex, bool isLittleEndian)
		{
			// System.BitConverter.IsLittleEndian value is fixed by runtime  it cannot be changed.
			// If it differs from the requested order, the bytes are reversed.
			if (BitConverter.IsLittleEndian != isLittleEndian) {
				Array.Reverse(value);
			}
			return BitConverter.ToUInt32(value, startIndex);
		}
	}
}
