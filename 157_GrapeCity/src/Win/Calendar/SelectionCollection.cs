/*
 * Holds a calendar's selected dates, a map of shortcut keys to calendar actions, and a design-time
 * converter for that map. SelectionCollection wraps each date in a DateTimeCache inside the base
 * container. Its single-date add and insert paths first reject a full collection or a date already
 * present for that day. They then raise SelectionAdding, so a listener can veto by leaving the
 * args' Dates empty, and only after that store the date and raise CollectionChanged.
 * ShortcutCollection stores each action under the integer value of its Keys rendered as a decimal
 * string. ShortcutCollectionConverter describes a ShortcutCollection as a constructor call for
 * designer serialization.
 */
namespace GrapeCity.Win.Calendar
{

	using GrapeCity.Win.Calendar.Win;
	using BaseCollection = GrapeCity.Win.Calendar.Win.BaseCollection;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;



	[Serializable]
public class SelectionCollection
	: BaseCollection
	{
		/// <summary>
		/// Position of the last match found by IsExistSameMonth. The next search starts there and
		/// spreads outward, so repeated lookups for nearby months finish early. It is clamped into
		/// range before use because removals can leave it past the end.
		/// </summary>
		private int _index = 0; //为了加快ismonth、isdate的查找速度。。。。。若开始日期与当前相近，就能加快速度！！！


		/// <summary>
		/// -1 means no limit; otherwise the add paths stop accepting dates once Count reaches it,
		/// and setting a smaller value trims the tail.
		/// </summary>
		private Int32 _maxCount = -1;
		
		
		//通知CalendarControl
		
		internal CollectionChangeEventHandler CollectionChanged = null;
		
		//通知CalendarControl是否选择这个日期
		
		internal SelectionAddingEventHandler SelectionAdding = null;
		
		public SelectionCollection()
		{
		}
		/// <summary>
		/// Goes through AddRange, so the initial dates get the same duplicate and limit checks; no
		/// SelectionAdding handler is attached yet, so none can be vetoed.
		/// </summary>
		public SelectionCollection(DateTime[] dates)
		{
			AddRange(dates);
		}

		/// <summary>
		/// True for 0 through Count - 1; an empty collection has no valid index.
		/// </summary>
		private bool IsValidIndex(int a)
		{
			return (a >= 0 && a <= Count - 1);
		}

		//true: 为了加快速度，避免装箱和拆箱操作
		internal bool IsExistSameDate(int year, int month, int day)
		{
			// Compares the cached year, month and day parts, so two entries on the same day with
			// different times of day count as the same date.
			DateTimeCache dt;
			for (int i = 0; i < Count; i++)
			{
				dt = (DateTimeCache)Container[i];
				if (year == dt.Year && month == dt.Month && day == dt.Day)
					return true;
			}
			return false;
						
		}

		//true: 为了加快速度，避免装箱和拆箱操作
		internal bool IsExistSameMonth(int year, int month)
		{
			int count = Count;
			if (count == 0)
			{
				return false;
			}

			if (_index < 0)
				_index = 0;
			if (_index >= count)
				_index = count - 1;

			// The paired walk covers the nearer distance to either end, then the longer side is
			// scanned alone. Example: Count 10, _index 3 gives length 3; the walk checks 3,4,5 and
			// 3,2,1, then indexes 6 to 9, then index 0.
			int length = count - _index < _index ? count - _index : _index;

			for (int i = 0; i < length; i++)
			{
				if (year == ((DateTimeCache)Container[_index + i]).Year &&
					month == ((DateTimeCache)Container[_index + i]).Month)
				{
					// On a hit _index moves to the match so the next lookup starts there.
					_index += i;
					return true;
				}
				else if (year == ((DateTimeCache)Container[_index - i]).Year &&
					month == ((DateTimeCache)Container[_index - i]).Month)
				{
					_index -= i;
					return true;
				}
			}

			DateTimeCache dt;
			for (int i = _index + length; i < count; i++)
			{
				dt = (DateTimeCache)Container[i];
				if (year == dt.Year && month == dt.Month)
				{
					_index = i;
					return true;
				}
			}
			for (int i = _index - length; i >= 0; i--)
			{
				dt = (DateTimeCache)Container[i];
				if (year == dt.Year && month == dt.Month)
				{
					_index = i;
					return true;
				}
			}

			return false;
		}
		//-1:不存在
		internal int FindSameDate(int year, int month, int day)
		{
			// Linear scan returning the first index whose year, month and day match, or -1; time
			// of day is ignored.
			DateTimeCache dt;
			for (int i = 0; i < Count; i++)
			{
				dt = (DateTimeCache)Container[i];
				if (year == dt.Year && month == dt.Month && day == dt.Day)
					return i;
			}
			return -1;
		}



		[SRDescription("SelectionCollection.this[int]")]
		public DateTime this[int index]
		{
			get
			{
				// Entries are stored as DateTimeCache; the explicit conversion returns the full
				// DateTime it holds.
				return (DateTime)((DateTimeCache)base[index]);
			}
			
		}

		/// <summary>
		/// <b>重载</b>：向 SelectionCollection 集合添加日期。
		/// </summary>
		/// <param name="obj">
		/// 将添加的日期。
		/// </param>
		/// <returns>
		/// <b>Int32</b>：这个日期在集合中的位置。
		/// </returns>
		public override int Add(System.Object obj)
		{
			// Null returns -1 while a non-DateTime throws. -1 also signals a full collection, a
			// date already present for that day, or a veto from SelectionAdding.
			if (obj == null)
				return -1;

			if (!(obj is DateTime))
				throw new System.ArgumentException();

			// Count is never negative, so an unlimited MaxCount of -1 never blocks here.
			if (Count == MaxCount)
				return -1;

			DateTime[] dates;
			SelectionAddingEventArgs e;
			if (IsExistSameDate(((DateTime)obj).Year, ((DateTime)obj).Month, ((DateTime)obj).Day))
				return -1;

			dates = new DateTime[] { (DateTime)obj };
			e = new SelectionAddingEventArgs(dates);

			// Listeners receive a one-element array; the date is rejected when Dates comes back
			// empty.
			OnSelectionAdding(e);

			if (e.Dates.Length == 0 || e.Dates == null)
				return -1;

			int n = base.Add((DateTimeCache)((DateTime)obj));

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, obj));
			return n;
		}


		/// <summary>
		/// <b>重载</b>：在集合的末尾添加日期。
		/// </summary>
		/// <param name="date">
		/// 将添加的日期。
		/// </param>
		/// <returns>
		/// <b>Int32</b>：这个日期在集合中的位置。
		/// </returns>
		public int Add(DateTime date)
		{
			// Same checks as the object overload, minus the null and type tests.
			if (Count == MaxCount)
				return -1;
			else if (IsExistSameDate(date.Year, date.Month, date.Day))
				return -1;

			DateTime[] dates;
			SelectionAddingEventArgs e;

			dates = new DateTime[] { date };
			e = new SelectionAddingEventArgs(dates);

			OnSelectionAdding(e);

			if (e.Dates.Length == 0 || e.Dates == null)
				return -1;
			int n = base.Add((DateTimeCache)date);

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, date));
			return n;
		}


		/// <summary>
		/// 向 SelectionCollection 集合添加日期。
		/// </summary>
		/// <param name="dates">
		/// 将添加的日期。
		/// </param>
		/// <returns>
		/// 无返回值
		/// </returns>
		public void AddRange(DateTime[] dates)
		{
			if (dates == null || dates.Length == 0)
				return;

			if (Count == MaxCount)
				return;
			// Sorts a snapshot of the current entries so each input can be tested by binary
			// search. That search compares full DateTime values, so a same-day entry with a
			// different time passes here and is caught by IsExistSameDate in the second loop.
			DateTimeCache[] t = new DateTimeCache[Count];
			this.Container.CopyTo(t);
			Array.Sort(t);

			//保存临时数据,当可以添加的日期满时停止循环
			List<DateTimeCache> newDates = new List<DateTimeCache>();
			

			DateTimeCache tt;

			//从输入的日期集合中检测至多还可以添加几个新日期
			int pos;				
			for (int i = 0; i < dates.Length; i++)
			{
				tt = (DateTimeCache)dates[i];
				// Skips repeats within the input; Contains uses DateTimeCache.Equals, which
				// compares full DateTime values.
				if (newDates.Contains(tt))
					continue;
				pos = Array.BinarySearch(t, tt);
				if (pos < 0)
				{
					SelectionAddingEventArgs e = new SelectionAddingEventArgs(new DateTime[] { dates[i] });

					OnSelectionAdding(e);

					if (e.Dates.Length == 0 || e.Dates == null)
						continue;
					newDates.Add(tt);
					// Stops collecting once current plus accepted dates reach MaxCount. With
					// MaxCount 5 and Count 3, the loop ends after two accepted dates.
					if (Count + newDates.Count >= MaxCount && MaxCount != -1)
					{

						break;
					}
				}
			}
			

			// Dates are stored only after every veto has run, and a single CollectionChanged event
			// carries all added dates as an array.
			List<DateTime> success = new List<DateTime>();
			for (int i = 0; i < newDates.Count; i++)
			{
				DateTimeCache dt = newDates[i];
				if (!IsExistSameDate(dt.Year,dt.Month,dt.Day))
				{
					base.Add(newDates[i]);
					success.Add(dt.DateTime);
				}
			}
			if (success.Count != 0)
			{
				OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, success.ToArray()));
			}
		}


		/// <summary>
		/// <b>重载</b>：删除集合中的所有日期。
		/// </summary>
		public override void Clear()
		{
			// An empty collection raises no event.
			if (Count == 0)
				return;

			// Copies the dates out before clearing so the single Remove event can report every
			// removed date.
			DateTime[] dates = new DateTime[Count];

			for (int i = 0; i < Count; i++)
				dates[i] = ((DateTimeCache)this.Container[i]).DateTime;

			base.Clear();

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, dates));
		}
		/// <summary>
		/// <b>重载</b>：将指定的日期插入指定索引位置。
		/// </summary>
		/// <param name="index">
		/// 位置索引。
		/// </param>
		/// <param name="obj">
		/// 要插入的日期。
		/// </param>
		public override void Insert(int index, System.Object obj)
		{
			// An out-of-range index returns silently; index may equal Count.
			if (index < 0 || index > base.Count)
				return;

			if (obj == null)
				return;

			// A non-DateTime throws, while null and every other rejection return without an event.
			if (!(obj is DateTime))
				throw new System.ArgumentException();

			if (Count == MaxCount)
				return;

			if (IsExistSameDate(((DateTime)obj).Year, ((DateTime)obj).Month, ((DateTime)obj).Day))
				return;

			DateTime[] dates;
			SelectionAddingEventArgs e;

			dates = new DateTime[] { (DateTime)obj };
			e = new SelectionAddingEventArgs(dates);

			OnSelectionAdding(e);

			if (e.Dates.Length == 0 || e.Dates == null)
				return;
			base.Insert(index, (DateTimeCache)((DateTime)obj));

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, obj));
		}

		/// <summary>
		/// <b>重载</b>：将指定的日期插入指定索引位置。
		/// </summary>
		/// <param name="index">
		/// 位置索引。
		/// </param>
		/// <param name="date">
		/// 要插入的日期。
		/// </param>
		public void Insert(int index, DateTime date)
		{
			// Same rules as the object overload, without the null and type tests.
			if (index < 0 || index > base.Count)
				return;

			if (Count == MaxCount)
				return;
			if (IsExistSameDate(date.Year, date.Month, date.Day))
				return;

			DateTime[] dates;
			SelectionAddingEventArgs e;

			dates = new DateTime[] { date };
			e = new SelectionAddingEventArgs(dates);

			OnSelectionAdding(e);

			if (e.Dates.Length == 0 || e.Dates == null)
				return;

			base.Insert(index, (DateTimeCache)date);

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, date));
		}
		/// <summary>
		/// <b>重载</b>：移除指定索引处的日期。
		/// </summary>
		/// <param name="index">
		/// 要移除日期的从零开始的索引。
		/// </param>
		public override void RemoveAt(int index)
		{
			if (!IsValidIndex(index))
				return;

			// The date is read before removal so the Remove event can report it; invalid indexes
			// are ignored.
			DateTime date = this[index];
			base.RemoveAt(index);

			// a CollectionChanged event is fired; 

			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, date));
		}


		/// <summary>
		/// <b>重载</b>：从 SelectionCollection 中移除指定的日期。
		/// </summary>
		/// <param name="obj">
		/// 要从 SelectionCollection 中移除的日期。
		/// </param>
		public override void Remove(System.Object obj)
		{
			if (obj == null)
				return;

			if (!(obj is DateTime))
				return;

			// Matches by full DateTime equality, including time of day, whereas Remove(DateTime)
			// matches only year, month and day.
			int k = 0;
			for (; k < base.Count; k++)
			{
				if ((DateTime)obj == this[k])
				{
					break;
				}
			}
			// k reaching Count means no entry matched.
			if (k == Count)
				return;
			if (k < base.Count)
			{
				base.RemoveAt(k);

				// a CollectionChanged event is fired; 

				OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, obj));

			}
		}

		/// <summary>
		/// 从 SelectionCollection 中移除指定的日期。
		/// </summary>
		/// <param name="a"></param>
		internal void RemoveRange(DateTime[] a)
		{
			if (a == null || a.Length == 0)
				return;

			// Copies the input so duplicate dates can be dropped before searching.
			ArrayList t = new ArrayList(a);
			for (int i = 0; i < t.Count; i++ )
			{
				DateTime dt = (DateTime)t[i];
				for (int j = i + 1; j < t.Count; j++)
				{
					if (dt == (DateTime)t[j])
						t.RemoveAt(j);
				}				
			}

			ArrayList success = new ArrayList();
			for (int i = 0; i < t.Count;i++)
			{
				// Each date removes the first stored entry on the same day. The event reports the
				// stored value, with its own time of day, not the argument.
				int pos = FindSameDate(((DateTime)t[i]).Year,
					((DateTime)t[i]).Month, ((DateTime)t[i]).Day);
				if (pos != -1)
				{
					success.Add(this[pos]);
					base.RemoveAt(pos);
				}
			}

			// No matching dates means no event.
			if (success.Count == 0)
				return;

			DateTime[] dates = new DateTime[success.Count];
			for (int i = 0; i < dates.Length; i++)
				dates[i] = (DateTime)success[i];

			// a CollectionChanged event is fired; 
			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, dates));

		}

		public void Remove(DateTime date)
		{
			// Matches by day only through FindSameDate, so a stored date with a different time is
			// still removed. The event reports the argument, not the stored value.
			int pos = FindSameDate(date.Year, date.Month, date.Day);
			if (pos == -1)
				return;
			if (pos < base.Count)
			{
				base.RemoveAt(pos);

				// a CollectionChanged event is fired; 

				OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, date));

			}
		}

		/// <summary>
		/// 使用新的集合 dates 刷新当前集合。根据 dates 重排当前集合，移除、增加当前集合中的日期或这个集合中其他所有不正确的日期。
		/// </summary>
		/// <param name="dates">新集合</param>
		public void RefreshCollection(DateTime[] dates)
		{
			// Null or empty input clears the collection, which raises the Remove event if it had
			// entries.
			if (dates == null || dates.Length == 0)
			{
				Clear();
				return;
			}
			// A sorted snapshot of the old entries, kept to find which dates the refresh drops.
			DateTimeCache[] t = new DateTimeCache[Count];
			this.Container.CopyTo(t);
			Array.Sort(t);

			//保存临时数据,当可以添加的日期满时停止循环
			ArrayList newDates = new ArrayList();

			DateTimeCache tt;

			//从输入的日期集合中检测最多可以添加几个新日期
			int pos;
			// Every new date goes through SelectionAdding even if already stored, and only
			// MaxCount caps the list, because the collection is rebuilt from the accepted list
			// alone.
			for (int i = 0; i < dates.Length; i++)
			{
				tt = (DateTimeCache)dates[i];
				if (newDates.Contains(tt))
					continue;

				SelectionAddingEventArgs e = new SelectionAddingEventArgs(new DateTime[] { dates[i] });

				OnSelectionAdding(e);

				if (e.Dates.Length == 0 || e.Dates == null)
					continue;

				newDates.Add(tt);
				if (newDates.Count >= MaxCount && MaxCount != -1)
					break;
			}

			// From here the collection holds exactly the accepted dates, in input order.
			base.Clear();
			//从新的应该添加的数组里添加
			for (int i = 0; i < newDates.Count; i++)
			{
				base.Add(newDates[i]);
			}

			// noAdd stays true only when every old entry is among the accepted dates. The accepted
			// list is sorted first so each old entry can be found by binary search.
			bool noAdd = true;

            //排序新数组
			newDates.Sort();

            
			//将原集合中不包含在新集合中的
			//日期追加到应该添加的日期集合中
			for (int i = 0; i < t.Length; i++)
			{
				// Old entries missing from the new set are appended to the payload, so the Refresh
				// event lists the new dates followed by the dropped ones.
				if (newDates.BinarySearch(t[i]) < 0)
				{
					newDates.Add(t[i]);
					noAdd = false;
				}
			}

			// The event fires when an old date was dropped or the count changed. Example: old
			// {1,2} and new {2,3} keep the count at 2, but 1 is dropped, so the payload is
			// {2,3,1}. The same dates in a new order raise no event.
			DateTime[] a = new DateTime[newDates.Count];
			for (int i = 0; i < a.Length; i++)
			{
				a[i] = ((DateTimeCache)newDates[i]).DateTime;
			}


			//判断这个集合在这次刷新中是否发生了变化
			if (!noAdd ||
				Count != t.Length)
			OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, a));
		}


		/// <summary>
		/// 当 SelectionCollection 集合已经更改时，通知 CalendarControl
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnCollectionChanged(CollectionChangeEventArgs e)
		{
			// Invokes the handler with this collection as sender; with no handler attached nothing
			// is notified.
			if (null != CollectionChanged)
				CollectionChanged(this, e);
		}

		internal void OnSelectionAdding(SelectionAddingEventArgs e)
		{

			// Runs synchronously, so a handler's changes to the args are visible to the caller as
			// soon as this returns.
			if (null != SelectionAdding)
				SelectionAdding(this, e);
		}

		internal int MaxCount
		{
			get { return _maxCount; }
			set
			{
				// -1 removes the limit; smaller negatives throw.
				if (value < -1)
					throw new ArgumentException();
				if (_maxCount == value)
					return;
				_maxCount = value;
				if (value != -1 && Count > value)
				{
					// Trims from the end through RemoveAt, so each dropped date raises its own
					// Remove event. Example: setting 3 on Count 5 removes index 4, then index 3.
					for (int i = Count; i > value; i--)
					{
						RemoveAt(i - 1);
					}
				}
			}
		}

		public override bool Contains(object item)
		{
			if (!(item is DateTime))
			{
				return false;
			}

            // Wraps the argument so the container compares with DateTimeCache.Equals, a full
            // DateTime match including time of day.
            return (Container.Contains((DateTimeCache)((DateTime)item)));
		}

		public override int IndexOf(object  value)
		{
			if (!(value is DateTime))
			{
				return -1;
			}
            // Uses the same full DateTime match as Contains; a non-DateTime gives -1.
            return (Container.IndexOf((DateTimeCache)((DateTime)value)));
		}
		/// <summary>
		/// <b>重载</b>:复制当前集合到一维Array。
		/// </summary>
		/// <param name="array">
		/// Array类，一维Array类型，用于复制当前集合。
		/// </param>
		public override void CopyTo(Array array)
        {
            CopyTo(array,0);
		}


        /// <summary>
        /// <b>重载</b>:复制当前集合到一维Array,并从指定位置开始。
        /// </summary>
        /// <param name="array">
        /// Array类，一维Array类型，用于复制当前集合。
        /// </param>
        /// <param name="arrayIndex">
        /// 指定从arrayIndex开始复制当前集合。
        /// </param>
        public override void CopyTo(Array array, int arrayIndex)
        {
			// Elements are written as DateTime, not as the stored cache objects.
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			for (int i = 0; i < Container.Count; i++)
			{
				array.SetValue((DateTime)(DateTimeCache)Container[i], arrayIndex + i);
			}
		}

		/// <summary>
		/// <b>重载</b>：从目标数组的指定位置开始，将此 SelectionCollection 集合中的指定的元素复制到另一个 Array 中。
		/// </summary>
		/// <param name="index">
		/// 伊当前集合开始的索引位置。
		/// </param>
		/// <param name="array">
		/// 集合内容复制的目标，一维Array类型。
		/// </param>
		/// <param name="arrayIndex">
		/// 在array开始复制内容的索引位置。
		/// </param>
		/// <param name="count">
		/// 要复制的元素数。
		/// </param>
		public override void CopyTo(int index, Array array, int arrayIndex, int count)
		{
			// Throws when fewer than count elements remain after index.
			if (Container.Count - index < count)
			{
				throw new ArgumentException();
			}
			if (array != null && array.Rank != 1)
			{
				throw new ArgumentException();
			}
			for (int i = 0; i < count; i++)
			{
                array.SetValue((DateTime)(DateTimeCache)Container[index + i], arrayIndex + i);
			}
		}
		
		/// <summary>
		/// <b>重载</b>：返回 SelectionCollection 正向循环访问的枚举数。
		/// </summary>
        public override IEnumerator GetEnumerator()
		{
			// The enumerator holds the ArrayList that Container returns and yields DateTime values
			// from it.
			return new SelectionCollectionEnumerator(Container);
		}

		//保存cache日期，拆装箱较为耗时，且如今的选择内容较多，有点紧凑
		internal class DateTimeCache : IComparable
		{
			/// <summary>
			/// Int32.MinValue marks a part not yet read; the first Year, Month or Day access copies
			/// that part from _dateTime and keeps it.
			/// </summary>
			private int _year;
			private int _month;
			private int _day;
			private DateTime _dateTime;
			private bool _dateTimeHasValue;
			public DateTimeCache(DateTime a)
			{
				_dateTime = a;
				_year = Int32.MinValue;
				_month = Int32.MinValue;
				_day = Int32.MinValue;
				_dateTimeHasValue = true;
			}

			/// <summary>
			/// When built from parts, _dateTimeHasValue stays false, so the DateTime is rebuilt on
			/// every access and an invalid combination of parts throws there.
			/// </summary>
			public DateTimeCache(int a, int b, int c)
			{
				_year = a;
				_month = b;
				_day = c;
				_dateTimeHasValue = false;
			}
			public int Year
			{
				get
				{
					if (_year == Int32.MinValue)
					{
						_year = _dateTime.Year;						
					}
					return _year ;
				}
			}
			public int Month
			{
				get
				{
					if (_month == Int32.MinValue)
					{
						_month = _dateTime.Month;
					}
					return _month;
				}
			}
			public int Day
			{
				get
				{
					if (_day == Int32.MinValue)
					{
						_day = _dateTime.Day;
					}
					return _day;
				}
			}

			public DateTime DateTime
			{
				get
				{
					if (!_dateTimeHasValue)
					{
						_dateTime = new DateTime(_year, _month, _day);
					}
					return _dateTime;
				}
			}
			public static explicit operator DateTimeCache(DateTime value)
			{
				return new DateTimeCache(value);
			}
			public static explicit operator DateTime(DateTimeCache value)
			{
				return value.DateTime;
			}

			/// <summary>
			/// Ordering is by full DateTime, including time of day; Array.Sort, BinarySearch and
			/// ArrayList.Sort in this file rely on it.
			/// </summary>
			int IComparable.CompareTo(object a)
			{

				if (a is DateTimeCache)
				{
					return this.DateTime.CompareTo(((DateTimeCache)a).DateTime);
				}
				else
				{
					// Any other argument goes to DateTime.CompareTo, which throws for a
					// non-DateTime.
					return this.DateTime.CompareTo(a);
				}
			}
			public override bool Equals(object a)
			{
				// Only another DateTimeCache can be equal, and GetHashCode hashes the same
				// DateTime, so hashing agrees with equality.
				if (a == null || this.GetType() != a.GetType()) { return false; }
				return (((IComparable)this).CompareTo(a) == 0);
			}
			public override int GetHashCode()
			{
				return DateTime.GetHashCode();
			}

		}

		#region SelectionCollectionEumerator
		private sealed class SelectionCollectionEnumerator : IEnumerator, ICloneable
		{


			private ArrayList _list;
			int _index = -1;
			public SelectionCollectionEnumerator(ArrayList a)
			{
				_list = a;
			}
			public object Clone()
			{
				// The copy keeps the current position and shares the list.
				return MemberwiseClone();
			}
                
			public object Current
			{
				get
				{
					if (_index < 0 || _index >= _list.Count)
					{
						throw new InvalidOperationException();
					}
					return ((DateTimeCache)_list[_index]).DateTime;
				}
			}

			public bool MoveNext()
			{

				// Advances while _index is below Count. With two items the calls go -1→0 true, 0→1
				// true, 1→2 false, and later calls return false without moving.
				return (_index < _list.Count ? ++_index != _list.Count : false);
			}
			public void Reset()
			{
				_index = -1;
			}
		}

		#endregion
	}
	[Serializable]
	[TypeConverter(typeof(ShortcutCollectionConverter))]
