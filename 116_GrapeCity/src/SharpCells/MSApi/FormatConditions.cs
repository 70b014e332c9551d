using System;
using System.Collections;
using System.Globalization;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells.MSApi
{
	/// <summary>
	/// The conditional formats of a range. When the sheet has a group of conditions for exactly
	/// the range's areas, those are the range's and can be changed; when other groups only
	/// overlap the range, their conditions can be read but not changed; otherwise the range has
	/// none yet, and the first one added makes a group for it.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FormatConditions : IEnumerable
	{
		/// <summary>The most conditions one group can hold.</summary>
		private const int MaxConditions = 3;

		internal enum AccessMode
		{
			ReadWrite,
			ReadOnly
		}

		private readonly WorksheetData worksheet;
		private readonly IList locations;
		private readonly ArrayList conditions = new ArrayList();
		private Implementation.FormatConditions group;

		internal FormatConditions(WorksheetData worksheet, IList locations)
		{
			this.worksheet = worksheet;
			this.locations = locations;
			Mode = AccessMode.ReadWrite;
			foreach (Implementation.FormatConditions candidate in worksheet.FormatConditions)
			{
				if (SameAreas(candidate.Locations, locations))
				{
					group = candidate;
					conditions.AddRange(candidate.Conditions);
					return;
				}
			}
			foreach (Implementation.FormatConditions candidate in worksheet.FormatConditions)
			{
				if (Overlaps(candidate.Locations, locations))
				{
					Mode = AccessMode.ReadOnly;
					conditions.AddRange(candidate.Conditions);
				}
			}
		}

		internal WorksheetData Worksheet
		{
			get { return worksheet; }
		}

		internal AccessMode Mode { get; }

		public int Count
		{
			get { return conditions.Count; }
		}

		internal FormatCondition this[int index]
		{
			get { return new FormatCondition((Implementation.FormatCondition)conditions[index], this); }
		}

		internal FormatCondition Add(FormatConditionType type, FormatConditionOperator conditionOperator, string formula1, string formula2)
		{
			CheckWritable();
			if (conditions.Count >= MaxConditions)
				throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Resources.GetString("TooManyConditions"), MaxConditions));
			if (group == null)
			{
				group = new Implementation.FormatConditions();
				foreach (CellReference location in locations)
					group.Locations.Add(location);
				worksheet.FormatConditions.Add(group);
			}
			Implementation.FormatCondition condition = new Implementation.FormatCondition();
			group.Conditions.Add(condition);
			conditions.Add(condition);
			FormatCondition result = new FormatCondition(condition, this);
			result.Modify(type, conditionOperator, formula1, formula2);
			return result;
		}

		internal void Delete(int index)
		{
			CheckWritable();
			Implementation.FormatCondition condition = (Implementation.FormatCondition)conditions[index];
			conditions.RemoveAt(index);
			group.Conditions.Remove(condition);
			if (group.Conditions.Count == 0)
				Delete();
		}

		internal void Delete()
		{
			CheckWritable();
			conditions.Clear();
			if (group != null)
			{
				worksheet.FormatConditions.Remove(group);
				group = null;
			}
		}

		public IEnumerator GetEnumerator()
		{
			ArrayList wrappers = new ArrayList();
			for (int i = 0; i < conditions.Count; i++)
				wrappers.Add(this[i]);
			return wrappers.GetEnumerator();
		}

		private void CheckWritable()
		{
			if (Mode == AccessMode.ReadOnly)
				throw new NotSupportedException(Resources.GetString("FormatConditionReadOnly"));
		}

		private static bool SameAreas(IList a, IList b)
		{
			if (a.Count != b.Count)
				return false;
			for (int i = 0; i < a.Count; i++)
			{
				if (!Same((CellReference)a[i], (CellReference)b[i]))
					return false;
			}
			return true;
		}

		private static bool Same(CellReference a, CellReference b)
		{
			return a.Cell1.Row.Index == b.Cell1.Row.Index && a.Cell1.Col.Index == b.Cell1.Col.Index
				&& a.Cell2.Row.Index == b.Cell2.Row.Index && a.Cell2.Col.Index == b.Cell2.Col.Index;
		}

		private static bool Overlaps(IList a, IList b)
		{
			foreach (CellReference x in a)
			{
				foreach (CellReference y in b)
				{
					if (x.Cell1.Row.Index <= y.Cell2.Row.Index && y.Cell1.Row.Index <= x.Cell2.Row.Index
						&& x.Cell1.Col.Index <= y.Cell2.Col.Index && y.Cell1.Col.Index <= x.Cell2.Col.Index)
						return true;
				}
			}
			return false;
		}
	}
}
