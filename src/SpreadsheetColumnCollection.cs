using System.Collections.ObjectModel;

namespace Lannerio.ReportDesigner
{
    /// <summary>
    /// Collection of the column definitions of a spreadsheet. Every column added belongs to
    /// the collection, so that its Name can be checked against the other columns.
    /// </summary>
    public class SpreadsheetColumnCollection : Collection<SpreadsheetColumn>
    {
        /// <summary>
        /// Adds the column at the given index and makes this collection its container.
        /// </summary>
        /// <param name="index">position of the column</param>
        /// <param name="item">column to add</param>
        protected override void InsertItem(int index, SpreadsheetColumn item)
        {
            item.Container = this;
            base.InsertItem(index, item);
        }

        /// <summary>
        /// Determines whether a column of the collection has the given name.
        /// </summary>
        /// <param name="name">column name</param>
        /// <returns>True when the name is taken.</returns>
        public bool IsDuplicateKey(string name)
        {
            foreach (SpreadsheetColumn col in this)
            {
                if (col.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gets a column name that no column of the collection has yet.
        /// </summary>
        /// <returns>The new name.</returns>
        public string GetNewId()
        {
            int index = Count + 1;
            while (IsDuplicateKey("Column" + index))
                index++;
            return "Column" + index;
        }
    }
}
