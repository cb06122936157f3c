using System.Collections;
using System.Windows.Forms;

namespace NordeRex.CommonBLL
{
    // 文件列表视图项目排序工具类
    // 用法：
    //  listView.ListViewItemSorter = lvwColumnSorter;
    //  lvwColumnSorter.SortColumn = e.Column;
    //  lvwColumnSorter.Order = SortOrder.Ascending;
    public class UCListViewColumnSorter : IComparer
    {
        // Specifies the column to be sorted
        public int SortColumn = 0;
        // Specifies the order in which to sort(i.e. 'Ascending')
        public SortOrder Order = SortOrder.None;
        // Case insensitive comparer object
        private CaseInsensitiveComparer objectCompare;

        #region IComparer 成员

        // Class constructor.
        // Initializes various elements
        public UCListViewColumnSorter()
        {
            // Initialize the column to '0'
            SortColumn = 0;
            // Initialize the sort order to 'none'
            Order = SortOrder.None;
            // Initialize the CaseInsensitiveComparer object
            objectCompare = new CaseInsensitiveComparer();
        }

        // This method is inherited from the IComparer interface. 
        // It compares the two objects passed using a case insensitive comparison.
        public int Compare(object x, object y)
        {
            // Items are compared only by the text of the SortColumn sub-item, so numbers and dates
            // sort as strings, e.g. "10" before "9".
            int compareResult;
            ListViewItem listviewX, listviewY;

            // Cast the objects to be compared to ListViewItem objects
            listviewX = (ListViewItem)x;
            // Both arguments must be ListViewItem; any other type throws on the cast.
            listviewY = (ListViewItem)y;

            // Compare the two items
            compareResult = objectCompare.Compare(listviewX.SubItems[SortColumn].Text, listviewY.SubItems[SortColumn].Text);

            // Calculate correct return value based on object comparison
            if (Order == SortOrder.Ascending)
            {
                // Ascending sort is selected, return normal result of compare operation
                return compareResult;
            }
            else if (Order == SortOrder.Descending)
            {
                // Descending sort is selected, return negative result of compare operation
                return (-compareResult);
            }
            else
            {
                // Return '0' to indicate they are equal
                return 0;
            }
        }
        #endregion
    }
}
