/*
 * Orders ListView rows by one column for a sort. Compare reads that column's subitem from both
 * rows and treats it as text (column 1), a whole number (column 2) or a date (columns 3 and 4). It
 * returns a negative, zero or positive result, reversed when Ascending is false. The caller sets
 * Column and Ascending before sorting, and both parse helpers read the subitem's ToString text
 * after its last '{'.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PrinoVex.Product.BKFRepair
{
    public class SearchSorter : IComparer
    {
        /// <summary>
        /// Index of the subitem compared. It is read on every Compare call, so it must stay fixed
        /// while a sort runs.
        /// </summary>
        public int Column = 0;
        public bool Ascending = true;
        
        //Method to compare the selected ListView item with 
        //another ListView item.
        public int Compare( object x, object y)
        {
            ListViewItem itemX = (ListViewItem)x;
            ListViewItem itemY = (ListViewItem)y;
            string str1,str2;
            int Size1,Size2;
            DateTime dt1,dt2;
            int res;
            switch(Column)
            {
                case 1:
                    str1 = itemX.SubItems[Column].ToString();
                    str2 = itemY.SubItems[Column].ToString();
                    if(Ascending == true)
                        return string.Compare(str1,str2);
                    else
                        return -string.Compare(str1,str2);

                case 2:
                    // The size text must parse as a whole number; one that doesn't throws, and the
                    // exception leaves the sort.
                    Size1 = ParseListItemString(itemX.SubItems[Column].ToString());
                    Size2 = ParseListItemString(itemY.SubItems[Column].ToString());
                    
                    if(Ascending == true)
                    {
                        if( Size1 < Size2)
                            res = -1;
                        else if(Size1 == Size2)
                            res = 0;
                        else res = 1;

                        return res;
                    }
                    else
                    {
                        // The tests are inverted here, so larger sizes come first.
                        if(Size1 > Size2)
                            res = -1;
                        else if(Size1 == Size2)
                            res = 0;
                        else res = 1;

                        return res;
                    }
                case 3:
                case 4:
                     // Both date columns share one rule.
                     dt1 = ParseListItemStringForDate(itemX.SubItems[Column].ToString());
                    dt2 = ParseListItemStringForDate(itemY.SubItems[Column].ToString());
                    
                    if(Ascending == true)
                    {
                        if(dt1 < dt2)
                            res = -1;
                        else if(dt1 == dt2)
                            res = 0;
                        else res = 1;

                        return res;

                    }
                    else
                    {
                        if(dt1 > dt2)
                            res = -1;
                        else if(dt1 == dt2)
                            res = 0;
                        else res = 1;

                        return res;

                    }
             }
            // Any other column has no rule: every pair counts as equal.
            return 0;
        }

        /// <summary>
        /// Counts the characters after the last '{', then parses all but the final four of them.
        /// For example, the tail "12 KB}" has six characters, and six minus four leaves "12", which
        /// parses to 12. With fewer than four characters after the brace, Substring throws. With no
        /// '{' at all, the count covers the whole string.
        /// </summary>
        private int ParseListItemString(string x)
        {
            int Size=0;
    
            int lenTemp = x.Length -1;
            while(lenTemp >= 0)
            {
                if(x[lenTemp]=='{')
                    break;
                lenTemp -= 1;
                Size += 1;
            }
            Size = int.Parse(x.Substring(x.Length - Size, Size - 4));
            return Size;
        }

        /// <summary>
        /// Takes the characters after the last '{' and drops only the final one, such as a closing
        /// brace. It parses the rest with Convert.ToDateTime under the current culture. Text that
        /// isn't a date throws FormatException, and an empty tail makes the length negative, so
        /// Substring throws.
        /// </summary>
        private DateTime ParseListItemStringForDate(string x)
        {
            DateTime dt;
            int len=0;
    
            int lenTemp = x.Length -1;
            while(lenTemp >= 0)
            {
                if(x[lenTemp]=='{')
                    break;
                lenTemp -= 1;
                len += 1;
            }

            dt = Convert.ToDateTime( x.Substring(x.Length - len, len - 1)); 
            return dt;
        }
    }
}
