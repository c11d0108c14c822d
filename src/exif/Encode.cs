using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Make character encoding enable since .Net platform c# 2.0
	/// </summary>
	public static class Encode
	{
		/// <summary>
		/// Return Character encoder which uses FM1 plus character code.
		/// </summary>
		/// <returns>Encoding class.</returns>
		public static System.Text.Encoding GetEncode(byte[] charCode) {
			CodepageDictionary dic = new CodepageDictionary();
			// Encoding.Default is returned when the header matches no table entry or its code page
			// is not supported.
			System.Text.Encoding encode = System.Text.Encoding.Default;
			int codepage = dic[charCode];
			try {
				// -1 is the dictionary's no-match value, so GetEncoding is only called for a code
				// page from the table.
				if (-1 < codepage) {
					encode = Encoding.GetEncoding(codepage);
				}
			}
			catch (NotSupportedException) {
				// Mis-setting of the current language is cheched for every time.
				// Just before it opens the message box.
			}
			return encode;
		}

		/// <summary>
		/// Return character encoding from current language.
		/// </summary>
		/// <returns>Encoding class.</returns>
		public static System.Text.Encoding GetCultureEncode(CultureInfo culture) {
			// Unlike GetEncode, null is returned when no encoding is found, so callers must check
			// it.
			System.Text.Encoding encode = null;
			CodepageDictionary dic = new CodepageDictionary();
			int codepage = dic.GetCodePage(culture.ToString());
			try {
				if (-1 < codepage) {
					encode = Encoding.GetEncoding(codepage);
				}
			}
			catch (NotSupportedException) {
				// Mis-setting of the current language is cheched for every time.
				// Just before it opens the message box.
			}
			return encode;
		}

		/// <summary>
		/// Return Character encoder which uses FM1 plus character code.
		/// </summary>
		/// <returns>Byte arraiy if character code.</returns>
		public static byte[] GetCharCode(System.Text.Encoding encode) {
			CodepageDictionary dic = new CodepageDictionary();
			// An encoding whose code page is not in the table gives an empty array, not an 8-byte
			// header.
			return dic.GetCharCode(encode.CodePage);
		}
	}
	/// <summary>
	/// Class that maintains a maching table from first 8byte of user comment area to codepage.
	/// Descriptions for unicode part of user comment field
	/// https://www.exif.org/Exif2-2.PDF
	/// </summary>
	internal class CodepageDictionary
	{
		
		/// <summary>
		/// Entries are matched by position with _value, so both lists must keep the same order and
		/// length.
		/// </summary>
		private readonly System.Collections.Generic.List<Byte[]> _key = new System.Collections.Generic.List<Byte[]> {
			new byte[]{0x41, 0x53, 0x43, 0x49, 0x49, 0x00, 0x00, 0x00}, // ASCII
			new byte[]{0x4a, 0x49, 0x53, 0x00, 0x00, 0x00, 0x00, 0x00}, // JIS
			new byte[]{0x53, 0x2D, 0x4A, 0x49, 0x53, 0x00, 0x00, 0x00}, // S-JIS
			new byte[]{0x55, 0x4E, 0x49, 0x43, 0x4F, 0x44, 0x45, 0x00}, // UNICODE
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x31, 0x00, 0x00}, // ISO-8859-1
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x32, 0x00, 0x00}, // ISO-8859-2
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x33, 0x00, 0x00}, // ISO-8859-3
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x34, 0x00, 0x00}, // ISO-8859-4
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x35, 0x00, 0x00}, // ISO-8859-5
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x36, 0x00, 0x00}, // ISO-8859-6
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x37, 0x00, 0x00}, // ISO-8859-7
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x38, 0x00, 0x00}, // ISO-8859-8
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x39, 0x00, 0x00}, // ISO-8859-9
			new byte[]{0x38, 0x38, 0x35, 0x39, 0x2d, 0x31, 0x30, 0x00} // ISO-8859-10
		};
		
		/// <summary>
		/// Culture names, checked by position against the code page table.
		/// </summary>
		private readonly string[] _cultures = {
			"en",
			"NONE",
			"ja",
			"it",
			"es",
			"de",
			"fr",
			"ko",
			"zh-CHS",
			"zh-CHT",
			"ru",
			"pt"
		};
		
		/// <summary>
		/// Index i of this table goes with header i of _key; GetCodePage also picks entries here by
		/// fixed index.
		/// </summary>
		private readonly int[] _value = {
			20127, // ASCII
			50220, // JIS
			932, // Japanese
			1200, //  UTF-16 2byte code, Little Endian
			28591, //  ISO-8859
			28592, //  ISO-8859
			28593, //  ISO-8859
			28594, //  ISO-8859
			28595, //  ISO-8859
			28596, //  ISO-8859
			28597, //  ISO-8859
			28598, //  ISO-8859
			28599, //  ISO-8859
			28600 //  ISO-8859
		};

		///<Summary>
		/// <para>Accessor that returns the code page for the first 8 bytes of an Exif user comment.</para>
		/// <para>Eg. "ASCII" -> 20127 ASCII CP.</para>
		/// </Summary>
		public int this[byte[] index] {
			get {
				int value = -1;
				for (int i=0; i < _key.Count; i++) {
					if(ArrayEqual(index,_key[i])) {
						value = _value[i];
						break;
					}
				}
				return value;
			}
		}

		///<Summary>
		/// <para>Accessor to get the value with culture name.</para>
		///</Summary>
		public int this[string cl] {
			get {
				int value=-1;
				// Names are compared exactly and case-sensitively; the matching position is used
				// as an index into _value.
				int index = Array.FindIndex(_cultures, (v) => v == cl);
				if (-1 < index && index < _cultures.Length) {
					value = _value[index];
				}
				return value;
			}
		}
		
		/// <summary>
		/// <para>Function that returns code page by culture.</para>
		/// <para>Eg. : "ja" -> 932 Japanese Code page</para>
		/// </summary>
		/// <param name="cl">culture ex "en", "ja", "ko""zh-CHS" , "zh-CHT" ...</param>
		/// <returns>Returns the code page, or -1.</returns>
		public int GetCodePage(string cl) {
			int value = -1;
			int index = -1;
			// Only "ja" and "ru" have their own entries, indexes 2 (932) and 8 (28595); every
			// other name falls back to index 4, 28591.
			switch(cl) {
				case "ja":
					index = 2;
					break;
				case "ru":
					index = 8;
					break;
				default:
					index = 4;
					break;
			}
			if (-1 < index && index < _cultures.Length) {
				value = _value[index];
			}
			return value;
		}
		
		/// <summary> <para>Function that returns 8 byte character code from code page..</para> </summary>
		/// <returns>Returns the character code, or an empty array.</returns>
		public byte[] GetCharCode(int codepage) {
			
			byte[] cc = new byte[0];
			// The first match wins, so a code page listed twice always maps to its first header.
			int index = Array.FindIndex(_value, (v) => v == codepage);
			if (-1 < index && index < _key.Count) {
				cc = _key[index];
			}
			return cc;
		}
		
		/// <summary> <para>Function that checks if args are equal with [System.Array] calss</para> </summary>
		/// <Parms>array1 array1 and array2 are compared.</parms>
		/// <returns> /True is returned if they are equal.</returns>
		private bool ArrayEqual(Array array1, Array array2) {
			// Arrays of different lengths are not equal.
			bool bResult = array1.Length == array2.Length;
			if (array1.Length == array2.Length) {
				for (int i=0;i<array1.Length;i++) {
					// Elements are compared as boxed values with Equals, so the byte values are
					// compared.
					bResult &= array1.GetValue(i).Equals(array2.GetValue(i));  
				}
			}
			return bResult;
		}
	}
}
