using System;
using System.Collections.Generic;

namespace RALVIRIX.ME2.exif
{
	/// <summary>
	/// Dummy segment class
	/// </summary>
	internal class DummySegment:Segment
	{
		/// <summary>
		/// Acquire data of segment(param:seekHead)
		/// </summary>
		/// <param name="fileData">target data</param>
		/// <param name="seekHead">start position</param>
		/// <returns>acquire result program[true]:normal end</returns>
		public override bool SetData(byte[] fileData, ref int seekHead)
		{
			SegmentData reserveData;
			byte[] buf = new byte[2];
			Array.Copy(fileData, seekHead, buf, 0, 2);
			int countFlg = 0;
			int len = 0;
			// Markers are read big-endian, so bytes FF D8 give 0xFFD8.
			ushort marker = BitConverterEx.ToUInt16(buf, 0, false);
			this._dataList = new List<SegmentData>();
			this._marker = marker;     // Marker
			switch (marker) {
				// SOI and EOI have no length field and take just their two marker bytes.
				case 0xFFD8: // SOI(FF D8)
				case 0xFFD9: // EOI(FF D9)
					len = 2;
					break;
				// For DHT everything from here to the end of the data is kept as one block, with
				// countFlg set to 1.
				case 0xFFC4:	// DHT(FF C4)
					countFlg = 1;
					len = fileData.Length - seekHead;
					break;
				case 0x7564: // udta
					byte[] buf2 = new byte[2];
					Array.Copy(fileData, seekHead + 2, buf2, 0, 2);
					// When the next two bytes complete "udta", the segment is treated as a 16-byte
					// block that starts 4 bytes earlier, at the size field in front of the name.
					if (buf2[0] == 0x74 && buf2[1] == 0x61) {
						len = 16;
						seekHead = seekHead - 4;
					} else {
						Array.Copy(fileData, seekHead + 2, buf, 0, 2);
						// Segment length(2byte)
						len = BitConverterEx.ToUInt16(buf, 0, false) + 2;
					}
					break;
				default:
					// The stored length counts its own two bytes but not the marker, so 2 is
					// added; a length field of 0x0010 gives an 18-byte segment.
					Array.Copy(fileData, seekHead + 2, buf, 0, 2);
					// Segment length(2byte)
					len = BitConverterEx.ToUInt16(buf, 0, false) + 2;
					break;
			}
			// Rejects a start moved before the data by the udta case and any segment running past
			// the end, before SegmentData reads it.
			if (seekHead < 0 || len < 0 || len > fileData.Length - seekHead) {
				return false;
			}
			reserveData = new SegmentData(fileData, ref seekHead, countFlg, len);
			this._dataList.Add(reserveData);
			return true;
		}
		
		/// <summary>
		/// Acquire data of segment(param:seekHead) (CTBO)
		/// </summary>
		/// <param name="fileData">target data</param>
		/// <param name="seekHead">start position</param>
		/// <param name="firstRmeta">first rmeta offset</param>
		/// <returns>acquire result program[true]:normal end</returns>
		public override bool SetData(byte[] fileData, ref int seekHead, ref int firstRmeta)
		{
			SegmentData reserveData;
			byte[] buf = new byte[2];
			Array.Copy(fileData, seekHead, buf, 0, 2);
			int countFlg = 0;
			int len = 0;
			ushort marker = BitConverterEx.ToUInt16(buf, 0, false);
			this._dataList = new List<SegmentData>();
			this._marker = marker;     // Marker
			switch (marker) {
				case 0xFFD8: // SOI(FF D8)
				case 0xFFD9: // EOI(FF D9)
					len = 2;
					break;
				case 0xFFC4:	// DHT(FF C4)
					countFlg = 1;
					len = fileData.Length - seekHead;
					break;
				case 0x7564: // udta
					byte[] buf2 = new byte[2];
					Array.Copy(fileData, seekHead + 2, buf2, 0, 2);
					if (buf2[0] == 0x74 && buf2[1] == 0x61) {
						len = 16;
						seekHead = seekHead - 4;
					} else {
						Array.Copy(fileData, seekHead + 2, buf, 0, 2);
						// Segment length(2byte)
						len = BitConverterEx.ToUInt16(buf, 0, false) + 2;
					}
					break;
				default:
					Array.Copy(fileData, seekHead + 2, buf, 0, 2);
					// Segment length(2byte)
					len = BitConverterEx.ToUInt16(buf, 0, false) + 2;
					break;
			}
			if (seekHead < 0 || len < 0 || len > fileData.Length - seekHead) {
				return false;
			}
			reserveData = new SegmentData(fileData, ref seekHead, countFlg, len);
			this._dataList.Add(reserveData);
			return true;
		}
		
