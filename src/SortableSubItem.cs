using System.Windows.Forms;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// A list cell whose ToString gives "ListViewSubItem: {text}", as .NET Framework's does:
    /// Sorter and SearchSorter read the value between the braces, and Mono's own ToString leaves
    /// the text out.
    /// </summary>
    public class SortableSubItem : ListViewItem.ListViewSubItem
    {
        public SortableSubItem(ListViewItem Owner, string Text) : base(Owner, Text)
        {
        }

        public override string ToString()
        {
            return "ListViewSubItem: {" + Text + "}";
        }
    }
}
