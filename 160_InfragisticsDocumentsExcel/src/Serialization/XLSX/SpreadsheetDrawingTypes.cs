using System;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
	/// <summary>How a shape of a drawing moves and sizes with the cells under it (ST_EditAs).</summary>
	internal enum ST_EditAs
	{
		TwoCell,
		OneCell,
		Absolute,
	}

	/// <summary>A positive coordinate in EMUs (ST_PositiveCoordinate).</summary>
	internal struct ST_PositiveCoordinate
	{
		private readonly long value;

		internal ST_PositiveCoordinate(long value)
		{
			this.value = value;
		}

		public static implicit operator long(ST_PositiveCoordinate coordinate)
		{
			return coordinate.value;
		}

		public override string ToString()
		{
			return this.value.ToString(CultureInfo.InvariantCulture);
		}
	}

	/// <summary>What a shape of a drawing keeps of its sheet: locked with it, printed with it (CT_AnchorClientData).</summary>
	internal sealed class CT_AnchorClientData
	{
		public bool FLocksWithSheet { get; set; }

		public bool FPrintsWithSheet { get; set; }
	}

	/// <summary>The place of a shape on a sheet's drawing (EG_Anchor).</summary>
	internal abstract class EG_Anchor
	{
		public CT_AnchorClientData ClientData { get; set; }
	}

	/// <summary>A cell and the offset in it, in EMUs (CT_Marker).</summary>
	internal sealed class CT_Marker
	{
		public int Col { get; set; }

		public ST_Coordinate ColOff { get; set; }

		public int Row { get; set; }

		public ST_Coordinate RowOff { get; set; }
	}

	/// <summary>A shape from one cell to another (CT_TwoCellAnchor).</summary>
	internal sealed class CT_TwoCellAnchor : EG_Anchor
	{
		public ST_EditAs EditAs { get; set; }

		public CT_Marker From { get; set; }

		public CT_Marker To { get; set; }
	}

	/// <summary>A shape from a cell with a size (CT_OneCellAnchor).</summary>
	internal sealed class CT_OneCellAnchor : EG_Anchor
	{
		public CT_Marker From { get; set; }

		public CT_PositiveSize2D Ext { get; set; }
	}

	/// <summary>A shape at a position with a size (CT_AbsoluteAnchor).</summary>
	internal sealed class CT_AbsoluteAnchor : EG_Anchor
	{
		public CT_Point2D Pos { get; set; }

		public CT_PositiveSize2D Ext { get; set; }
	}

	/// <summary>
	/// The SpreadsheetML drawing namespace (xdr): the reading of the anchor elements of a
	/// drawing part. A read method gives the element's attributes or text, with the schema's
	/// defaults for those it lacks.
	/// </summary>
	internal static class DrawingMLSpreadsheetDrawing
	{
		private static string Attribute(XmlPartManagerBase partManager, string name)
		{
			foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
			{
				if (attribute.AttributeName.LocalName == name && string.IsNullOrEmpty(attribute.AttributeName.NamespaceUri))
					return attribute.Value;
			}
			return null;
		}

		private static long Long(string value)
		{
			return long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		private static bool Bool(XmlPartManagerBase partManager, string name, bool defaultValue)
		{
			string value = Attribute(partManager, name);
			return value == null ? defaultValue : value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		internal static void ReadClientDataElement(XmlPartManagerBase partManager, out bool fLocksWithSheet, out bool fPrintsWithSheet)
		{
			fLocksWithSheet = Bool(partManager, "fLocksWithSheet", true);
			fPrintsWithSheet = Bool(partManager, "fPrintsWithSheet", true);
		}

		internal static void ReadColElement(XmlPartManagerBase partManager, out int col)
		{
			col = (int)Long(partManager.XmlReadManager.ReadElementText());
		}

		internal static void ReadRowElement(XmlPartManagerBase partManager, out int row)
		{
			row = (int)Long(partManager.XmlReadManager.ReadElementText());
		}

		internal static void ReadColOffElement(XmlPartManagerBase partManager, ref ST_Coordinate colOff)
		{
			colOff = ST_Coordinate.Parse(partManager.XmlReadManager.ReadElementText());
		}

		internal static void ReadRowOffElement(XmlPartManagerBase partManager, ref ST_Coordinate rowOff)
		{
			rowOff = ST_Coordinate.Parse(partManager.XmlReadManager.ReadElementText());
		}

		internal static void ReadExtElement(XmlPartManagerBase partManager, ref ST_PositiveCoordinate cx, ref ST_PositiveCoordinate cy)
		{
			cx = new ST_PositiveCoordinate(Long(Attribute(partManager, "cx")));
			cy = new ST_PositiveCoordinate(Long(Attribute(partManager, "cy")));
		}

		internal static void ReadPosElement(XmlPartManagerBase partManager, ref ST_Coordinate x, ref ST_Coordinate y)
		{
			x = ST_Coordinate.Parse(Attribute(partManager, "x"));
			y = ST_Coordinate.Parse(Attribute(partManager, "y"));
		}

		internal static void ReadTwoCellAnchorElement(XmlPartManagerBase partManager, ref ST_EditAs editAs)
		{
			string value = Attribute(partManager, "editAs");
			if (value == "oneCell")
				editAs = ST_EditAs.OneCell;
			else if (value == "absolute")
				editAs = ST_EditAs.Absolute;
			else
				editAs = ST_EditAs.TwoCell;
		}
	}
}