public class ShortcutCollection 
	: BaseKeyCollection,ICloneable
	{

		/// <summary>
		/// Cached enum type used by IsValidAction.
		/// </summary>
		private static Type keyactionType = typeof(KeyActions);

		public ShortcutCollection()
		{

		}

		public ShortcutCollection(Keys[] keys, KeyActions[] actions)
		{
			AddRange(keys, actions);
		}

		public ShortcutCollection(string[] keys, KeyActions[] actions)
		{

			// A null keys array throws here. Each key text is parsed with KeysConverter, and any
			// parse failure becomes an ArgumentException.
			int len = keys.Length;
			Keys[] ks = new Keys[len];
			KeysConverter kc = new KeysConverter();
			try
			{
				for (int i = 0; i < len; i++)
					ks[i] = (Keys)kc.ConvertFrom(keys[i]);
			}
			catch
			{
				throw new ArgumentException();
			}
			AddRange(ks, actions);
		}


		[SRDescription("ShortcutCollection.this[System.Windows.Forms.Keys]")]
		public new KeyActions this[Keys key]
		{
			// Keys are stored under their numeric value as a decimal string; a value of 65 is
			// stored as "65".
			get { return (KeyActions)base[((int)key).ToString()]; }
			set
			{
				// The setter rejects values outside the KeyActions enum.
				if (!Enum.IsDefined(typeof(KeyActions), value))
					throw new ArgumentException();
				base[((int)key).ToString()] = value;
			}
		}

		[SRDescription("ShortcutCollection.this[int]")]
		public new KeyActions this[int index]
		{
			get { return (KeyActions)base[index]; }
			// No enum check is made on this setter.
			set { base[index] = value; }
		}



		[SRDescription("ShortcutCollection.Keys")]
		public new Keys[] Keys
		{
			get
			{
				// Converts the stored strings back with int.Parse, reversing the encoding used by
				// Add.
				string[] keys = base.Keys;
				Keys[] ks = new Keys[keys.Length];
				for (int i = 0; i < keys.Length; i++)
				{
					ks[i] = (Keys)int.Parse(keys[i]);
				}
				return ks;
			}
		}
		public object Clone()
		{
			
			// Rebuilds the copy by re-adding each key and action in order through Add.
			ShortcutCollection a = new ShortcutCollection();
			for (int i = 0; i < Count; i++)
			{
				a.Add(Keys[i], this[i]);
			}
			return a;
		}

		public int Add(Keys key, KeyActions action)
		{
			// An undefined action throws before anything is stored.
			if (!IsValidAction(action))
				throw new ArgumentException();
			return base.Add(((int)key).ToString(),action);
		}


		public void CopyTo(KeyActions[] array)
		{
			CopyTo(array, 0);
		}
		public void CopyTo(KeyActions[] array, int arrayIndex)
		{
            ItemList.CopyTo(array, arrayIndex);
		}
		public bool ContainsKey(Keys key)
		{
			return base.ContainsKey(((int)key).ToString());
		}


		private bool IsValidAction(KeyActions a)
		{
			if (Enum.IsDefined(keyactionType, a))
				return true;
			return false;
		}






		public void Insert(int index, Keys key, KeyActions action)
		{
			if (!IsValidAction(action))
				throw new ArgumentException();
			base.Insert(index, ((int)key).ToString(), action);
		}

		public void Remove(Keys key)
		{
			base.Remove(((int)key).ToString());
		}
		/// <summary>
		/// 添加新的快捷键及其对应的操作方式。
		/// </summary>
		/// <param name="keys">所有新的快捷键。</param>
		/// <param name="actions">快捷键对应的操作方式。</param>
		public void AddRange(Keys[] keys, KeyActions[] actions)
		{
			if (keys == null || actions == null)
				throw new ArgumentException();
			if (keys.Length != actions.Length)
				throw new ArgumentException();
			for (int i = 0; i < keys.Length; i++)
			{
				// Each key needs a nonzero low 16 bits, the key-code part of Keys, so a modifier
				// flag on its own is rejected.
				if (((int)keys[i] & 0xffff) == 0)
					throw new ArgumentException();
			}

			for (int i = 0; i < actions.Length; i++)
			{
				if (!IsValidAction(actions[i]))
					throw new ArgumentException();
			}
			// An invalid key or action throws before the first Add runs.
			for (int i = 0; i < keys.Length; i++)
				Add(keys[i], actions[i]);
		}

		public int IndexOf(Keys key)
		{
			return IndexOf(((int)key).ToString());
		}
		public Keys GetKey(int index)
		{
			// Rebuilds the whole key array to read one element.
			return this.Keys[index];
		}
	}
	internal class ShortcutCollectionConverter : TypeConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Declaring InstanceDescriptor support lets a designer serialize the collection as a
			// constructor call.
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
				throw new ArgumentNullException("destinationType");
			if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor)
                && value is ShortcutCollection)
			{
				ShortcutCollection sc = (ShortcutCollection)value;
				System.Reflection.MemberInfo member;
				
				// A non-empty collection maps to the (string[], KeyActions[]) constructor. Each
				// key is written as KeysConverter text, which that constructor parses back.
				if (sc.Count > 0)
				{

					member = typeof(ShortcutCollection).GetConstructor(
						new Type[] { typeof(string[]), typeof(KeyActions[]) }

					);
					if (member != null)
					{
						KeysConverter kc = new KeysConverter();
						Type stringType = typeof(string);
						int len = sc.Count;
						string[] keys = new string[len];
						KeyActions[] actions = new KeyActions[len];
						for (int i = 0; i < len; i++)
						{
							keys[i] = (string)kc.ConvertTo(sc.Keys[i], stringType);
							actions[i] = sc[i];
						}

						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(member, new object[] { keys, actions });
					}
				}
				else
				{
					// An empty collection maps to the parameterless constructor.
					member = typeof(ShortcutCollection).GetConstructor(new Type[] { });
					if (member != null)
					{
						return new System.ComponentModel.Design.Serialization.InstanceDescriptor(member, new object[] { });
					}
				}
			}
			// Other targets, or a constructor that cannot be found, fall back to the base
			// conversion.
			return base.ConvertTo(context, culture, value, destinationType);
		}

	}
}
