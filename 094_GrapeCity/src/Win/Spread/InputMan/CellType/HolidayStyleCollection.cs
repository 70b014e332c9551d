/*
 * Keeps HolidayStyle objects under string keys and passes on the changes made inside them. Each
 * Add, AddRange and Insert attaches this collection's three handlers to every stored style after
 * the base store succeeds. RemoveAt, Remove, Clear and Dispose detach those handlers, so a style
 * taken out no longer reports into the collection. Each handler re-raises the item's event through
 * an internal event with the collection as sender, and each add or removal that changes the
 * contents also raises CollectionChanged. Save and Load turn the whole collection into XML text
 * and back through HolidayStyleCollectionConverter, using a UTF-16 file.
 */
using System.ComponentModel;
using System.IO;
using System.Text;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    [TypeConverter(typeof(HolidayStyleCollectionConverter))]
    [System.Serializable]
    public class HolidayStyleCollection : BaseKeyCollection
    {
        #region  Field

        /// <summary>
        /// NonSerialized so listeners are not written out with the collection. After
        /// deserialization these are null until something subscribes again, and the On* methods
        /// check for null before raising.
        /// </summary>
        [System.NonSerialized]
        private System.ComponentModel.CollectionChangeEventHandler _collectionChanged;

        [System.NonSerialized]
        private System.ComponentModel.CollectionChangeEventHandler _holidayStyleHolidaysCollectionChanged;

        [System.NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler _holidayStylePropertyChanged;

        [System.NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler _holidayStyleSubStylePropertyChanged;

        #endregion
        #region  Constructor

        public HolidayStyleCollection() : base()
        {
        }

        /// <summary>
        /// Goes through AddRange, so the same checks, the same null replacement and the single Add
        /// event apply.
        /// </summary>
        public HolidayStyleCollection(System.String[] keys, HolidayStyle[] holidayStyles) : base()
        {
            this.AddRange(keys, holidayStyles);
        }

        #endregion
        #region Public methods
        /// <summary>
        /// Unsubscribes from every item before the base cleanup, so items that outlive the
        /// collection no longer call back into it. Removing a freshly made delegate works because
        /// delegates for the same method on the same instance compare equal.
        /// </summary>
        public override void Dispose()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].PropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
                this[i].SubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
                this[i].HolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            }
            base.Dispose();
        }
        public void CopyTo(HolidayStyle[] array)
        {
            this.CopyTo(array, 0);
        }

        public void CopyTo(
            HolidayStyle[] array,
            int arrayIndex
        )
        {
            // Delegates to the base item list and adds no argument checks of its own.
            ItemList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Hides the base indexer with a typed one. The cast relies on every item being a
        /// HolidayStyle, which each add path in this class makes sure of because null styles are
        /// replaced. This indexer has no setter.
        /// </summary>
        public new HolidayStyle this[int index]
        {
            get
            {
                return (HolidayStyle)base[index];
            }
        }
        public new HolidayStyle this[string key]
        {
            get
            {
                return (HolidayStyle)base[key];
            }
        }
        #endregion
        #region Handle Event
        /// <summary>
        /// Raised after each add or removal. Its element is the affected style, or the whole array
        /// for AddRange and Clear.
        /// </summary>
        internal event System.ComponentModel.CollectionChangeEventHandler CollectionChanged
        {
            add { _collectionChanged += value; }
            remove { _collectionChanged -= value; }
        }

        protected virtual void OnCollectionChanged(System.ComponentModel.CollectionChangeEventArgs e)
        {
            if (_collectionChanged != null) _collectionChanged(this, e);
        }

        internal event System.ComponentModel.CollectionChangeEventHandler HolidayStyleHolidaysCollectionChanged
        {
            add { _holidayStyleHolidaysCollectionChanged += value; }
            remove { _holidayStyleHolidaysCollectionChanged -= value; }
        }

        protected virtual void OnHolidayStyleHolidaysCollectionChanged(System.ComponentModel.CollectionChangeEventArgs e)
        {
            if (_holidayStyleHolidaysCollectionChanged != null) _holidayStyleHolidaysCollectionChanged(this, e);
        }

        /// <summary>
        /// Passes on a style's HolidaysCollectionChanged. The sender passed on is this collection
        /// and not the style, so listeners get only the event args to tell what changed.
        /// </summary>
        private void HolidayStyleItemHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            OnHolidayStyleHolidaysCollectionChanged(e);
        }

        internal event System.ComponentModel.PropertyChangedEventHandler HolidayStylePropertyChanged
        {
            add { _holidayStylePropertyChanged += value; }
            remove { _holidayStylePropertyChanged -= value; }
        }

        protected virtual void OnHolidayStylePropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_holidayStylePropertyChanged != null) _holidayStylePropertyChanged(this, e);
        }

        /// <summary>
        /// Passes on a style's PropertyChanged with this collection as the sender.
        /// </summary>
        private void HolidayStyleItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnHolidayStylePropertyChanged(e);
        }

        internal event System.ComponentModel.PropertyChangedEventHandler HolidayStyleSubStylePropertyChanged
        {
            add { _holidayStyleSubStylePropertyChanged += value; }
            remove { _holidayStyleSubStylePropertyChanged -= value; }
        }

        protected virtual void OnHolidayStyleSubStylePropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_holidayStyleSubStylePropertyChanged != null) _holidayStyleSubStylePropertyChanged(this, e);
        }

        /// <summary>
        /// Passes on a style's SubStylePropertyChanged with this collection as the sender.
        /// </summary>
        private void HolidayStyleItemSubStylePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnHolidayStyleSubStylePropertyChanged(e);
        }

        #endregion  

        #region "Methods"

        /// <summary>
        /// A null or an empty key both throw ArgumentNullException. Handlers are attached only
        /// after base.Add returns, so if the base rejects the key, the new style stays unsubscribed
        /// and no event is raised. Returns the index the base reports.
        /// </summary>
        public int Add(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("key");
            }

            HolidayStyle holidayStyle = new HolidayStyle();

            int autoIndex = base.Add(key, holidayStyle);
            holidayStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, holidayStyle));
            return autoIndex;
        }

        public int Add(string key, HolidayStyle holidayStyle)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("key");
            }
            // A null style is replaced by a new default one instead of being stored as null. This
            // keeps every item non-null for the handlers and the typed indexer.
            if (holidayStyle == null)
            {
                holidayStyle = new HolidayStyle();
            }
            int autoIndex;
            autoIndex = base.Add(key, holidayStyle);
            holidayStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, holidayStyle));
            return autoIndex;
        }

        public void AddRange(System.String[] keys, HolidayStyle[] holidayStyles)
        {
            // All checks run before anything is stored: both arrays must be non-null, their
            // lengths must match and every key must be non-empty. Example: keys {"a", ""} throws
            // for keys[1] and nothing is added.
            if (keys == null)
            {
                throw new System.ArgumentNullException("keys");
            }
            if (holidayStyles == null)
            {
                throw new System.ArgumentNullException("holidayStyles");
            }

            if (keys.Length != holidayStyles.Length)
            {
                throw new System.ArgumentException(SR.GetString("HolidayStyleCollection.AddRange"));
            }

            for (int i = 0; i < keys.Length; i++)
            {
                if (string.IsNullOrEmpty(keys[i]))
                {
                    throw new System.ArgumentNullException("keys[" + i.ToString() + "]");
                }
            }

            // Null entries are replaced in the caller's own array, so the caller sees the new
            // styles after the call.
            for (int i = 0; i < holidayStyles.Length; i++)
            {
                if (holidayStyles[i] == null)
                {
                    holidayStyles[i] = new HolidayStyle();
                }
            }

            // One base call stores all the pairs, then handlers are attached, then a single
            // CollectionChanged is raised whose element is the whole array rather than one event
            // per style.
            base.AddRange(keys, holidayStyles);

            for (int i = 0; i < holidayStyles.Length; i++)
            {
                holidayStyles[i].PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
                holidayStyles[i].SubStylePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
                holidayStyles[i].HolidaysCollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            }
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, holidayStyles));
        }

        /// <summary>
        /// Same steps as Add(key), but the style is stored at index. Only base.Insert checks the
        /// index, and if it throws, no handlers are attached.
        /// </summary>
        public void Insert(int index, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("key");
            }
            HolidayStyle holidayStyle = new HolidayStyle();
            base.Insert(index, key, holidayStyle);
            holidayStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, holidayStyle));
        }

        public void Insert(
            int index,
            string key,
            HolidayStyle holidayStyle
        )
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new System.ArgumentNullException("key");
            }
            if (holidayStyle == null)
            {
                holidayStyle = new HolidayStyle();
            }
            base.Insert(index, key, holidayStyle);
            holidayStyle.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged += new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Add, holidayStyle));
        }

        /// <summary>
        /// An empty collection returns at once with no event. Items are copied out first because
        /// base.Clear empties the list, after which they could no longer be reached to detach
        /// handlers or be reported in the single Remove event.
        /// </summary>
        public override void Clear()
        {
            if (Count == 0)
            {
                return;
            }
            HolidayStyle[] removeArray = new HolidayStyle[Count];
            for (int i = 0; i < Count; i++)
            {
                removeArray[i] = this[i];
            }

            for (int i = 0; i < Count; i++)
            {
                removeArray[i].PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
                removeArray[i].SubStylePropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
                removeArray[i].HolidaysCollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            }

            base.Clear();
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, removeArray));
        }

        public override void RemoveAt(int index)
        {
            // An out-of-range index throws before any handler is touched.
            if (index >= Count || index < 0)
            {
                throw new System.ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument",
						"index", index.ToString()));
            }
            HolidayStyle holidayStyle = this[index];
            holidayStyle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            base.RemoveAt(index);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, holidayStyle));
        }

        public override void Remove(string key)
        {
            // Scans Keys with == for the given key. If the scan reaches Count, the key is absent
            // and ArgumentException is thrown before anything is changed, so removing a missing
            // key is never silently ignored.
            int idx = 0;
            for (idx = 0; idx < Count; idx++)
            {
                if (Keys[idx] == key)
                {
                    break;
                }
            }
            if (idx == Count)
            {
                throw new System.ArgumentException(SR.GetString("HolidayStyleCollection.Remove"));
            }

            // Fetched again by key through the typed indexer. Handlers come off before
            // base.Remove, so the removed style stops reporting here.
            HolidayStyle holidayStyle = this[key];
            holidayStyle.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
            holidayStyle.SubStylePropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
            holidayStyle.HolidaysCollectionChanged -= new System.ComponentModel.CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
            base.Remove(key);
            this.OnCollectionChanged(new System.ComponentModel.CollectionChangeEventArgs(System.ComponentModel.CollectionChangeAction.Remove, holidayStyle));
        }

        /// <summary>
        /// FileMode.Create makes a new file or truncates an existing one, and the text is written
        /// as UTF-16 (Encoding.Unicode). Disposing the writer also closes the FileStream it wraps.
        /// fileName is not checked here, so FileStream raises its own exceptions.
        /// </summary>
        public static void Save(HolidayStyleCollection holidayStyles, string fileName)
        {
            if (holidayStyles == null)
            {
                throw new System.ArgumentNullException("holidayStyles");
            }
            using (System.IO.StreamWriter sr = new System.IO.StreamWriter(new System.IO.FileStream(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write), Encoding.Unicode))
            {
                sr.Write(HolidayStyleCollectionConverter.ToXml(holidayStyles));
            }

        }

        /// <summary>
        /// Reads with the same UTF-16 encoding that Save writes. FileMode.Open throws if the file
        /// does not exist. The returned collection is built entirely by
        /// HolidayStyleCollectionConverter.FromXml from the whole file text.
        /// </summary>
        public static HolidayStyleCollection Load(string fileName)
        {
            using (System.IO.StreamReader sr = new System.IO.StreamReader(new System.IO.FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read), Encoding.Unicode))
            {
                string xml = sr.ReadToEnd();

                return HolidayStyleCollectionConverter.FromXml(xml);
            }
        }


        #endregion

        /// <summary>
        /// Returns the first "HolidayStyles" + n name not in use, trying n from 1 to Count + 1
        /// (157's collection holds the same member; iCalendarHelper names imported styles with it).
        /// </summary>
        internal string SafeHolidayStyleName
        {
            // Example: with keys "HolidayStyles1" and "Other", i = 1 is taken and i = 2 is free,
            // so "HolidayStyles2" is returned. If every name from 1 to Count is taken, those Count
            // names are all the keys, so Count + 1 must be free. The loop leaves i at that value.
            // An empty collection returns "HolidayStyles1".
            get
            {
                int i = 0;
                for (i = 1; i <= this.Count; i++)
                {
                    if (!this.ContainsKey("HolidayStyles" + i.ToString()))
                    {
                        return "HolidayStyles" + i.ToString();
                    }
                }
                return "HolidayStyles" + i.ToString();
            }
        }
    }
}
