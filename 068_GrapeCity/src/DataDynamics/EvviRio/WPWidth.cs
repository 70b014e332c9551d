/*
 * Holds small value types used when laying out tables: per-cell width, merge and alignment data
 * with a cloning rule, a set of numbered border style codes, four per-side border widths, and a
 * floating tolerance constant. TableCellInfo is cloned so a copy can be edited without touching
 * the source cell's preferred width. WPBorderWidth is filled either from a BorderMargins or from
 * one width applied to every side.
 */
using System;
using GrapeCity.QuaveRen.Border;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
	internal class TableCellInfo : ICloneable
	{
		#region Internal Data Members
		internal int                width;						// the width of the cell
		internal int                xWidth;
		internal int                borderSpace;
		internal bool		        bFitText;
		internal bool		        bNoWrap;
		internal bool               bMergeStart;
		internal bool               bMerge;
		internal bool		        bVMergeStart;
		internal bool               bVMerge;
		internal int                rowSpanCount;				//Default is vertical part of cell is not merged
		internal int                colSpanCount;				//Default Horizonta part of cell is not merged
		internal byte               jc;							// horizontal alignment	
		internal	GrapeCity.QuaveRen.Document.Section.NumericUnit		prefWidth	=new GrapeCity.QuaveRen.Document.Section.NumericUnit();
		#endregion

		#region ICloneable Members
		/// <summary>
		/// Creates a deep copy of the element.
		/// </summary>
		/// <returns>A deep copy of the element.</returns>
		public object Clone()
		{
			// MemberwiseClone copies the value fields; prefWidth is then cloned on its own so the
			// copy does not share the NumericUnit object with the source.
			TableCellInfo value=(TableCellInfo)MemberwiseClone();
			//Clone along value
			value.prefWidth=(NumericUnit)prefWidth.Clone();
			return value;
		}
		#endregion

		#region Override
		/// <summary>
		/// Each side is a separate bit, so sides can be combined; Left together with Top gives 0x5.
		/// </summary>
		internal enum OverrideMask
		{
			Left=0x1,
			Right=0x2,
			Top=0x4,
			Bottom=0x8
		}
		#endregion
	}

	/// <summary>
	/// Border style codes run from 0 to 24, one integer per style, with no gaps.
	/// </summary>
	internal class BorderConstants
	{
		internal const int BORDERSTYLE_SINGLETH				=	0;
		internal const int BORDERSTYLE_DOUBLETH				=	1;
		internal const int BORDERSTYLE_SHADOWED				=	2;
		internal const int BORDERSTYLE_DOUBLE				=	3;
		internal const int BORDERSTYLE_DOTTED				=	4;
		internal const int BORDERSTYLE_DASHED				=	5;
		internal const int BORDERSTYLE_HAIR					=	6;
		internal const int BORDERSTYLE_DASHSMALL			=	7;
		internal const int BORDERSTYLE_DOTDASH				=	8;
		internal const int BORDERSTYLE_DOTDOTDASH			=	9;
		internal const int BORDERSTYLE_TRIPLE				=	10;
		internal const int BORDERSTYLE_THICKTHIN			=	11;
		internal const int BORDERSTYLE_THINTHICK			=	12;
		internal const int BORDERSTYLE_THINTHICKTHIN		=	13;
		internal const int BORDERSTYLE_THICKTHIN_M			=	14;
		internal const int BORDERSTYLE_THINTHICK_M			=	15;
		internal const int BORDERSTYLE_THINTHICKTHIN_M		=	16;
		internal const int BORDERSTYLE_THICKTHIN_L			=	17;
		internal const int BORDERSTYLE_THINTHICK_L			=	18;
		internal const int BORDERSTYLE_THINTHICKTHIN_L		=	19;
		internal const int BORDERSTYLE_WAVY					=	20;
		internal const int BORDERSTYLE_DOUBLEWAVY			=	21;
		internal const int BORDERSTYLE_STRIPED				=	22;
		internal const int BORDERSTYLE_EMBOSS				=	23;
		internal const int BORDERSTYLE_ENGRAVE				=	24;
	}

	internal class WPBorderWidth
	{
		#region Internal Data Members
		/// <summary>
		/// Each side starts at -0.001 rather than zero, so a side that was never assigned reads
		/// back as that small negative value.
		/// </summary>
		private float top		=-0.001f;
		private float bottom	=-0.001f;
		private float left		=-0.001f;
		private float right		=-0.001f;
		#endregion

		public override string ToString()
		{
			// Invariant culture keeps the decimal separator a period whatever the current culture
			// is.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture,"Top: {0} Left: {1} Bottom: {2} Right: {3}",Top,Left,Bottom,Right);
		}

		/// <summary>
		/// Copies the four sides one by one from the margins object.
		/// </summary>
		internal void ConvertFromBorderMargins(BorderMargins margins)
		{
			Top		=margins.Top;
			Left	=margins.Left;
			Bottom	=margins.Bottom;
			Right	=margins.Right;
		}

		/// <summary>
		/// Gives all four sides the same width, for example 0.5 on each.
		/// </summary>
		internal void SetAll(float borderWidth)
		{
			Top		=borderWidth;
			Left	=borderWidth;
			Bottom	=borderWidth;
			Right	=borderWidth;
		}

		#region Properties
		internal float Top
		{
			get {return top;}
			set {top=value;}
		}

		internal float Left
		{
			get {return left;}
			set {left=value;}
		}

		internal float Bottom
		{
			get {return bottom;}
			set {bottom=value;}
		}

		internal float Right
		{
			get {return right;}
			set {right=value;}
		}
		#endregion
	}

	internal class TableConstant
	{
		/// <summary>
		/// A small constant of 0.00001.
		/// </summary>
		public const float FLOATERROR	=	1e-05f;
	}

}
