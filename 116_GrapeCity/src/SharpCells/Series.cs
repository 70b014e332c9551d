/*
 * Wraps a chart series and forwards most formatting properties to the implementation series
 * unchanged. BubbleSizes, Values, XValues and Name can each hold either plain data or a formula
 * reference to worksheet cells. Setting a Range stores a snapshot of the cells together with an
 * absolute reference; reading parses that reference again against the chart's workbook and
 * rebuilds the snapshot from the cells as they are now, so later edits to those cells show up.
 * Points and Trendlines return new wrappers over the implementation collections.
 */
using System;
using System.Collections;
using System.Drawing;
using Common = GrapeCity.SharpCells.Common;
using impl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class Series
	{
		private impl.Series impl;

		internal Series(impl.Series impl)
		{
			this.impl = impl;
		}

		public AxisGroup AxisGroup
		{
			get { return impl.AxisGroup; }
			set { impl.AxisGroup = value; }
		}

		public BarShape BarShape
		{
			get { return impl.BarShape; }
			set { impl.BarShape = value; }
		}

		public Border Border
		{
			get { return new Border(impl.Border); }
		}

		public object BubbleSizes
		{
			get
			{
				// While a reference is stored, the list is rebuilt from the cells on every read
				// instead of reusing the earlier snapshot.
				if (impl.BubbleReference != null)
				{
					// Substring(1) drops the first character of the formula text, the '=' the
					// setter prefixes, and the rest is parsed as an address in the chart's
					// workbook.
					Range range = new Range(MSApi.Range.Parse(this.impl.seriesCollection.chart.Workbook, this.impl.BubbleReference.ToString().Substring(1), Implementation.CellReference.Cell.TopLeft));
					// A fresh list replaces the old one, so a list a caller got from an earlier
					// read is not updated.
					impl.BubbleSizeValues = new ArrayList();
					foreach (Range cell in range)
						impl.BubbleSizeValues.Add(cell.Value);
				}
				// With no reference, the list stored by the last set is returned as it is.
				return impl.BubbleSizeValues;
			}
			set
			{
				// A Range stores both a snapshot of its cell values and an absolute A1 reference
				// formula. Other collections replace the values and drop any reference, and any
				// types other than these are ignored.
				if (value is Range)
				{
					Range range = (value as Range);
					impl.BubbleSizeValues = new ArrayList();
					foreach (Range cell in range)
						impl.BubbleSizeValues.Add(cell.Value);
					// The '=' prefix turns the address into formula text; the getter strips that
					// first character again before parsing the address back into a Range.
					impl.BubbleReference = Implementation.Formula.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]),
						range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
				}
				else if (value is ICollection)
				{
					// The reference is cleared here, so a later read returns these values.
					ICollection collection = (value as ICollection);
					impl.BubbleSizeValues = new ArrayList();
					foreach (object item in collection)
						impl.BubbleSizeValues.Add(item);
					impl.BubbleReference = null;
				}
			}
		}

		public ChartType ChartType
		{
			get { return impl.ChartType; }
			set { impl.ChartType = value; }
		}

		public long Explosion
		{
			get { return impl.Explosion; }
			set { impl.Explosion = value; }
		}

		public bool Has3DEffect
		{
			get { return impl.Has3DEffect; }
			set { impl.Has3DEffect = value; }
		}

		public bool HasLeaderLines
		{
			get { return impl.HasLeaderLines; }
			set { impl.HasLeaderLines = value; }
		}

		public Interior Interior
		{
			get { return new Interior(impl.Interior); }
		}

		public bool InvertIfNegative
		{
			get { return impl.InvertIfNegative; }
			set { impl.InvertIfNegative = value; }
		}

		public Color MarkerBackgroundColor
		{
			get { return impl.MarkerBackgroundColor; }
			set { impl.MarkerBackgroundColor = value; }
		}

		public int MarkerBackgroundColorIndex
		{
			get { return impl.MarkerBackgroundColorIndex; }
			set { impl.MarkerBackgroundColorIndex = value; }
		}

		public Color MarkerForegroundColor
		{
			get { return impl.MarkerForegroundColor; }
			set { impl.MarkerForegroundColor = value; }
		}

		public int MarkerForegroundColorIndex
		{
			get { return impl.MarkerForegroundColorIndex; }
			set { impl.MarkerForegroundColorIndex = value; }
		}

		public long MarkerSize
		{
			get { return impl.MarkerSize; }
			set { impl.MarkerSize = value; }
		}

		public Common.MarkerStyle MarkerStyle
		{
			get { return impl.MarkerStyle; }
			set { impl.MarkerStyle = value; }
		}

		public object Name
		{
			get
			{
				// A stored reference wins: the current value of the referenced cell is read as
				// text and written back into impl.Name before it is returned.
				if (impl.NameReference != null)
				{
					Range range = new Range(MSApi.Range.Parse(this.impl.seriesCollection.chart.Workbook, this.impl.NameReference.ToString().Substring(1), Implementation.CellReference.Cell.TopLeft));
					impl.Name = range.Value.ToString();
				}
				return impl.Name;
			}
			set
			{
				// Unlike the list properties, any value that is not a Range is accepted and
				// converted with ToString, so the number 5 becomes the name "5".
				if (value is Range)
				{
					Range range = (value as Range);
					impl.Name = range.Value.ToString();
					impl.NameReference = Implementation.Formula.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]),
						range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
				}
				else
				{
					// The name reference is cleared, so a later get returns this text.
					impl.Name = value.ToString();
					impl.NameReference = null;
				}
			}
		}

		public bool Shadow
		{
			get { return impl.Shadow; }
			set { impl.Shadow = value; }
		}

		public bool Smooth
		{
			get { return impl.Smooth; }
			set { impl.Smooth = value; }
		}

		public long Type
		{
			get { return impl.Type; }
			set { impl.Type = value; }
		}

		public object Values
		{
			get
			{
				// Same refresh as BubbleSizes: a stored reference makes each read rebuild
				// ValuesNumbers from the current cells.
				if (impl.ValuesReference != null)
				{
					Range range = new Range(MSApi.Range.Parse(this.impl.seriesCollection.chart.Workbook, this.impl.ValuesReference.ToString().Substring(1), Implementation.CellReference.Cell.TopLeft));
					impl.ValuesNumbers = new ArrayList();
					foreach (Range cell in range)
						impl.ValuesNumbers.Add(cell.Value);
				}
				return impl.ValuesNumbers;
			}
			set
			{
				// A Range stores cell values and a reference, an ICollection replaces the values
				// and clears the reference, and any other value, including null, matches neither
				// test and leaves both unchanged.
				if (value is Range)
				{
					Range range = value as Range;
					impl.ValuesNumbers = new ArrayList();
					foreach (Range cell in range)
						impl.ValuesNumbers.Add(cell.Value);
					impl.ValuesReference = Implementation.Formula.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]),
						range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
				}
				else if (value is ICollection)
				{
					ICollection collection = (value as ICollection);
					impl.ValuesNumbers = new ArrayList();
					foreach (object item in collection)
						impl.ValuesNumbers.Add(item);
					// With the reference cleared, later reads return this list instead of
					// re-reading the old cells.
					impl.ValuesReference = null;
				}
			}
		}

		public object XValues
		{
			get
			{
				// A stored reference makes each read rebuild XValuesNumbers from the referenced
				// cells, as Values does.
				if (impl.XValuesReference != null)
				{
					Range range = new Range(MSApi.Range.Parse(this.impl.seriesCollection.chart.Workbook, this.impl.XValuesReference.ToString().Substring(1), Implementation.CellReference.Cell.TopLeft));
					impl.XValuesNumbers = new ArrayList();
					foreach (Range cell in range)
						impl.XValuesNumbers.Add(cell.Value);
				}
				return impl.XValuesNumbers;
			}
			set
			{
				// Null and types that are neither Range nor ICollection fall through both tests
				// and change nothing.
				if (value is Range)
				{
					Range range = value as Range;
					impl.XValuesNumbers = new ArrayList();
					foreach (Range cell in range)
						impl.XValuesNumbers.Add(cell.Value);
					impl.XValuesReference = Implementation.Formula.Parse("=" + range.Address(true, true, ReferenceStyle.A1, true, range.Worksheet.Range["A1"]),
						range.Worksheet.wsImpl.Workbook, range.Worksheet.wsImpl, ReferenceStyle.A1, 0, 0);
				}
				else if (value is ICollection)
				{
					ICollection collection = (value as ICollection);
					impl.XValuesNumbers = new ArrayList();
					foreach (object item in collection)
						impl.XValuesNumbers.Add(item);
					impl.XValuesReference = null;
				}
			}
		}

		public void ClearFormats()
		{
			impl.ClearFormats();
		}

		public void Delete()
		{
			impl.Delete();
		}

		public Points Points
		{
			// A new Points wrapper over the implementation's point collection is returned on each
			// read.
			get { return new Points(this.impl.Points); }
		}

		public Trendlines Trendlines
		{
			get { return new Trendlines(this.impl.Trendlines); }
		}
	}
}
