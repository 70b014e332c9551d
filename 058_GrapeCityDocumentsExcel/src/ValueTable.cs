/*
 * Interns values to stable integer indices and later turns the interned values into typed records.
 * GetOrAddIndex fills values and valueIndices. BuildRecords runs after the values are added and
 * rebuilds Types, Records and PropertyGroups from them. Each value is given a RecordType that is
 * found or appended in Types by value equality, then a ValueRecord whose Index points at that
 * type. Only CalcError and RangeKey values produce records.
 */
namespace GrapeCity.Documents.Excel
{
	internal class ValueTable
	{
		/// <summary>
		/// Null until BuildRecords runs on a non-empty table.
		/// </summary>
		public System.Collections.Generic.List<ValueRecord> Records;

		public System.Collections.Generic.List<RecordType> Types;

		public System.Collections.Generic.List<PropertyGroup> PropertyGroups;

		private System.Collections.Generic.List<object> values = new System.Collections.Generic.List<object>();

		/// <summary>
		/// Reverse lookup keyed by the values' own Equals and GetHashCode, so equal values share
		/// one index.
		/// </summary>
		private System.Collections.Generic.Dictionary<object, int> valueIndices = new System.Collections.Generic.Dictionary<object, int>();

		/// <summary>
		/// Throws ArgumentOutOfRangeException for an index that GetOrAddIndex has not handed out.
		/// </summary>
		public object GetItem(int index)
		{
			return this.values[index];
		}

		/// <summary>
		/// Returns the existing index for an equal item, or appends the item and returns its new
		/// index. Example: adding X, Y, then X again returns 0, 1, 0. A null item makes the
		/// dictionary throw ArgumentNullException.
		/// </summary>
		public int GetOrAddIndex(object item)
		{
			int value = 0;
			bool flag = this.valueIndices.TryGetValue(item, out value);
			int result;
			if (flag)
			{
				result = value;
			}
			else
			{
				value = this.values.Count;
				this.values.Add(item);
				this.valueIndices.Add(item, value);
				result = value;
			}
			return result;
		}

		public void BuildRecords()
		{
			// With no values nothing is rebuilt, and Types, Records and PropertyGroups keep their
			// earlier contents.
			bool flag = this.values == null || this.values.Count == 0;
			if (!flag)
			{
				this.Types = new System.Collections.Generic.List<RecordType>();
				this.Records = new System.Collections.Generic.List<ValueRecord>();
				this.PropertyGroups = null;
				foreach (object item in this.values)
				{
					// The type index is computed before the record, so the type is in Types when
					// the record refers to it. Values of any other kind get -1 and no record.
					int typeIndex = this.GetTypeIndex(item);
					bool flag2 = item is CalcError;
					if (flag2)
					{
						this.AddErrorRecord(item, typeIndex);
					}
					else
					{
						RangeKey key = item as RangeKey;
						bool flag3 = key != null;
						if (flag3)
						{
							this.AddImageRecord(typeIndex, key);
						}
					}
				}
				// Property groups are built only when at least one record was produced; otherwise
				// PropertyGroups stays null.
				bool flag4 = this.Records != null && this.Records.Count > 0;
				if (flag4)
				{
					this.BuildPropertyGroups();
				}
			}
		}

		/// <summary>
		/// Field order matches RecordType.ForWebImage for the same key. Example: Count 3, Min set,
		/// Max null and Label set give First, Second, the flag, Min, "3" and Label. These line up
		/// with WebImageIdentifier, CalcOrigin, ComputedImage, ImageHeight, ImageSizing and Text.
		/// </summary>
		private void AddImageRecord(int typeIndex, RangeKey key)
		{
			ValueRecord record = new ValueRecord(typeIndex);
			record.Fields.Add(key.First.ToString());
			record.Fields.Add(key.Second.ToString());
			record.Fields.Add(key.Flag ? "1" : "0");
			bool flag = key.Count == 3;
			if (flag)
			{
				bool flag2 = key.Min != null;
				if (flag2)
				{
					record.Fields.Add(key.Min.ToString());
				}
				record.Fields.Add(key.Count.ToString());
				bool flag3 = key.Max != null;
				if (flag3)
				{
					record.Fields.Add(key.Max.ToString());
				}
			}
			else
			{
				record.Fields.Add(key.Count.ToString());
			}
			bool flag4 = key.Label != null;
			if (flag4)
			{
				record.Fields.Add(key.Label);
			}
			this.Records.Add(record);
		}

