/*
 * Extends ObservableCollection with bulk operations that can silence collection-change
 * notifications while they work and then raise one Reset. The SuppressEvents flag is the shared
 * state. While it is true, OnCollectionChanged drops events. AddRange, ReplaceWith and
 * ReplaceRange set it, do their edits, then clear it and announce a Reset. SwitchTo instead edits
 * in place with a normal event for each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace FenleFen.Core.Helpers
{
    public class OptimizedObservableCollection<T> : ObservableCollection<T>
    {
        private bool _suppressEvents;
        /// <summary>
        /// Only collection-change events are blocked. Property notifications from the base class
        /// are not routed through OnCollectionChanged, and changing this flag raises its own
        /// PropertyChanged.
        /// </summary>
        public bool SuppressEvents
        {
            get
            {
                return _suppressEvents;
            }
            set
            {
                if (_suppressEvents != value)
                {
                    _suppressEvents = value;
                    OnPropertyChanged(new PropertyChangedEventArgs(nameof(SuppressEvents)));
                }
            }
        }

        public OptimizedObservableCollection()
        {

        }

        public OptimizedObservableCollection(IEnumerable<T> items)
            : base(items)
        {

        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (!SuppressEvents)
            {
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Add items without raising the events until they are all added and 
        /// new events are raised.
        /// </summary>
        public void AddRange(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // The finally block always turns notifications back on and raises Reset, even if
            // enumeration or Add throws partway. Listeners then resync with whatever was added. An
            // empty sequence still raises one Reset.
            try
            {
                SuppressEvents = true;

                foreach (var item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                SuppressEvents = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Replace the entire collection with the given items, raising a single
        /// reset event once they are all added.
        /// </summary>
        public void ReplaceWith(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Suppressing before Clear keeps the clear from raising its own Reset. AddRange then
            // raises the only one.
            SuppressEvents = true;
            Clear();
            AddRange(items);
        }

        /// <summary>
        /// Replace a section of the collection with the given items, raising a
        /// single reset event once the section is replaced.
        /// </summary>
        public void ReplaceRange(IEnumerable<T> items, int firstIndex, int oldSize)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }
            try
            {
                SuppressEvents = true;

                int lastIndex = firstIndex + oldSize - 1;

                // Trims the old section from its end until it is no longer than the new items.
                // Removing from the end keeps earlier indexes valid.
                while (firstIndex + items.Count() <= lastIndex)
                {
                    RemoveAt(lastIndex--);
                }

                foreach (var item in items)
                {
                    // Slots left in the old section are overwritten. Extra items are inserted
                    // after them. For example, replacing [b,c] in [a,b,c,d] with [x,y,z] sets x
                    // and y, then inserts z at index 3.
                    if (firstIndex <= lastIndex)
                    {
                        SetItem(firstIndex++, item);
                    }
                    else
                    {
                        Insert(firstIndex++, item);
                    }
                }
            }
            finally
            {
                SuppressEvents = false;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Makes the list equal to items with the fewest edits, raising a normal event for each
        /// change. For example, [a,b,c] switched to [a,x] leaves a alone, replaces b with x, then
        /// removes c.
        /// </summary>
        public void SwitchTo(IEnumerable<T> items)
        {
            if (items == null)
            {
                throw new ArgumentNullException(nameof(items));
            }

            var num = 0;
            var count = Count;

            foreach (var current in items)
            {
                if (num >= count)
                {
                    Add(current);
                }
                else if (!object.Equals(this[num], current))
                {
                    this[num] = current;
                }

                num++;
            }

            // Removes surplus old items from the end backwards, so each index stays in range.
            while (count > num)
            {
                RemoveAt(--count);
            }
        }
    }
}
