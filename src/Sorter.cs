/*
 * Orders ListView rows by one column for a sort. Columns 1 and 2 compare as text, column 3 as a
 * whole number read from the subitem text and column 4 as a date, and each result is reversed when
 * Ascending is false. It differs from SearchSorter only in which column gets which rule; the parse
 * helpers work the same way.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace PrinoVex.Product.BKFRepair
{
    /// <summary>
    /// Sorts ListView rows by the column in Column; only columns 1 to 4 have a rule, and any other
    /// column makes Compare return 0 for every pair, so those rows all count as equal.
    /// </summary>
    public class Sorter : IComparer
    {
        #region Sorter Class Fields
        /// <summary>
        /// Read on every Compare call, so it must not change while a sort runs.
        /// </summary>
        public int Column = 0;
        public bool Ascending = true;
        #endregion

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
                case 2:
                    // Descending negates string.Compare instead of swapping the arguments, which
                    // gives the same order because only the sign matters.
                    str1 = itemX.SubItems[Column].ToString();
                    str2 = itemY.SubItems[Column].ToString();
                    if(Ascending == true)
                        return string.Compare(str1,str2);
                    else
                        return -string.Compare(str1,str2);

                case 3:
                    // For a tail such as "7 MB}", five characters minus four leaves "7", so this
                    // row compares as 7.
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
                        // The tests are inverted, so larger values sort first.
                        if(Size1 > Size2)
                            res = -1;
                        else if(Size1 == Size2)
                            res = 0;
                        else res = 1;

                        return res;
                    }
                case 4:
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
            return 0;
        }

        /// <summary>
        /// Walks back from the end until it meets '{', so Size holds the count of characters after
        /// the last brace. Substring starts right after that brace and keeps Size - 4 of them, so
        /// "1024 KB}" yields 1024. If the kept text is not an integer, int.Parse throws out of
        /// Compare.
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
        /// len counts the characters after the last '{', and len - 1 drops only the closing
        /// character before Convert.ToDateTime parses the rest.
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