		/// <summary>
		/// Writes a fixed pair of code strings for each of five CalcError values. Any other error
		/// adds no record, although its type was already added to Types.
		/// </summary>
		private void AddErrorRecord(object error, int typeIndex)
		{
			bool flag = (CalcError)error == CalcError.Spill;
			if (flag)
			{
				ValueRecord record = new ValueRecord(typeIndex);
				record.Fields.Add("8");
				record.Fields.Add("0");
				this.Records.Add(record);
			}
			else
			{
				bool flag2 = (CalcError)error == CalcError.Calc;
				if (flag2)
				{
					ValueRecord record2 = new ValueRecord(typeIndex);
					record2.Fields.Add("13");
					record2.Fields.Add("0");
					this.Records.Add(record2);
				}
				else
				{
					bool flag3 = (CalcError)error == CalcError.Busy;
					if (flag3)
					{
						ValueRecord record3 = new ValueRecord(typeIndex);
						record3.Fields.Add("15");
						record3.Fields.Add("0");
						this.Records.Add(record3);
					}
					else
					{
						bool flag4 = (CalcError)error == CalcError.Connect;
						if (flag4)
						{
							ValueRecord record4 = new ValueRecord(typeIndex);
							record4.Fields.Add("9");
							record4.Fields.Add("0");
							this.Records.Add(record4);
						}
						else
						{
							bool flag5 = (CalcError)error == CalcError.Blocked;
							if (flag5)
							{
								ValueRecord record5 = new ValueRecord(typeIndex);
								record5.Fields.Add("10");
								record5.Fields.Add("13");
								this.Records.Add(record5);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds ten fixed groups: _Self carries two entries and each other group carries one. The
		/// list is replaced, not appended to.
		/// </summary>
		private void BuildPropertyGroups()
		{
			this.PropertyGroups = new System.Collections.Generic.List<PropertyGroup>();
			PropertyGroup group = new PropertyGroup("_Self");
			group.Items.Add(new PropertyEntry("ExcludeFromFile", "1"));
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_DisplayString");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_Flags");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_Format");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_SubLabel");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_Attribution");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_Icon");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_Display");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_CanonicalPropertyNames");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
			group = new PropertyGroup("_ClassificationId");
			group.Items.Add(new PropertyEntry("ExcludeFromCalcComparison", "1"));
			this.PropertyGroups.Add(group);
		}

		/// <summary>
		/// All CalcError values share the one error type. RangeKey values get a web image type
		/// shaped by the key, so keys with different optional parts yield different types.
		/// </summary>
		private int GetTypeIndex(object item)
		{
			bool flag = item is CalcError;
			int result;
			if (flag)
			{
				result = this.FindOrAddType(RecordType.ErrorType);
			}
			else
			{
				RangeKey key = item as RangeKey;
				bool flag2 = key != null;
				if (flag2)
				{
					result = this.FindOrAddType(RecordType.ForWebImage(key));
				}
				else
				{
					result = -1;
				}
			}
			return result;
		}

		/// <summary>
		/// Searches linearly with RecordType.Equals, so a freshly built but equal type reuses the
		/// existing position. Types must already exist, which BuildRecords ensures before calling.
		/// </summary>
		private int FindOrAddType(RecordType type)
		{
			int position = this.Types.FindIndex(t => t.Equals(type));
			bool flag = position == -1;
			int result;
			if (flag)
			{
				this.Types.Add(type);
				result = this.Types.Count - 1;
			}
			else
			{
				result = position;
			}
			return result;
		}
	}
}
