/*
 * Flags naming the parts of a tablix, and pixel constants for drawing the group lines, indents and
 * gaps in the tablix designer.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;
using Size = System.Drawing.Size;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	/// <summary>
	/// The members are the single bits 1, 2, 4 and 8, so Body | RowHierarchy is 6 and any set of
	/// areas fits in four bits.
	/// </summary>
	[Flags]
	internal enum Areas
	{
		Corner = 1,
		Body = 2,
		RowHierarchy = 4,
		ColumnHierarchy = 8
	}

	internal static class TxDesignerSizes
	{
		public const int LineThickness = 3;
		public const int HeaderGroupsIndent = 2;
		public const int HeaderGroupsInterval = 1;
		public const int HeaderGroupHeight = 2;
		public const int BodyGroupHeight = 12;
		public const int BodyGroupOffset = 2;
		public const int WhiteStuffThickness = 1;
	}
}
