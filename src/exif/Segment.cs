/*
 * Abstract JPEG marker segment whose contents are an ordered list of keyed SegmentData items,
 * which subclasses fill through the SetData overloads. GetNextSegmentHead walks a byte buffer from
 * one marker to the next. GetAllData joins the items back into bytes in list order, and the two
 * protected lookups find an item by its key.
 */
using System.Collections.Generic;

namespace RALVIRIX.ME2.exif {
  internal abstract class Segment {

    #region メンバ変数

    protected int _marker;                   // マーカー
    protected List<SegmentData> _dataList;   // データ要素

    #endregion

    #region public

    public abstract bool SetData(byte[] fileData, ref int seekHead);
    public abstract bool SetData(byte[] fileData, ref int seekHead, ref int firstRmeta);
    public abstract bool SetData(List<string[]> data);
    public abstract bool SetData(List<string[]> data, ref int firstRmeta);
    public abstract bool SetData(int key, byte[] data);
    public abstract bool GetData(string key, ref byte[] data);
    public abstract bool SetDataMov(byte[] fileData, ref int seekHead);
    public abstract bool SetDataMov(int key, byte[] data);

    // メモ取得
    public abstract List<string[]> GetMemoData();

    //--------------------------------------------------
    // propaties
    //--------------------------------------------------

    // マーカーを取得。
    public int Marker {
      get {
        return _marker;
      }
    }

    //--------------------------------------------------
    // method
    //--------------------------------------------------

    // ファイルデータから次のセグメントのヘッドをセットする
    public void GetNextSegmentHead(byte[] fileData, ref int seekHead) {
      int marker;

      // マーカー値を取得。
      byte[] tmpData = new byte[2];
      System.Array.Copy(fileData, seekHead, tmpData, 0, 2);
      marker = BitConverterEx.ToUInt16(tmpData, 0, false);

      // マーカーがDHTに到達したら、シークをストリームの最後へ持っていく。
      if(marker  == 0xFFC4 /* DHT */) {
        // Nothing after the first DHT marker, image data included, is parsed.
        seekHead = fileData.Length;
        return;
      } else if(marker == 0xFFD8 /* SOI */ || marker == 0xFFD9 /* EOI */) {
        // SOI and EOI have no length field, so only their two marker bytes are skipped.
        seekHead = seekHead + 2;
        return;
      }

      // 次のマーカーをシーク位置にセットする。
      tmpData = new byte[2];
      // Other markers carry a two-byte length that counts itself and the payload but not the
      // marker, so the next head is seekHead + 2 + size. Example: FFE1 at offset 2 with length 16
      // moves seekHead to 20.
      System.Array.Copy(fileData, seekHead + 2, tmpData, 0, 2);
      int size = BitConverterEx.ToUInt16(tmpData, 0, false);
      seekHead = seekHead + 2 + size;
    }

    // 全データ取得
    public byte[] GetAllData() {
      byte[] ret = new byte[0];

      foreach(SegmentData data in _dataList) {
        // GetData(false) keeps each item's stored byte order on a little-endian host.
        byte[] segData = data.GetData(false);
        int befFileSize = ret.Length;
        // The buffer grows by one item's bytes on each pass; an empty list returns an empty array.
        System.Array.Resize<byte>(ref ret, ret.Length + segData.Length);
        System.Array.Copy(segData, 0, ret, befFileSize, segData.Length);
      }

      return ret;
    }

    //--------------------------------------------------
    // private
    //--------------------------------------------------

    // Keyが一致するSegmentDataを取得
    protected SegmentData GetSegmentData(int key) {
      // Returns the first item whose key matches, or null when none does.
      SegmentData ret = null;

      foreach(SegmentData data in _dataList) {
        if(key == data.Key) {
          ret = data;
          break;
        }
      }
      return ret;
    }

    // Keyが一致するSegmentDataのインデックスを取得
    protected int GetSegmentDataIndex(int key) {
      int retIndex = 0;

      foreach(SegmentData data in _dataList) {
        if(key == data.Key) {
          break;
        }
        ++retIndex;
      }
      // Without a match the loop counts past the last item, so retIndex equals Count and is turned
      // into -1; an empty list also gives -1.
      if(retIndex > _dataList.Count - 1) {
        retIndex = -1;
      }
      return retIndex;
    }

    #endregion
  }
}
