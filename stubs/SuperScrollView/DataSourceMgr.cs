// Stand-in for SuperScrollView's demo data source (DataSourceMgr, ItemData): a singleton list of list-item data.
using System.Collections.Generic;

namespace SuperScrollView
{
    /// <summary>The data of one list item.</summary>
    public class ItemData
    {
        public string mName;
        public string mIcon;
        public int mStarCount;
    }

    /// <summary>The items a list shows, by index.</summary>
    public class DataSourceMgr
    {
        private static DataSourceMgr _instance;
        private readonly List<ItemData> _items = new List<ItemData>();

        /// <summary>The one data source.</summary>
        public static DataSourceMgr Get => _instance ?? (_instance = new DataSourceMgr());

        /// <summary>The item at index, or null when index is out of range.</summary>
        public ItemData GetItemDataByIndex(int index)
        {
            if (index < 0 || index >= _items.Count) return null;
            return _items[index];
        }
    }
}
