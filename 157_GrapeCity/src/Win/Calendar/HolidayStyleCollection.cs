/*
 * A keyed collection of HolidayStyle objects, built on BaseKeyCollection, that re-raises each
 * member's own change events as collection-level events. Every add and insert path first rejects
 * an empty key and replaces a null style with a new HolidayStyle. It then stores the item through
 * the base class, subscribes three item handlers and raises CollectionChanged. Every removal path
 * unsubscribes those same handlers before the base removal, so detached styles stop reporting into
 * this collection. Save and Load move the collection to and from a UTF-16 text file as XML via
 * HolidayStyleCollectionConverter.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace GrapeCity.Win.Calendar
{
	/// <summary>
	/// スタイルのコレクションクラスです
	/// </summary>
	[TypeConverter(typeof(HolidayStyleCollectionConverter))]
	[Serializable]
	public class HolidayStyleCollection : BaseKeyCollection
	{
		#region Events

		/// <summary>
		/// Raised after each add, insert, remove and clear; for AddRange and Clear the event's
		/// element is the whole array of styles rather than a single style.
		/// </summary>
		internal event CollectionChangeEventHandler CollectionChanged = null;
		/// <summary>
		/// Relay of a member style's HolidaysCollectionChanged; the sender becomes this collection,
		/// and the original arguments pass through unchanged.
		/// </summary>
		internal event CollectionChangeEventHandler HolidayStyleHolidaysCollectionChanged = null;
		/// <summary>
		/// Relay of a member style's PropertyChanged, with this collection as sender.
		/// </summary>
		internal event PropertyChangedEventHandler HolidayStylePropertyChanged = null;
		/// <summary>
		/// Relay of a member style's SubStylePropertyChanged, with this collection as sender.
		/// </summary>
		internal event PropertyChangedEventHandler HolidayStyleSubStylePropertyChanged = null;
		#endregion // Events

		#region Constructors

		/// <summary>
		/// スタイルのコレクションのインスタンスを初期化します
		/// </summary>
		public HolidayStyleCollection()
		{
		}

		/// <summary>
		/// スタイルのコレクションのインスタンスを初期化します
		/// </summary>
		public HolidayStyleCollection(string[] keys, HolidayStyle[] holidayStyles)
		{
			// AddRange throws ArgumentException when either array is null or their lengths differ,
			// so this constructor carries the same preconditions.
			this.AddRange(keys, holidayStyles);
		}

		#endregion // Constructors

		#region Dispose

		/// <summary>
		/// スタイルコレクションのリソースを解放します
		/// </summary>
		public override void Dispose()
		{
			// Detaches the three relay handlers from every member before the base cleanup, so
			// styles that outlive the collection no longer hold delegates pointing back to it.
			for (int i = 0; i < this.Count; i++)
			{
				this[i].PropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
				this[i].SubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
				this[i].HolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
			}

			base.Dispose();
		}

		#endregion // Dispose

		#region Methods

		/// <summary>
		/// スタイルのコレクションを配列にコピーします
		/// </summary>
		public void CopyTo(HolidayStyle[] array)
		{
			this.CopyTo(array, 0);
		}

		/// <summary>
		/// スタイルのコレクションを指定の位置から配列にコピーします
		/// </summary>
		public void CopyTo(HolidayStyle[] array, int arrayIndex)
		{
			// Copies in collection order into the given array, which must have room from
			// arrayIndex onward.
			this.ItemList.CopyTo(array, arrayIndex);
		}

		#endregion // Methods

		#region Indexer

		/// <summary>
		/// 指定の位置にあるスタイルを返します
		/// </summary>
		[SRDescription("HolidayStyleCollection.this[int]")]
		public new HolidayStyle this[int index] { get { return (HolidayStyle)base[index]; } }

		/// <summary>
		/// 指定のキーのスタイルを返します
		/// </summary>
		[SRDescription("HolidayStyleCollection.this[string]")]
		public new HolidayStyle this[string key] { get { return (HolidayStyle)base[key]; } }
		#endregion // Indexer

		#region CollectionChanged

		/// <summary>
		/// Protected virtual raisers let a derived class intercept or extend notification; nothing
		/// is raised when no handler is attached.
		/// </summary>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			if (this.CollectionChanged != null)
			{
				this.CollectionChanged(this, e);
			}
		}
		#endregion // CollectionChanged

		#region HolidayStyleHolidaysCollectionChanged

		protected virtual void OnHolidayStyleHolidaysCollectionChanged(CollectionChangeEventArgs e)
		{
			if (this.HolidayStyleHolidaysCollectionChanged != null)
			{
				this.HolidayStyleHolidaysCollectionChanged(this, e);
			}
		}

		/// <summary>
		/// Subscribed in every add and insert path and removed by Remove, RemoveAt, Clear and
		/// Dispose; the originating style is dropped as sender, so listeners see only the event
		/// arguments.
		/// </summary>
		private void HolidayStyleItemHolidaysCollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			this.OnHolidayStyleHolidaysCollectionChanged(e);
		}

		#endregion // HolidayStyleHolidaysCollectionChanged

		#region HolidayStylePropertyChanged

		protected virtual void OnHolidayStylePropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.HolidayStylePropertyChanged != null)
			{
				this.HolidayStylePropertyChanged(this, e);
			}
		}

		private void HolidayStyleItemPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnHolidayStylePropertyChanged(e);
		}
		#endregion // HolidayStylePropertyChanged

		#region HolidayStyleSubStylePropertyChanged

		protected virtual void OnHolidayStyleSubStylePropertyChanged(PropertyChangedEventArgs e)
		{
			if (this.HolidayStyleSubStylePropertyChanged != null)
			{
				this.HolidayStyleSubStylePropertyChanged(this, e);
			}
		}

		private void HolidayStyleItemSubStylePropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			this.OnHolidayStyleSubStylePropertyChanged(e);
		}

		#endregion // HolidayStyleSubStylePropertyChanged

		#region Add

		/// <summary>
		/// スタイルを追加します
		/// </summary>
		public int Add(string key)
		{
			// Only the empty string is rejected here; any other key, including a duplicate, is
			// left for base.Add to judge.
			if (key == "") { throw new ArgumentException(); }

			HolidayStyle item = new HolidayStyle();
            int ret = base.Add(key, item);

			// Handlers are attached only after base.Add returns, so a store that throws leaves the
			// new item unsubscribed and raises no event.
			item.PropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			item.SubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			item.HolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
			return ret;
        }

		/// <summary>
		/// スタイルを追加します
		/// </summary>
		public int Add(string key, HolidayStyle holidayStyle)
		{
			if (key == "") { throw new ArgumentException(); }

			// A null argument is swapped for a default style, and that new instance is what gets
			// stored, subscribed and reported in the event.
			if (holidayStyle == null) holidayStyle = new HolidayStyle();		//	null エントリの作成不能とする
			
			int ret = base.Add(key, holidayStyle);

			holidayStyle.PropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			holidayStyle.SubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			holidayStyle.HolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, holidayStyle));
			return ret;
		}

		/// <summary>
		/// スタイルを追加します
		/// </summary>
		public void AddRange(string[] keys, HolidayStyle[] holidayStyles)
		{
			// Every key and the array lengths are validated before anything is stored, so one bad
			// entry makes the whole range fail with nothing added.
			if (keys == null || holidayStyles == null) throw new ArgumentException();
			if (keys.Length != holidayStyles.Length) throw new ArgumentException();
			for (int i = 0; i < keys.Length; i++)
			{
				if (keys[i] == "") { throw new ArgumentException(); }
			}
			for (int i = 0; i < holidayStyles.Length; i++)
			{
				// Null slots are replaced inside the caller's own array, so that array is changed
				// by this call.
				if (holidayStyles[i] == null) holidayStyles[i] = new HolidayStyle();			//	null エントリの作成不能とする
			}
			base.AddRange(keys, holidayStyles);

			for (int i = 0; i < holidayStyles.Length; i++)
			{
				holidayStyles[i].PropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
				holidayStyles[i].SubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
				holidayStyles[i].HolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
			}

			// A single Add event is raised for the whole range, carrying the array instead of one
			// style.
			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, holidayStyles));
		}

		/// <summary>
		/// スタイルを挿入します
		/// </summary>
		public void Insert(int index, string key)
		{
			if (key == "") { throw new ArgumentException(); }

			HolidayStyle item = new HolidayStyle();
			// Range checks on index are left to base.Insert; handlers are attached only after it
			// succeeds.
			base.Insert(index, key, item);

			item.PropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			item.SubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			item.HolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, item));
		}

		/// <summary>
		/// スタイルを挿入します
		/// </summary>
		public void Insert(int index, string key, HolidayStyle holidayStyle)
		{
			if (key == "") { throw new ArgumentException(); }

			// As in Add, null is replaced by a default style before storing.
			if (holidayStyle == null) holidayStyle = new HolidayStyle();		//	null エントリの作成不能とする
			
			base.Insert(index, key, holidayStyle);


			holidayStyle.PropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			holidayStyle.SubStylePropertyChanged += new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			holidayStyle.HolidaysCollectionChanged += new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, holidayStyle));
		}

		#endregion // Add

		#region Remove

		/// <summary>
		/// すべてのスタイルを削除します
		/// </summary>
		public override void Clear()
		{
			// An empty collection returns at once and raises no Remove event.
			if (this.Count == 0) return;

            // The styles are snapshotted first because after base.Clear the indexer can no longer
            // reach them; the snapshot also becomes the Remove event's element.
            HolidayStyle[] holidayStyleTemp = new HolidayStyle[this.Count];
			for (int i = 0; i < this.Count; i++) holidayStyleTemp[i] = this[i];

			// Count still holds the original size here because base.Clear has not yet run.
			for(int i = 0; i < this.Count; i++)
			{
				holidayStyleTemp[i].PropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
				holidayStyleTemp[i].SubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
				holidayStyleTemp[i].HolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);
			}

			base.Clear();

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, holidayStyleTemp));
		}

		/// <summary>
		/// 指定の位置にあるスタイルを削除します
		/// </summary>
		public override void RemoveAt(int index)
		{
			// Valid indexes are 0 to Count - 1; with three styles, index 3 or -1 throws before any
			// handler is touched.
			if (index >= this.Count || index < 0) throw new ArgumentOutOfRangeException();

            HolidayStyle holidayStyle = this[index];

			holidayStyle.PropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			holidayStyle.SubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			holidayStyle.HolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			base.RemoveAt(index);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, holidayStyle));
		}

		/// <summary>
		/// 指定のキーのスタイルを削除します
		/// </summary>
		public override void Remove(string key)
		{
			// A linear scan of Keys with string equality confirms the key exists; a missing key
			// throws ArgumentException before any unsubscription or removal.
			int i = 0;
			for (; i < this.Count; i++)
			{
				if (this.Keys[i] == key)
				{
					break;
				}
			}
			if (i == this.Count) throw new ArgumentException();

			HolidayStyle holidayStyle = this[key];

			holidayStyle.PropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemPropertyChanged);
			holidayStyle.SubStylePropertyChanged -= new PropertyChangedEventHandler(HolidayStyleItemSubStylePropertyChanged);
			holidayStyle.HolidaysCollectionChanged -= new CollectionChangeEventHandler(HolidayStyleItemHolidaysCollectionChanged);

			base.Remove(key);

			this.OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, holidayStyle));
		}

		#endregion // Remove

		#region Save/Load

		/// <summary>
		/// FileMode.Create overwrites an existing file; the XML text is written as UTF-16, the same
		/// encoding that Load expects.
		/// </summary>
		public static void Save(HolidayStyleCollection holidayStyles, string fileName)
		{
			if (holidayStyles == null)
			{
				throw new ArgumentNullException();
			}
            using (var sw = new StreamWriter(new FileStream(fileName, FileMode.Create, FileAccess.Write), Encoding.Unicode))
            {
                sw.Write(HolidayStyleCollectionConverter.ToXml(holidayStyles));
            }
        }

		/// <summary>
		/// Reads the whole file as UTF-16 text and returns the new collection that the converter
		/// builds from that XML.
		/// </summary>
		public static HolidayStyleCollection Load(string fileName)
		{
            using (var sr = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read), Encoding.Unicode))
            {
                var s = sr.ReadToEnd();
                return HolidayStyleCollectionConverter.FromXml(s);
            }
        }
        #endregion // Save/Load

        #region Internal

		/// <summary>
		/// Tries "HolidayStyles1" through "HolidayStylesN", where N is Count, and returns the first
		/// name not in use. If all N are taken, they account for every key, so the loop ends with i
		/// = N + 1 and that name must be free. For example, keys "HolidayStyles1" and
		/// "HolidayStyles2" give "HolidayStyles3", while keys "A" and "HolidayStyles2" give
		/// "HolidayStyles1".
		/// </summary>
		internal string SafeHolidayStyleName
		{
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
        #endregion // Internal

        #region internal

        /// <summary>
        /// Thin wrappers over the converter, producing and reading the same XML text that Save and
        /// Load put in files.
        /// </summary>
        internal static string MultiRowToXml(HolidayStyleCollection value)
		{
            return GrapeCity.Win.Calendar.HolidayStyleCollectionConverter.ToXml(value);
		}

        internal static HolidayStyleCollection MultiRowFromXml(string value)
		{
            return GrapeCity.Win.Calendar.HolidayStyleCollectionConverter.FromXml(value);
		}

        #endregion internal
    }
}
