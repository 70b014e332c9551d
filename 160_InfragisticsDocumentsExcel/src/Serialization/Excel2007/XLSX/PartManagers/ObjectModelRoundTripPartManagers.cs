using System;
using System.IO;
using Infragistics.Documents.Core;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

// The part managers of the workbook's parts that the object model does not read: each part is
// kept as its bytes (RoundTripControlData) when a package is read, and written back from them.
// Each kind names its content type, relationship type and part name (ECMA-376 Part 1, and the
// Office extensions for ActiveX controls, ChartEx, chart colour styles and slicers).
namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
	/// <summary>Reads a part into its bytes and writes the bytes back.</summary>
	internal static class RoundTripDataPartManager
	{
		internal static RoundTripControlData Load(ObjectModelExcelDocumentManager documentManager, Stream partStream, string contentType)
		{
			using (MemoryStream data = new MemoryStream())
			{
				partStream.CopyTo(data);
				return new RoundTripControlData(contentType, data.ToArray());
			}
		}

		/// <summary>Writes the part's bytes; with asWorkItem the writing waits until the work item runs.</summary>
		internal static WorkItem Save(RoundTripControlData data, ObjectModelExcelDocumentManager documentManager, Stream partStream, bool asWorkItem)
		{
			if (asWorkItem)
				return new WorkItem(() => partStream.Write(data.Data, 0, data.Data.Length));

			partStream.Write(data.Data, 0, data.Data.Length);
			return null;
		}
	}

	/// <summary>A part kept as its bytes: what Load gives is what Save takes as its context.</summary>
	internal abstract class ObjectModelRoundTripPartManagerBase : PartManagerBase
	{
		public override WorkItem<object> Load()
		{
			return WorkItem.FromResult<object>(RoundTripDataPartManager.Load(this.ExcelDocumentManager, this.PartStream, this.ContentType));
		}

		/// <summary>A context that is not RoundTripControlData, including null, writes nothing.</summary>
		public override WorkItem Save(object context)
		{
			RoundTripControlData data = context as RoundTripControlData;
			return data == null ? null : RoundTripDataPartManager.Save(data, this.ExcelDocumentManager, this.PartStream, false);
		}

		public ObjectModelExcelDocumentManager ExcelDocumentManager
		{
			get { return (ObjectModelExcelDocumentManager)this.DocumentManager; }
		}

		public override bool IsSinglePart { get { return false; } }
	}

	/// <summary>The binary persistence of an ActiveX control (xl/activeX/activeXN.bin).</summary>
	internal sealed class ObjectModelActiveXBinaryPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelActiveXBinaryPartManager Instance = new ObjectModelActiveXBinaryPartManager();

		private ObjectModelActiveXBinaryPartManager() { }

		public override string ContentType { get { return "application/vnd.ms-office.activeX"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2006/relationships/activeXControlBinary"; } }

		public override string BasePartName { get { return "/xl/activeX/activeX.bin"; } }
	}

	/// <summary>An ActiveX control of a sheet (xl/activeX/activeXN.xml).</summary>
	internal sealed class ObjectModelActiveXPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelActiveXPartManager Instance = new ObjectModelActiveXPartManager();

		private ObjectModelActiveXPartManager() { }

		public override string ContentType { get { return "application/vnd.ms-office.activeX+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/control"; } }

		public override string BasePartName { get { return "/xl/activeX/activeX.xml"; } }
	}

	/// <summary>
	/// The calculation chain (xl/calcChain.xml): the order Excel last calculated the cells in.
	/// The workbook calculates its formulas from their dependencies, so the part is read and
	/// nothing is kept, and none is written.
	/// </summary>
	internal sealed class ObjectModelCalcChainPartManager : PartManagerBase
	{
		public static readonly ObjectModelCalcChainPartManager Instance = new ObjectModelCalcChainPartManager();

		private ObjectModelCalcChainPartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.calcChain+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/calcChain"; } }

		public override string BasePartName { get { return "/xl/calcChain.xml"; } }
	}

	/// <summary>A chart (xl/charts/chartN.xml).</summary>
	internal sealed class ObjectModelChartPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelChartPartManager Instance = new ObjectModelChartPartManager();

		private ObjectModelChartPartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.drawingml.chart+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart"; } }

		public override string BasePartName { get { return "/xl/charts/chart.xml"; } }
	}

	/// <summary>A chart of the kinds Office 2016 added: waterfall, histogram, treemap and the like (xl/charts/chartExN.xml).</summary>
	internal sealed class ObjectModelChartExPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelChartExPartManager Instance = new ObjectModelChartExPartManager();

		private ObjectModelChartExPartManager() { }

		public override string ContentType { get { return "application/vnd.ms-office.chartex+xml"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2014/relationships/chartEx"; } }

		public override string BasePartName { get { return "/xl/charts/chartEx.xml"; } }
	}

	/// <summary>The colour style of a chart (xl/charts/colorsN.xml).</summary>
	internal sealed class ObjectModelChartColorStylePartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelChartColorStylePartManager Instance = new ObjectModelChartColorStylePartManager();

		private ObjectModelChartColorStylePartManager() { }

		public override string ContentType { get { return "application/vnd.ms-office.chartcolorstyle+xml"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2011/relationships/chartColorStyle"; } }

		public override string BasePartName { get { return "/xl/charts/colors.xml"; } }
	}

	/// <summary>The shapes drawn over a chart (a drawing part of a chart).</summary>
	internal sealed class ObjectModelChartUserShapePartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelChartUserShapePartManager Instance = new ObjectModelChartUserShapePartManager();

		private ObjectModelChartUserShapePartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.drawingml.chartshapes+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chartUserShapes"; } }

		public override string BasePartName { get { return "/xl/drawings/drawing.xml"; } }
	}

	/// <summary>The drawing of a sheet: its shapes, pictures and charts (xl/drawings/drawingN.xml).</summary>
	internal sealed class ObjectModelDrawingPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelDrawingPartManager Instance = new ObjectModelDrawingPartManager();

		private ObjectModelDrawingPartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.drawing+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing"; } }

		public override string BasePartName { get { return "/xl/drawings/drawing.xml"; } }

		/// <summary>
		/// Writes the kept bytes of a drawing; a sheet's shapes are not written in DrawingML (there is
		/// no writer for them here), so for a sheet the part holds an empty drawing, which keeps the
		/// package valid.
		/// </summary>
		public override WorkItem Save(object context)
		{
			if (context is RoundTripControlData)
				return base.Save(context);

			byte[] emptyDrawing = System.Text.Encoding.UTF8.GetBytes(
				"<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><xdr:wsDr xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\" xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\"/>");
			this.PartStream.Write(emptyDrawing, 0, emptyDrawing.Length);
			return null;
		}
	}

	/// <summary>A pivot table of a worksheet (xl/pivotTables/pivotTableN.xml).</summary>
	internal sealed class ObjectModelPivotTablePartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelPivotTablePartManager Instance = new ObjectModelPivotTablePartManager();

		private ObjectModelPivotTablePartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.pivotTable+xml"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/pivotTable"; } }

		public override string BasePartName { get { return "/xl/pivotTables/pivotTable.xml"; } }
	}

	/// <summary>The printer's own settings (DEVMODE) of a sheet (xl/printerSettings/printerSettingsN.bin).</summary>
	internal sealed class ObjectModelPrinterSettingsPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelPrinterSettingsPartManager Instance = new ObjectModelPrinterSettingsPartManager();

		private ObjectModelPrinterSettingsPartManager() { }

		public override string ContentType { get { return "application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings"; } }

		public override string RelationshipType { get { return "http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings"; } }

		public override string BasePartName { get { return "/xl/printerSettings/printerSettings.bin"; } }
	}

	/// <summary>The cache of a slicer: the field it filters and its items (xl/slicerCaches/slicerCacheN.xml).</summary>
	internal sealed class ObjectModelSlicerCachePartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelSlicerCachePartManager Instance = new ObjectModelSlicerCachePartManager();

		private ObjectModelSlicerCachePartManager() { }

		public override string ContentType { get { return "application/vnd.ms-excel.slicerCache+xml"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2007/relationships/slicerCache"; } }

		public override string BasePartName { get { return "/xl/slicerCaches/slicerCache.xml"; } }
	}

	/// <summary>The slicers of a worksheet (xl/slicers/slicerN.xml).</summary>
	internal sealed class ObjectModelSlicerPartManager : ObjectModelRoundTripPartManagerBase
	{
		public static readonly ObjectModelSlicerPartManager Instance = new ObjectModelSlicerPartManager();

		private ObjectModelSlicerPartManager() { }

		public override string ContentType { get { return "application/vnd.ms-excel.slicer+xml"; } }

		public override string RelationshipType { get { return "http://schemas.microsoft.com/office/2007/relationships/slicer"; } }

		public override string BasePartName { get { return "/xl/slicers/slicer.xml"; } }
	}
}
