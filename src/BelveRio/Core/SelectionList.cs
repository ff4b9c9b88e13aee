using System.Collections.Generic;

namespace BelveRio.Core
{
    /// <summary>
    /// A list with a current item, starting at the first. Next and Prev stop at the ends unless
    /// AllowRollOver wraps them around.
    /// </summary>
    public class SelectionList<T> : List<T>
    {
        public bool AllowRollOver { get; set; }
        public int CurrentIndex { get; set; }

        /// <summary>
        /// The default of T while CurrentIndex is outside the list.
        /// </summary>
        public T CurrentValue
        {
            get { return CurrentIndex >= 0 && CurrentIndex < Count ? this[CurrentIndex] : default(T); }
        }

        public bool IsNextAvailable()
        {
            return AllowRollOver ? Count > 0 : CurrentIndex < Count - 1;
        }

        public void Next()
        {
            if (CurrentIndex < Count - 1)
            {
                CurrentIndex++;
            }
            else if (AllowRollOver)
            {
                CurrentIndex = 0;
            }
        }

        public void Prev()
        {
            if (CurrentIndex > 0)
            {
                CurrentIndex--;
            }
            else if (AllowRollOver)
            {
                CurrentIndex = Count - 1;
            }
        }
    }
}
