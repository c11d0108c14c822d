/*
 * Holds a path, an encoding, an entry count, a list of string-array entries and a list of boolean
 * flags, plus three content flags; callers set every value except HasMemoInfo, which only the Memo
 * setter computes.
 */
using System.Collections.Generic;
using System.Text;

namespace RALVIRIX.ME2.src
{
	public class MemoData
	{
		private string _fullPath;
		private int _entryNum;
		private bool _hasMemoInfo;
		private bool _hasGpsInfo;
		private bool _hasClipInfo;
		private List<string[]> _memo;
		private List<bool> _soundInfo;
		private Encoding _encode;

		public string FullPath
		{
			get{ return this._fullPath; }
			set{ this._fullPath=value; }
		}

		public Encoding Encode
		{
			get{ return this._encode; }
			set{ this._encode=value; }
		}

		public int EntryNum
		{
			get{ return this._entryNum; }
			set{ this._entryNum=value; }
		}

		public bool HasMemoInfo
		{
			get{ return this._hasMemoInfo; }
		}

		public bool HasGpsInfo
		{
			get{ return this._hasGpsInfo; }
			set{ this._hasGpsInfo=value; }
		}

		public bool HasClipInfo
		{
			get{ return this._hasClipInfo; }
			set{ this._hasClipInfo=value; }
		}

		public List<string[]> Memo
		{
			get{ return this._memo; }
			set
			{
				this._memo=value;
				// Every entry needs at least two non-null strings. The flag turns true at the
				// first entry with non-empty text in slot 0 or 1 and the scan stops there, so
				// [["",""],["a",""]] sets it. The flag is never set back to false here.
				foreach(string[] items in this._memo)
				{
					if(0<items[0].Length || 0<items[1].Length)
					{
						this._hasMemoInfo=true;
						return;
					}
				}
			}
		}

		public List<bool> SoundInfo
		{
			get{ return this._soundInfo; }
			set{ this._soundInfo=value; }
		}
	}
}
