/*
 * A collection of time span display fields that can be filled from a format string, or from a
 * pattern with decimal and sign settings, both built by TimeSpanDisplayFieldInfosBuilder. The add,
 * insert and set hooks each run ValidateNewItemsType before the base hook, which keeps at most one
 * TimeSpanDecimalDisplayFieldInfo in the collection. InitializeEditingControl rebuilds a control
 * collection item by item, and InitializePaintHelper pairs the two collections by index.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[Serializable()]
	public class TimeSpanDisplayFieldCollectionInfo : NamedObjectCollection<TimeSpanDisplayFieldInfo>, ICloneable
	{
		internal TimeSpanDisplayFieldCollectionInfo()
		{
		}

		public void AddRange(string format)
		{
			this.AddRangeCore(format);
		}

		internal virtual void AddRangeCore(string format)
		{
			base.AddRange(TimeSpanDisplayFieldInfosBuilder.BuildFields(format));
		}

		public void AddRange(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			this.AddRangeCore(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix);
		}

		internal virtual void AddRangeCore(string pattern, int decimalPlaces, char decimalPoint, string positivePrefix, string positiveSuffix, string negativePrefix, string negativeSuffix)
		{
			base.AddRange(TimeSpanDisplayFieldInfosBuilder.BuildFields(pattern, decimalPlaces, decimalPoint, positivePrefix, positiveSuffix, negativePrefix, negativeSuffix));
		}

		protected override void OnAddRange(Object[] value)
		{
			ValidateNewItemsType(null, value);
			base.OnAddRange(value);
		}

		protected override void OnInsert(int index, Object value)
		{
			ValidateNewItemsType(null, new Object[] { value });
			base.OnInsert(index, value);
		}

		protected override void OnSet(int index, Object oldValue, Object newValue)
		{
			ValidateNewItemsType(oldValue, new Object[] { newValue });
			base.OnSet(index, oldValue, newValue);
		}

		/// <summary>
		/// Counts decimal fields among the new items, then adds the decimal fields already in the
		/// list other than oldItem (the item being replaced), and throws InvalidOperationException
		/// when the total exceeds one. Example: inserting a decimal field when one already exists
		/// gives 1 + 1 = 2 and throws. Replacing the only decimal field with another decimal field
		/// skips the old one and stays at 1.
		/// </summary>
		internal virtual void ValidateNewItemsType(Object oldItem, Object[] newItems)
		{
			int extraNumCount = 0;
			for (int i = 0; i < newItems.Length; i++)
			{
				if (newItems[i] is TimeSpanDecimalDisplayFieldInfo)
				{
					extraNumCount++;
				}
			}
			if (extraNumCount > 0)
			{
				for (int i = 0; i < this.InnerList.Count; i++)
				{
					TimeSpanDecimalDisplayFieldInfo extraField = this.InnerList[i] as TimeSpanDecimalDisplayFieldInfo;
					if (extraField != null)
					{
						if (extraField != oldItem)
						{
							extraNumCount++;
						}
					}
				}
				if (extraNumCount > 1)
				{
					throw (new System.InvalidOperationException(SR.GetString("InvalidOperationException.ExistTheSameTypeInCollection", "TimeSpanDecimalDisplayFieldInfo")));
				}
			}
		}

		/// <summary>
		/// Matches this[i] to controlCollection[i] by position, so the control collection needs at
		/// least as many items, as InitializeEditingControl leaves it.
		/// </summary>
		internal void InitializePaintHelper(TimeSpanDisplayFieldCollection controlCollection, bool forText, bool isGrayScale)
		{
			for (int i = 0; i < this.Count; i++)
			{
				this[i].InitializePaintHelper(controlCollection[i], forText, isGrayScale);
			}
		}

		/// <summary>
		/// Clears the target and fills it with a new control object for each item, in the same
		/// order, so the two collections line up index for index afterwards.
		/// </summary>
		internal void InitializeEditingControl(TimeSpanDisplayFieldCollection controlCollection)
		{
			if (controlCollection.Count > 0)
			{
				controlCollection.Clear();
			}
			for (int i = 0; i < this.Count; i++)
			{
				TimeSpanDisplayFieldInfo displayField = this[i];
				DisplayField displayFieldInstance = displayField.CreateEditingControlObject();
				displayField.InitializeEditingControl(displayFieldInstance);
				controlCollection.Add(displayFieldInstance as TimeSpanDisplayField);
			}
		}

		/// <summary>
		/// Each item is copied through its own Clone before being added, so the new collection
		/// shares no field objects with this one.
		/// </summary>
		internal TimeSpanDisplayFieldCollectionInfo Clone()
		{
			TimeSpanDisplayFieldCollectionInfo ret = new TimeSpanDisplayFieldCollectionInfo();
			for (int i = 0; i < this.Count; i++)
			{
				ret.Add(this[i].Clone() as TimeSpanDisplayFieldInfo);
			}
			return ret;
		}

		#region ICloneable

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion
	}
}
