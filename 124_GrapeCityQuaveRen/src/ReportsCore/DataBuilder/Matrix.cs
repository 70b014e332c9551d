/*
 * Expands a matrix definition into a flat body of rows and cells. MatrixDef checks its inputs and
 * passes the column and row member hierarchies to MatrixBody.Build. Build keeps only the leaf
 * members of each hierarchy and looks up each leaf's body column or row by BodyIndex. For each
 * leaf it finds the nearest Subtotal by walking up through its parents. Each cell's report items
 * are deep-copied through a serializer round trip; copies in subtotal rows or columns get an
 * override style, and copies under an extra-total column member lose their label.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.ReportsCore.DataBuilder
{
	internal struct MatrixBody
	{
		/// <summary>
		/// One leaf column of the body. Index is the leaf's BodyIndex into matrix.MatrixColumns and
		/// into each row prototype's MatrixCells. Subtotal is the nearest subtotal on the leaf or
		/// its ancestors, or null if there is none. IsExtraTotal marks a leaf at or under a member
		/// flagged IsExtraTotal.
		/// </summary>
		public struct Column
		{
			public readonly int Index;
			public readonly Length Width;
			public readonly Subtotal Subtotal;
			public readonly bool IsExtraTotal;

			public Column(int index, Length width, Subtotal subtotal, bool isExtraTotal)
			{
				Index = index;
				Width = width;
				Subtotal = subtotal;
				IsExtraTotal = isExtraTotal;
			}
		}

		/// <summary>
		/// Columns has one entry per leaf column member, and Rows has one per leaf row member; each
		/// row's cells follow the Columns order.
		/// </summary>
		public readonly IList<Column> Columns;
		public readonly IList<MatrixRow> Rows;

		/// <summary>
		/// Both sequences are materialized here, so the lazy queries built in Build, including
		/// their item copies, run once instead of on every enumeration.
		/// </summary>
		public MatrixBody(IEnumerable<Column> columns, IEnumerable<MatrixRow> rows)
		{
			Columns = columns.ToArray();
			Rows = rows.ToArray();
		}

		public static MatrixBody Build(Matrix matrix, IEnumerable<MatrixMember> columnMembers, IEnumerable<MatrixMember> rowMembers, Report report)
		{
			// Arrays let GetSubtotal re-scan the full root list from the top when it searches for
			// parents.
			var cma = columnMembers.ToArray();
			var extraTotals = new List<MatrixMember>();
			foreach (var member in cma)
			{
				// The extra-total set must be complete before the columns query below reads it
				// through Contains.
				StoreSubtotals(extraTotals, member, false);
			}
			// Only leaves survive the Where, and the column order follows the order in which
			// Flatten yields them. The ToArray is needed because every row below enumerates
			// columns again.
			var columns = cma.Flatten(t => t.Children)
				.Where(t => t.IsLeaf)
				.Select(member => new { member, col = matrix.MatrixColumns[member.BodyIndex] })
				.Select(t => new Column(t.member.BodyIndex, t.col.Width, GetSubtotal(cma, t.member), extraTotals.Contains(t.member)))
				.ToArray();

			// A single copy function and serialization provider serve every cell of the body.
			var copyFn = MakeCopyFn(report);

			var rma = rowMembers.ToArray();
			return new MatrixBody(columns, rma.Flatten(t => t.Children).Where(t => t.IsLeaf)
				.Select(member => new { member, subtotal = GetSubtotal(rma, member) })
				.Select(row => new { row, proto = matrix.MatrixRows[row.member.BodyIndex] })
				.Select(t =>
				{
					// For each leaf row, one cell per column is taken from the row prototype's
					// MatrixCells at col.Index, and each of its items is replaced by a decorated
					// copy.
					var row = new MatrixRow(t.proto.Height, columns.Select(col => new { col, cell = t.proto.MatrixCells[col.Index] })
						.Select(a => new { a, dup = MakeDup(t.row.subtotal, a.col.Subtotal, copyFn, a.col.IsExtraTotal) })
						.Select(c => new MatrixCell(c.a.cell.ReportItems.Select(item => c.dup(item)))));
					// The new row keeps the prototype row's Parent reference.
					row.Parent = t.proto.Parent;
					return row;
				}));
		}

		/// <summary>
		/// Depth-first search for the member whose Children contain member. It returns null when
		/// member is a root or not found. Each call scans from the given roots, so walking up k
		/// levels costs k full searches.
		/// </summary>
		private static MatrixMember GetParent(IEnumerable<MatrixMember> members, MatrixMember member)
		{
			foreach (var m in members)
			{
				if (m.Children.Contains(member))
					return m;
				var child = GetParent(m.Children, member);
				if (child != null) return child;
			}

			return null;
		}

		/// <summary>
		/// Returns the member's own Subtotal first, then the closest ancestor's. Example: leaf L
		/// has none and its parent G has S, so GetParent(members, L) yields G and the result is S.
		/// The result is null if no member on the path has one. members must be the root list for
		/// the parent search to work.
		/// </summary>
		private static Subtotal GetSubtotal(ICollection<MatrixMember> members, MatrixMember member)
		{
			for (; member != null; member = GetParent(members, member))
			{
				if (member.Subtotal != null)
					return member.Subtotal;
			}
			return null;
		}

		/// <summary>
		/// The store flag is passed down, so once a member is IsExtraTotal, it and all its
		/// descendants are added. Example: root A (not extra) → B (extra) → C adds B and C, but not
		/// A.
		/// </summary>
		private static void StoreSubtotals(ICollection<MatrixMember> extraTotals, MatrixMember member, bool store)
		{
			store = store || member.IsExtraTotal;
			if (store) extraTotals.Add(member);
			foreach (var child in member.Children)
				StoreSubtotals(extraTotals, child, store);
		}

		/// <summary>
		/// When both subtotals are set, the row subtotal takes precedence over the column subtotal.
		/// </summary>
		private static Func<ReportItem, ReportItem> MakeDup(Subtotal rowSubtotal, Subtotal colSubtotal, Func<ReportItem, ReportItem> copy, bool isExtraTotal)
		{
			var subtotal = rowSubtotal ?? colSubtotal;
			return source =>
			{
				var reportItem = copy(source);
				// Both changes apply only when copy returned a new object, so the prototype item
				// passed in is left unaltered. For extra-total columns the label is set to
				// ExpressionInfo.EmptyString.
				if (!ReferenceEquals(reportItem, source) && isExtraTotal) reportItem.Label = ExpressionInfo.EmptyString;
				if (!ReferenceEquals(reportItem, source) && subtotal != null)
					reportItem.Style = CreateOverrideStyle(subtotal.Style, source);
				return reportItem;
			};
		}

		/// <summary>
		/// Deep-copies an item by serializing it with the serializer for its runtime type and
		/// deserializing the bytes. Throws InvalidOperationException when the provider offers no
		/// IComponentSerializationService for that type.
		/// </summary>
		private static Func<ReportItem, ReportItem> MakeCopyFn(Report report)
		{
			IComponentSerializationProvider provider = new DesignerSerializationProvider(() => report);
			return proto =>
					{
						var serializer = provider.GetSerializer(proto.GetType()) as IComponentSerializationService;
						if (serializer == null)
							throw new InvalidOperationException();
						var stream = new MemoryStream();
						serializer.Serialize(proto, stream);
						// The written stream's position sits at its end, so a fresh stream over
						// its bytes lets Deserialize read from the start.
						stream = new MemoryStream(stream.ToArray());
						return (ReportItem)serializer.Deserialize(stream);
					};
		}

		/// <summary>
		/// ret is a new Style, so each ret value read before its assignment is the default. Where
		/// the subtotal style still holds that default, the prototype item's value is kept;
		/// otherwise the subtotal's value wins. Example: subtotal Color left at default and
		/// prototype Color red gives red; subtotal Color blue gives blue.
		/// </summary>
		private static Style CreateOverrideStyle(Style style, ReportItem reportItem)
		{
			var ret = new Style();
			var protoStyle = reportItem.Style;
			ret.BackgroundColor = ret.BackgroundColor == style.BackgroundColor ? protoStyle.BackgroundColor : style.BackgroundColor;
			ret.BackgroundGradientEndColor = ret.BackgroundGradientEndColor == style.BackgroundGradientEndColor ? protoStyle.BackgroundGradientEndColor : style.BackgroundGradientEndColor;
			ret.BackgroundGradientType = ret.BackgroundGradientType == style.BackgroundGradientType ? protoStyle.BackgroundGradientType : style.BackgroundGradientType;
			ret.BackgroundImage.BackgroundRepeat = ret.BackgroundImage.BackgroundRepeat == style.BackgroundImage.BackgroundRepeat ? protoStyle.BackgroundImage.BackgroundRepeat : style.BackgroundImage.BackgroundRepeat;
			ret.BackgroundImage.MIMEType = ret.BackgroundImage.MIMEType == style.BackgroundImage.MIMEType ? protoStyle.BackgroundImage.MIMEType : style.BackgroundImage.MIMEType;
			ret.BackgroundImage.Source = ret.BackgroundImage.Source == style.BackgroundImage.Source ? protoStyle.BackgroundImage.Source : style.BackgroundImage.Source;
			ret.BackgroundImage.Value = ret.BackgroundImage.Value == style.BackgroundImage.Value ? protoStyle.BackgroundImage.Value : style.BackgroundImage.Value;
			ret.BorderColor.Bottom = ret.BorderColor.Bottom == style.BorderColor.Bottom ? protoStyle.BorderColor.Bottom : style.BorderColor.Bottom;
			ret.BorderColor.Default = ret.BorderColor.Default == style.BorderColor.Default ? protoStyle.BorderColor.Default : style.BorderColor.Default;
			ret.BorderColor.Left = ret.BorderColor.Left == style.BorderColor.Left ? protoStyle.BorderColor.Left : style.BorderColor.Left;
			ret.BorderColor.Right = ret.BorderColor.Right == style.BorderColor.Right ? protoStyle.BorderColor.Right : style.BorderColor.Right;
			ret.BorderColor.Top = ret.BorderColor.Top == style.BorderColor.Top ? protoStyle.BorderColor.Top : style.BorderColor.Top;
			ret.BorderStyle.Default = ret.BorderStyle.Default == style.BorderStyle.Default ? protoStyle.BorderStyle.Default : style.BorderStyle.Default;
			ret.BorderStyle.Bottom = ret.BorderStyle.Bottom == style.BorderStyle.Bottom ? protoStyle.BorderStyle.Bottom : style.BorderStyle.Bottom;
			ret.BorderStyle.Left = ret.BorderStyle.Left == style.BorderStyle.Left ? protoStyle.BorderStyle.Left : style.BorderStyle.Left;
			ret.BorderStyle.Right = ret.BorderStyle.Right == style.BorderStyle.Right ? protoStyle.BorderStyle.Right : style.BorderStyle.Right;
			ret.BorderStyle.Top = ret.BorderStyle.Top == style.BorderStyle.Top ? protoStyle.BorderStyle.Top : style.BorderStyle.Top;
			ret.BorderWidth.Bottom = ret.BorderWidth.Bottom == style.BorderWidth.Bottom ? protoStyle.BorderWidth.Bottom : style.BorderWidth.Bottom;
			ret.BorderWidth.Default = ret.BorderWidth.Default == style.BorderWidth.Default ? protoStyle.BorderWidth.Default : style.BorderWidth.Default;
			ret.BorderWidth.Left = ret.BorderWidth.Left == style.BorderWidth.Left ? protoStyle.BorderWidth.Left : style.BorderWidth.Left;
			ret.BorderWidth.Right = ret.BorderWidth.Right == style.BorderWidth.Right ? protoStyle.BorderWidth.Right : style.BorderWidth.Right;
			ret.BorderWidth.Top = ret.BorderWidth.Top == style.BorderWidth.Top ? protoStyle.BorderWidth.Top : style.BorderWidth.Top;
			ret.Calendar = ret.Calendar == style.Calendar ? protoStyle.Calendar : style.Calendar;
			ret.Color = ret.Color == style.Color ? protoStyle.Color : style.Color;
			ret.Direction = ret.Direction == style.Direction ? protoStyle.Direction : style.Direction;
			ret.FontFamily = ret.FontFamily == style.FontFamily ? protoStyle.FontFamily : style.FontFamily;
			ret.FontSize = ret.FontSize == style.FontSize ? protoStyle.FontSize : style.FontSize;
			ret.FontStyle = ret.FontStyle == style.FontStyle ? protoStyle.FontStyle : style.FontStyle;
			ret.FontWeight = ret.FontWeight == style.FontWeight ? protoStyle.FontWeight : style.FontWeight;
			ret.Format = ret.Format == style.Format ? protoStyle.Format : style.Format;
			ret.Language = ret.Language == style.Language ? protoStyle.Language : style.Language;
			ret.LineHeight = ret.LineHeight == style.LineHeight ? protoStyle.LineHeight : style.LineHeight;
			ret.NumeralLanguage = ret.NumeralLanguage == style.NumeralLanguage ? protoStyle.NumeralLanguage : style.NumeralLanguage;
			ret.NumeralVariant = ret.NumeralVariant == style.NumeralVariant ? protoStyle.NumeralVariant : style.NumeralVariant;
			ret.PaddingBottom = ret.PaddingBottom == style.PaddingBottom ? protoStyle.PaddingBottom : style.PaddingBottom;
			ret.PaddingLeft = ret.PaddingLeft == style.PaddingLeft ? protoStyle.PaddingLeft : style.PaddingLeft;
			ret.PaddingRight = ret.PaddingRight == style.PaddingRight ? protoStyle.PaddingRight : style.PaddingRight;
			ret.PaddingTop = ret.PaddingTop == style.PaddingTop ? protoStyle.PaddingTop : style.PaddingTop;
			ret.TextAlign = ret.TextAlign == style.TextAlign ? protoStyle.TextAlign : style.TextAlign;
			ret.TextDecoration = ret.TextDecoration == style.TextDecoration ? protoStyle.TextDecoration : style.TextDecoration;
			ret.UnicodeBiDi = ret.UnicodeBiDi == style.UnicodeBiDi ? protoStyle.UnicodeBiDi : style.UnicodeBiDi;
			ret.VerticalAlign = ret.VerticalAlign == style.VerticalAlign ? protoStyle.VerticalAlign : style.VerticalAlign;
			ret.WritingMode = ret.WritingMode == style.WritingMode ? protoStyle.WritingMode : style.WritingMode;
			return ret;
		}
	}

	/// <summary>
	/// Holds both hierarchies and the body built from them. Note that Build takes the column
	/// hierarchy before the row hierarchy.
	/// </summary>
	internal sealed class MatrixDef
	{
		public MatrixBody Body { get; private set; }
		public IEnumerable<MatrixMember> RowHierarchy { get; private set; }
		public IEnumerable<MatrixMember> ColumnHierarchy { get; private set; }

		public MatrixDef(Matrix matrix, IEnumerable<MatrixMember> rowHierarchy, IEnumerable<MatrixMember> columnHierarchy, Report report)
		{
			// All four arguments are rejected when null before anything is built, and the body is
			// built once here.
			if (matrix == null) throw new ArgumentNullException(nameof(matrix));
			if (rowHierarchy == null) throw new ArgumentNullException(nameof(rowHierarchy));
			if (columnHierarchy == null) throw new ArgumentNullException(nameof(columnHierarchy));
			if (report == null) throw new ArgumentNullException(nameof(report));
			RowHierarchy = rowHierarchy;
			ColumnHierarchy = columnHierarchy;
			Body = MatrixBody.Build(matrix, ColumnHierarchy, RowHierarchy, report);
		}
	}
}
