/*
 * Keeps a list of custom placeholder definitions, each identified by its placeholder character. It
 * rejects items that are empty, reserved, already present or missing lookup characters. Single
 * adds through InsertItem and batches through AddRange both call CheckItemBeforeAdding before
 * changing the list. Lookups search the list in order and act on the first matching character.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace C1.Win.Input.Validation
{
    [Editor("C1.Win.Input.Design.GenericCollectionEditor", typeof(System.Drawing.Design.UITypeEditor))]
    [ListBindable(false)]
    internal class PlaceholderCollection : ObservableCollection<CustomPlaceholder>
    {
        /// <summary>
        /// Characters that may not be used as placeholders; any placeholder found in this string is
        /// rejected.
        /// </summary>
        private readonly string _reservedChars;

        public PlaceholderCollection(string reservedChars) : base()
        {
            _reservedChars = reservedChars;
        } // PlaceholderCollection


        public void AddRange(CustomPlaceholder[] c)
        {
            if (c is null || c.Length == 0)
                return;
            // Every item is checked before any is stored, so one bad item throws and leaves the
            // collection unchanged.
            c.ToList().ForEach(x => { CheckItemBeforeAdding(x); });
            // Writing to Items directly skips InsertItem, so items are not checked twice and no
            // per-item notification is raised.
            c.ToList().ForEach(x => { this.Items.Add(x); });
            // One Add notification carries the whole array.
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Add, c));
        }


        /// <summary>
        /// The checks run in order: '\0' (empty), then reserved, then already present, then no
        /// lookup characters. The first failure throws: ArgumentException for empty or reserved,
        /// Exception otherwise.
        /// </summary>
        public void CheckItemBeforeAdding(CustomPlaceholder placeHolder)
        {
            if (placeHolder.Placeholder != '\0')
            {
                if (_reservedChars.IndexOf(placeHolder.Placeholder) != -1)
                    throw new ArgumentException(string.Format(System.Globalization.CultureInfo.CurrentCulture, C1.Win.Input.Localization.Strings.ExceptionMessages.ReservedPlaceholder, placeHolder.Placeholder));
                else if (Contains(placeHolder.Placeholder))
                    throw new Exception(C1.Win.Input.Localization.Strings.ExceptionMessages.DuplicatePlaceholder);
                else if (string.IsNullOrEmpty(placeHolder.LookupChars))
                    throw new Exception(C1.Win.Input.Localization.Strings.ExceptionMessages.LookupCharsWanted);
            }
            else
                throw new ArgumentException(C1.Win.Input.Localization.Strings.ExceptionMessages.EmptyPlaceholder);
        }


        public bool Contains(char placeholder)
        {
            foreach (CustomPlaceholder lp in this.Items)
            {
                if (lp.Placeholder == placeholder)
                    return true;
            }
            return false;
        } // Contains

        /// <summary>
        /// Returns -1 when no item uses the character.
        /// </summary>
        public int IndexOf(char placeholder)
        {
            for (int i = 0; i < this.Items.Count; i++) {
                if (this.Items[i].Placeholder == placeholder) return i; 
            }
            return -1;
        }

        /// <summary>
        /// Only the first match is removed, through RemoveAt so the change is notified; no match
        /// does nothing.
        /// </summary>
        public void Remove(char placeholder)
        {
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i].Placeholder == placeholder)
                {
                    this.RemoveAt(i);
                    return;
                }
            }
        } // Remove


        /// <summary>
        /// Returns null when no item matches.
        /// </summary>
        public CustomPlaceholder GetItem(char placeholder)
        {
            foreach (CustomPlaceholder lp in this.Items)
            {
                if (lp.Placeholder == placeholder)
                    return lp;
            }
            return null;
        } // GetItem

        protected override void InsertItem(int index, CustomPlaceholder item)
        {
            // Checking first means a rejected item never reaches the list or raises a
            // notification.
            CheckItemBeforeAdding(item);
            base.InsertItem(index, item);
        }

    } // PlaceholderCollection
} // C1.Win.Input.Validation
