/*
 * Keeps the one shared, ordered list of ThumbItem tiles and the selection flag on each. Every
 * public method holds the lock on the list while it works, so another thread sees the list either
 * before or after a change, never in the middle of one. Callers refill it with Clear then
 * AddRange, look tiles up by index, and read the selection back in list order through
 * GetSelectedItems, which GetSelectedFiles builds on.
 */
using System.Collections.Generic;

namespace RALVIRIX.ME2.src
{
    /// <summary>
    /// サムネイル(ThumbItem)の一覧を管理するクラス
    /// frmMain、FlowLayoutControl、PrintFormで同じインスタンスを共有する
    /// </summary>
    public class ThumbItemMng
    {
        /// <summary>
        /// Created once on first use; with the constructor private, GetInstance is the only way to
        /// reach the list.
        /// </summary>
        private static readonly ThumbItemMng _instance = new ThumbItemMng();

        /// <summary>
        /// The loader thread reads the list while the UI thread refills it, so every access
        /// takes this lock.
        /// </summary>
        private readonly List<ThumbItem> _items = new List<ThumbItem>();

        private ThumbItemMng()
        {
        }

        public static ThumbItemMng GetInstance()
        {
            return _instance;
        }

        public void Clear()
        {
            lock (_items)
            {
                _items.Clear();
            }
        }

        /// <summary>
        /// ファイルパスごとにThumbItemを追加する。残りの情報は描画時に読み込まれる
        /// </summary>
        public void AddRange(string[] paths)
        {
            lock (_items)
            {
                foreach (string path in paths)
                {
                    // Paths are not checked for duplicates, so a path given twice becomes two
                    // tiles.
                    ThumbItem item = new ThumbItem();
                    item.Data.FullPath = path;
                    _items.Add(item);
                }
            }
        }

        public int GetItemCount()
        {
            lock (_items)
            {
                return _items.Count;
            }
        }

        /// <summary>
        /// Returns null for an index that is not (or no longer) in the list.
        /// </summary>
        public ThumbItem GetItem(int index)
        {
            lock (_items)
            {
                // The bounds check is made inside the lock because another thread may have shrunk
                // the list after the caller read GetItemCount; for example, after Clear, index 0
                // gives null.
                if (index < 0 || _items.Count <= index)
                {
                    return null;
                }
                return _items[index];
            }
        }

        public void Remove(ThumbItem item)
        {
            lock (_items)
            {
                // Removes only the first matching entry; an item that is not in the list leaves
                // the list unchanged.
                _items.Remove(item);
            }
        }

        public void ClearFocus()
        {
            lock (_items)
            {
                foreach (ThumbItem item in _items)
                {
                    item.IsSelected = false;
                }
            }
        }

        public void SelectAll()
        {
            lock (_items)
            {
                foreach (ThumbItem item in _items)
                {
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// 選択中のアイテムの情報を一覧順に返す
        /// </summary>
        public List<MemoData> GetSelectedItems()
        {
            // The result is filled while the lock is held but returned after it is released, so
            // callers can walk it without holding the lock.
            List<MemoData> result = new List<MemoData>();
            lock (_items)
            {
                foreach (ThumbItem item in _items)
                {
                    if (item.IsSelected)
                    {
                        result.Add(item.Data);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 選択中のアイテムのファイルパスを一覧順に返す
        /// </summary>
        public string[] GetSelectedFiles()
        {
            List<string> result = new List<string>();
            // Goes through GetSelectedItems, so it takes the lock once through that call and keeps
            // the same list order.
            foreach (MemoData data in GetSelectedItems())
            {
                result.Add(data.FullPath);
            }
            return result.ToArray();
        }
    }

    /// <summary>
    /// ThumbItem.GetItemInfoが返すビットの値
    /// (1:ベース 2:サムネイル 4:GPS 8:メモ 16:クリップ)
    /// </summary>
    public enum HitInfo
    {
        /// <summary>
        /// Each value is a separate bit, so several can be combined with OR and tested with AND.
        /// </summary>
        Base = 1,
        DispFile = 2,
        DispGpsInfoDlg = 4,
        DispMemoInfoDlg = 8,
        DispClipInfo = 16
    }
}
