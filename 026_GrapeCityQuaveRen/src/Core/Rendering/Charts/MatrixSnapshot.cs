/*
 * Builds a fixed body layout for a matrix from its row and column member trees. Each leaf column
 * member becomes a Column that holds its body index, width, nearest subtotal and extra-total flag.
 * Each leaf row member becomes a MatrixRow whose cells hold copies of that body row's report
 * items. Copies are made by serializing each item and reading it back. Each copy is then restyled
 * with the governing subtotal's style and has its label cleared under an extra-total column.
 * MatrixLayoutSource checks its inputs and runs this build once, in its constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Layout snapshot: columns in leaf order, and rows that each hold one cell per column.
	/// </summary>
	internal struct MatrixLayout2
	{
		/// <summary>
		/// Both lists are arrays copied in the constructor, so later changes to the input sequences
		/// do not reach the layout.
		/// </summary>
		public readonly IList<Column> Columns;
		public readonly IList<MatrixRow> Rows;

		public MatrixLayout2(IEnumerable<Column> columns, IEnumerable<MatrixRow> rows)
		{
			Columns = columns.ToArray();
			Rows = rows.ToArray();
		}

		/// <summary>
		/// Only leaf members produce columns and rows. Each leaf's BodyIndex must be a valid index
		/// into matrix.MatrixColumns or matrix.MatrixRows, and each column's Index must be valid in
		/// every body row's MatrixCells.
		/// </summary>
		public static MatrixLayout2 Build(Matrix matrix, IEnumerable<MatrixMember> columnMembers, IEnumerable<MatrixMember> rowMembers, Report report)
		{
			var members = columnMembers.ToArray();
			// Filled before the columns are built, because each Column needs its IsExtraTotal flag
			// when it is created.
			var extraTotals = new List<MatrixMember>();
			foreach (var root in members)
				Traverse(extraTotals, root, false);

			var columns = members
				.Flatten(t => t.Children)
				.Where(t => t.IsLeaf).Select(member => new { member, col = matrix.MatrixColumns[member.BodyIndex] })
				.Select(b => new Column(b.member.BodyIndex, b.col.Width, FindSubtotal(members, b.member), extraTotals.Contains(b.member)))
				.ToArray();

			// Built once and shared by every cell, so a single serialization provider serves the
			// whole layout.
			var copyFn = CopyFn(report);

			// Rows take the nearest subtotal of the leaf or its parents, as columns do. Each row
			// takes its cells in the order of the leaf columns above, so cell order follows column
			// order rather than body order.
			var rows = rowMembers.ToArray();
			// Example: if the leaf columns have body indexes 3 and 1, each row's cells are
			// MatrixCells[3] followed by MatrixCells[1]. Each new row keeps the Parent of its body
			// row.
			return new MatrixLayout2(columns, rows
				.Flatten(t => t.Children)
				.Where(t => t.IsLeaf).Select(member => new { member, subtotal = FindSubtotal(rows, member) })
				.Select(b => new { b.member, subtotal = b.subtotal, row = matrix.MatrixRows[b.member.BodyIndex] })
				.Select(b => new MatrixRow(
					b.row.Height,
					from col in columns
					select new { col, cell = b.row.MatrixCells[col.Index] }
					into e
					select new MatrixCell(e.cell.ReportItems.Select(CreateReportItemCopyFn(b.subtotal, e.col.Subtotal, copyFn, e.col.IsExtraTotal))))
					{ Parent = b.row.Parent }).ToArray());
		}

		/// <summary>
		/// Returns the direct parent of member by a depth-first search from the given roots.
		/// Returns null when member is a root or is not in the trees.
		/// </summary>
		private static MatrixMember Find(IEnumerable<MatrixMember> members, MatrixMember member)
		{
			foreach (var m in members)
			{
				if (m.Children.Contains(member))
					return m;
				var r = Find(m.Children, member);
				if (r != null) return r;
			}
			return null;
		}

		/// <summary>
		/// Walks from the member up through its parents and returns the first non-null Subtotal.
		/// Example: a leaf with no subtotal, whose parent has none but whose grandparent has one,
		/// gets the grandparent's. Returns null if the root is reached without one. Each step
		/// upward searches the whole tree again from the roots.
		/// </summary>
		private static Subtotal FindSubtotal(ICollection<MatrixMember> members, MatrixMember member)
		{
			for (Subtotal subtotal; member != null; member = Find(members, member))
				if ((subtotal = member.Subtotal) != null)
					return subtotal;
			return null;
		}

		/// <summary>
		/// Once a member has IsExtraTotal, that member and all its descendants are added, because
		/// store is passed down and never reset. Example: for A (not extra) → B (extra) → C, B and
		/// C are added and A is not.
		/// </summary>
		private static void Traverse(ICollection<MatrixMember> extraTotals, MatrixMember member, bool store)
		{
			if (!store && member.IsExtraTotal)
				store = true;
			if (store)
				extraTotals.Add(member);
			foreach (var t in member.Children)
				Traverse(extraTotals, t, store);
		}
		/// <summary>
		/// Wraps the shared copy function with the row and column context of one cell.
		/// </summary>
		private static Func<ReportItem, ReportItem> CreateReportItemCopyFn(Subtotal rowSubtotal, Subtotal colSubtotal, Func<ReportItem, ReportItem> copy, bool isExtraTotal)
		{
			return source => {
				var dest = copy(source);
				// Only a new copy is changed. If copy returned the source object itself, it passes
				// through unchanged, so the body's own item is never modified.
				if (dest != source)
				{
					if (isExtraTotal)
					{
						dest.Label = ExpressionInfo.EmptyString;
					}
					// The row subtotal takes precedence. A cell where a row subtotal meets a
					// column subtotal gets the row subtotal's style.
					var subtotal = rowSubtotal ?? colSubtotal;
					if (subtotal != null)
						dest.Style = StyleMergeHelper(subtotal.Style, source);
				}
				return dest;
			};
		}

		/// <summary>
		/// Deep-copies a report item by serializing it and deserializing the bytes. Serializers
		/// come from a provider bound to the given report.
		/// </summary>
		private static Func<ReportItem, ReportItem> CopyFn(Report report)
		{
			IComponentSerializationProvider provider = new DesignerSerializationProvider(() => report);
			return proto => {
				var serializer = provider.GetSerializer(proto.GetType()) as IComponentSerializationService;
				// Thrown when the provider has no serializer of this interface for the item's
				// runtime type.
				if (serializer == null)
					throw new InvalidOperationException();
				var stream = new MemoryStream();
				serializer.Serialize(proto, stream);
				// Rereads the written bytes from a new stream positioned at the start. After
				// writing, the first stream's position sits at its end.
				stream = new MemoryStream(stream.ToArray());
				return (ReportItem)serializer.Deserialize(stream);
			};
		}

		/// <summary>
		/// For each property, uses the subtotal style's value when it differs from a new Style's
		/// default. Otherwise it keeps the report item's own value. Example: if the subtotal's
		/// Color equals the default, the item's Color is kept; if its FontWeight differs, the
		/// subtotal's FontWeight is used.
		/// </summary>
		private static Style StyleMergeHelper(Style style, ReportItem reportItem)
		{
			// A new Style serves both as the result and as the default baseline for every
			// comparison below, since nothing in it is changed before it is compared.
			Style mergedStyle = new Style();
			Style defaultStyle = reportItem.Style;
			mergedStyle.BackgroundColor = (mergedStyle.BackgroundColor == style.BackgroundColor) ? defaultStyle.BackgroundColor : style.BackgroundColor;
			mergedStyle.BackgroundGradientEndColor = (mergedStyle.BackgroundGradientEndColor == style.BackgroundGradientEndColor) ? defaultStyle.BackgroundGradientEndColor : style.BackgroundGradientEndColor;
			mergedStyle.BackgroundGradientType = (mergedStyle.BackgroundGradientType == style.BackgroundGradientType) ? defaultStyle.BackgroundGradientType : style.BackgroundGradientType;
			// Background image parts and each border side are merged one at a time, so a subtotal
			// can override, say, only the bottom border and keep the item's other sides.
			mergedStyle.BackgroundImage.BackgroundRepeat = (mergedStyle.BackgroundImage.BackgroundRepeat == style.BackgroundImage.BackgroundRepeat) ? defaultStyle.BackgroundImage.BackgroundRepeat : style.BackgroundImage.BackgroundRepeat;
			mergedStyle.BackgroundImage.MIMEType = (mergedStyle.BackgroundImage.MIMEType == style.BackgroundImage.MIMEType) ? defaultStyle.BackgroundImage.MIMEType : style.BackgroundImage.MIMEType;
			mergedStyle.BackgroundImage.Source = (mergedStyle.BackgroundImage.Source == style.BackgroundImage.Source) ? defaultStyle.BackgroundImage.Source : style.BackgroundImage.Source;
			mergedStyle.BackgroundImage.Value = (mergedStyle.BackgroundImage.Value == style.BackgroundImage.Value) ? defaultStyle.BackgroundImage.Value : style.BackgroundImage.Value;
			mergedStyle.BorderColor.Bottom = (mergedStyle.BorderColor.Bottom == style.BorderColor.Bottom) ? defaultStyle.BorderColor.Bottom : style.BorderColor.Bottom;
			mergedStyle.BorderColor.Default = (mergedStyle.BorderColor.Default == style.BorderColor.Default) ? defaultStyle.BorderColor.Default : style.BorderColor.Default;
			mergedStyle.BorderColor.Left = (mergedStyle.BorderColor.Left == style.BorderColor.Left) ? defaultStyle.BorderColor.Left : style.BorderColor.Left;
			mergedStyle.BorderColor.Right = (mergedStyle.BorderColor.Right == style.BorderColor.Right) ? defaultStyle.BorderColor.Right : style.BorderColor.Right;
			mergedStyle.BorderColor.Top = (mergedStyle.BorderColor.Top == style.BorderColor.Top) ? defaultStyle.BorderColor.Top : style.BorderColor.Top;
			mergedStyle.BorderStyle.Default = (mergedStyle.BorderStyle.Default == style.BorderStyle.Default) ? defaultStyle.BorderStyle.Default : style.BorderStyle.Default;
			mergedStyle.BorderStyle.Bottom = (mergedStyle.BorderStyle.Bottom == style.BorderStyle.Bottom) ? defaultStyle.BorderStyle.Bottom : style.BorderStyle.Bottom;
			mergedStyle.BorderStyle.Left = (mergedStyle.BorderStyle.Left == style.BorderStyle.Left) ? defaultStyle.BorderStyle.Left : style.BorderStyle.Left;
			mergedStyle.BorderStyle.Right = (mergedStyle.BorderStyle.Right == style.BorderStyle.Right) ? defaultStyle.BorderStyle.Right : style.BorderStyle.Right;
			mergedStyle.BorderStyle.Top = (mergedStyle.BorderStyle.Top == style.BorderStyle.Top) ? defaultStyle.BorderStyle.Top : style.BorderStyle.Top;
			mergedStyle.BorderWidth.Bottom = (mergedStyle.BorderWidth.Bottom == style.BorderWidth.Bottom) ? defaultStyle.BorderWidth.Bottom : style.BorderWidth.Bottom;
			mergedStyle.BorderWidth.Default = (mergedStyle.BorderWidth.Default == style.BorderWidth.Default) ? defaultStyle.BorderWidth.Default : style.BorderWidth.Default;
			mergedStyle.BorderWidth.Left = (mergedStyle.BorderWidth.Left == style.BorderWidth.Left) ? defaultStyle.BorderWidth.Left : style.BorderWidth.Left;
			mergedStyle.BorderWidth.Right = (mergedStyle.BorderWidth.Right == style.BorderWidth.Right) ? defaultStyle.BorderWidth.Right : style.BorderWidth.Right;
			mergedStyle.BorderWidth.Top = (mergedStyle.BorderWidth.Top == style.BorderWidth.Top) ? defaultStyle.BorderWidth.Top : style.BorderWidth.Top;
			mergedStyle.Calendar = (mergedStyle.Calendar == style.Calendar) ? defaultStyle.Calendar : style.Calendar;
			mergedStyle.Color = (mergedStyle.Color == style.Color) ? defaultStyle.Color : style.Color;
			mergedStyle.Direction = (mergedStyle.Direction == style.Direction) ? defaultStyle.Direction : style.Direction;
			mergedStyle.FontFamily = (mergedStyle.FontFamily == style.FontFamily) ? defaultStyle.FontFamily : style.FontFamily;
			mergedStyle.FontSize = (mergedStyle.FontSize == style.FontSize) ? defaultStyle.FontSize : style.FontSize;
			mergedStyle.FontStyle = (mergedStyle.FontStyle == style.FontStyle) ? defaultStyle.FontStyle : style.FontStyle;
			mergedStyle.FontWeight = (mergedStyle.FontWeight == style.FontWeight) ? defaultStyle.FontWeight : style.FontWeight;
			mergedStyle.Format = (mergedStyle.Format == style.Format) ? defaultStyle.Format : style.Format;
			mergedStyle.Language = (mergedStyle.Language == style.Language) ? defaultStyle.Language : style.Language;
			mergedStyle.LineHeight = (mergedStyle.LineHeight == style.LineHeight) ? defaultStyle.LineHeight : style.LineHeight;
			mergedStyle.NumeralLanguage = (mergedStyle.NumeralLanguage == style.NumeralLanguage) ? defaultStyle.NumeralLanguage : style.NumeralLanguage;
			mergedStyle.NumeralVariant = (mergedStyle.NumeralVariant == style.NumeralVariant) ? defaultStyle.NumeralVariant : style.NumeralVariant;
			mergedStyle.PaddingBottom = (mergedStyle.PaddingBottom == style.PaddingBottom) ? defaultStyle.PaddingBottom : style.PaddingBottom;
			mergedStyle.PaddingLeft = (mergedStyle.PaddingLeft == style.PaddingLeft) ? defaultStyle.PaddingLeft : style.PaddingLeft;
			mergedStyle.PaddingRight = (mergedStyle.PaddingRight == style.PaddingRight) ? defaultStyle.PaddingRight : style.PaddingRight;
			mergedStyle.PaddingTop = (mergedStyle.PaddingTop == style.PaddingTop) ? defaultStyle.PaddingTop : style.PaddingTop;
			mergedStyle.TextAlign = (mergedStyle.TextAlign == style.TextAlign) ? defaultStyle.TextAlign : style.TextAlign;
			mergedStyle.TextDecoration = (mergedStyle.TextDecoration == style.TextDecoration) ? defaultStyle.TextDecoration : style.TextDecoration;
			mergedStyle.UnicodeBiDi = (mergedStyle.UnicodeBiDi == style.UnicodeBiDi) ? defaultStyle.UnicodeBiDi : style.UnicodeBiDi;
			mergedStyle.VerticalAlign = (mergedStyle.VerticalAlign == style.VerticalAlign) ? defaultStyle.VerticalAlign : style.VerticalAlign;
			mergedStyle.WritingMode = (mergedStyle.WritingMode == style.WritingMode) ? defaultStyle.WritingMode : style.WritingMode;
			return mergedStyle;
		}

		/// <summary>
		/// One leaf column of the layout, in the order the column leaves were found.
		/// </summary>
		public struct Column
		{
			/// <summary>
			/// The leaf member's BodyIndex. It selects the body column for Width, and the cell
			/// taken from each body row.
			/// </summary>
			public readonly int Index;
			public readonly Length Width;
			/// <summary>
			/// The nearest subtotal on the leaf or its parents, or null when there is none.
			/// </summary>
			public readonly Subtotal Subtotal;
			/// <summary>
			/// True when the leaf, or any parent of it, is marked as an extra total. Cells in such
			/// a column lose their label.
			/// </summary>
			public readonly bool IsExtraTotal;

			public Column(int index, Length width, Subtotal subtotal, bool isExtraTotal)
			{
				Index = index;
				Width = width;
				Subtotal = subtotal;
				IsExtraTotal = isExtraTotal;
			}
		}
	}

	/// <summary>
	/// Holds the row and column hierarchies together with the body layout built from them.
	/// </summary>
	internal sealed class MatrixLayoutSource
	{
		/// <summary>
		/// The private setter is used only by the constructor, so the layout never changes after
		/// construction.
		/// </summary>
		public MatrixLayout2 Body
		{
			get => body;
			private set
			{
				body = value;
			}
		}

		public IEnumerable<MatrixMember> RowHierarchy
		{
			get => rowHierarchy;
			private set
			{
				rowHierarchy = value;
			}
		}

		public IEnumerable<MatrixMember> ColumnHierarchy
		{
			get => columnHierarchy;
			private set
			{
				columnHierarchy = value;
			}
		}

		private MatrixLayout2 body;

		private IEnumerable<MatrixMember> rowHierarchy;

		private IEnumerable<MatrixMember> columnHierarchy;

		public MatrixLayoutSource(Matrix matrix, IEnumerable<MatrixMember> rowHierarchy, IEnumerable<MatrixMember> columnHierarchy, Report report)
		{
			// All four arguments are required, because Build uses each of them.
			if (matrix == null) throw new ArgumentNullException(nameof(matrix));
			if (rowHierarchy == null) throw new ArgumentNullException(nameof(rowHierarchy));
			if (columnHierarchy == null) throw new ArgumentNullException(nameof(columnHierarchy));
			if (report == null) throw new ArgumentNullException(nameof(report));

			RowHierarchy = rowHierarchy;
			ColumnHierarchy = columnHierarchy;
			// Build takes the column hierarchy first, the reverse of this constructor's parameter
			// order.
			Body = MatrixLayout2.Build(matrix, ColumnHierarchy, RowHierarchy, report);
		}
	}
}