		/// <summary>
		/// Acquire data of segment(list)
		/// </summary>
		/// <param name="data">target data</param>
		/// <returns>acquire result program[false]</returns>
		public override bool SetData(List<string[]> data)
		{
			// N/A
			return false;
		}
		
		/// <summary>
		/// Acquire data of segment(list) (CTBO)
		/// </summary>
		/// <param name="data">target data</param>
		/// <param name="firstRmeta">first rmeta</param>
		/// <returns>acquire result program[true]</returns>
		public override bool SetData(List<string[]> data, ref int firstRmeta)
		{
			return true;
		}

		/// <summary>
		/// Acquire list's data
		/// </summary>
		/// <returns>data</returns>
		public override List<string[]> GetMemoData()
		{
			return null;
		}
		
		/// <summary>
		/// Acquire data of segment(key)
		/// </summary>
		/// <param name="key">target data</param>
		/// <param name="data">unused parameter</param>
		/// <returns>acquire result[NONE]</returns>
		public override bool GetData(string key, ref byte[] data)
		{
			// N/A
			return false;
		}
		
		/// <summary>
		/// Update segment data
		/// </summary>
		/// <param name="key">target index</param>
		/// <param name="data">target data</param>
		/// <returns>update result program[false]:NONE</returns>
		public override bool SetData(int key, byte[] data)
		{
			// N/A
			return false;
		}
		
		/// <summary>
		/// Acquire segment's data (MOV)
		/// </summary>
		/// <param name="fileData">target data</param>
		/// <param name="seekHead">start position</param>
		/// <returns>acquire result program[true]:normal end</returns>
		public override bool SetDataMov(byte[] fileData, ref int seekHead)
		{
			SegmentData reserveData;
			byte[] buf = new byte[4];
			Array.Copy(fileData, seekHead + 4, buf, 0, 4);
			int countFlg = 0;
			int len = 0;
			int marker = BitConverterEx.ToInt32(buf, 0, false);

			this._dataList = new List<SegmentData>();
			this._marker = marker;     // Marker
			
			switch (marker) {
				// These atoms are taken whole with their size
				case 0x66726565: // free
				case 0x66747970: // ftyp
				case 0x6D766864: // mvhd
				case 0x746B6864: // tkhd
				case 0x7472616B: // trak
				case 0x75647461: // udta
				case 0x77696465: // wide
					// The big-endian size field includes the 8-byte header, so the whole atom is
					// kept.
					Array.Copy(fileData, seekHead, buf, 0, 4);
					if(BitConverter.IsLittleEndian) {
						Array.Reverse(buf);
					}
					len = (int)BitConverter.ToUInt32(buf,0);
					break;
				// For mdat and moov only the 8-byte header is taken; a moov's child atoms are then
				// read one at a time.
				case 0x6D646174: // mdat
				case 0x6D6F6F76: // moov
					len = 8;
					break;
			}
			// An unlisted atom keeps len 0; a size of 2^31 or more casts to a negative int and is
			// rejected here.
			if (len < 0 || len > fileData.Length - seekHead) {
				return false;
			}
			reserveData = new SegmentData(fileData, ref seekHead, countFlg, len);
			this._dataList.Add(reserveData);
			return true;
		}
		
		/// <summary>
		/// Update segment's data (size is unchanged) (MOV)
		/// </summary>
		/// <param name="key">target index</param>
		/// <param name="data">update data</param>
		/// <returns>update result [true] normal end</returns>
		public override bool SetDataMov(int key, byte[] data)
		{
			bool ret = false;
			int seekHead = 0;
			// The key is passed where the other calls pass countFlg, and the whole data array
			// becomes the segment.
			SegmentData reserveData = new SegmentData(data, ref seekHead, key, data.Length);
			if(reserveData != null) {
				this.ReplaceSegmentData(key, reserveData);
				ret=true;
			}
			return ret;
		}
		
		/// <summary>
		/// Update segment's data (size is unchanged)
		/// </summary>
		/// <param name="key">target index</param>
		/// <param name="data">update data</param>
		private void ReplaceSegmentData(int key, SegmentData data) {
			// Removing and inserting at the same index keeps the order of the other segments.
			int index = GetSegmentDataIndex(key);
			this._dataList.RemoveAt(index);
			this._dataList.Insert(index, data);
		}
	}
}
