/*
 * Holds one keyed field of a segment as a private copy of its bytes and converts that copy to
 * bytes, an integer or a string on request.
 */
using System;
using System.Text;

namespace RALVIRIX.ME2.exif {
  internal class SegmentData {

    #region メンバ変数

    private int _key;
    private int _size;
    private byte[] _data;

    #endregion

    #region constracter

    /// <summary>
    /// Copies size bytes from fileData at index and advances index past them. If that range would
    /// run past the buffer, nothing is copied, _data stays zero-filled, and index instead moves
    /// forward by fileData.Length - 1.
    /// </summary>
    public SegmentData(byte[] fileData, ref int index, int key, int size) {

      _data = new byte[size];
      _key  = key;
      _size = size;

      // サイズオーバーチェック
      if(index + size <= fileData.Length) {
        System.Array.Copy(fileData, index, _data, 0, size);
        index += size;
      } else {
        index += (fileData.Length - 1);
      }
    }

    #endregion

    #region propaties

    public int Key {
      get {
        return _key;
      }
      set {
        _key = value;
      }
    }

    public int Size {
      get {
        return _size;
      }
      set {
        _size = value;
      }
    }

    #endregion

    #region public method

    public byte[] GetData(bool isLittleEndian) {
      byte[] retData = new byte[_data.Length];
      System.Array.Copy(_data, retData, _data.Length);

      // The copy is reversed when the host's endianness equals isLittleEndian. On a little-endian
      // host, false returns the stored order and true returns the reverse.
      if(BitConverter.IsLittleEndian == isLittleEndian) {
        System.Array.Reverse(retData);
      }
      return retData;
    }

    public int GetDataToInt(bool isLittleEndian) {
      if(null == this) {
        return -1;
      }
      int retValue = 0;
      byte[] tmpdata = new byte[_data.Length];
      System.Array.Copy(_data, tmpdata, _data.Length);

      // Only 2-byte and 4-byte values are converted; any other length returns 0.
      switch(tmpdata.Length) {
      case 2:
        retValue = BitConverterEx.ToUInt16(tmpdata, 0, isLittleEndian);
        break;
      case 4:
        retValue = BitConverterEx.ToInt32(tmpdata, 0, isLittleEndian);
        break;
      }
      return retValue;
    }

    public string GetDataToString(bool isLittleEndian) {
      byte[] tmpdata = new byte[_data.Length];
      System.Array.Copy(_data, tmpdata, _data.Length);

      // Whether the copy is reversed depends only on the flag, not on the host; the bytes are then
      // decoded with Encoding.Default.
      if(isLittleEndian) {
        System.Array.Reverse(tmpdata);
      }
      return System.Text.Encoding.Default.GetString(tmpdata);
    }

    #endregion
  }
}
