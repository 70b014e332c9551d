/*
 * Models a connector line. The constructors turn a begin point and an end point into a bounding
 * box plus flip flags, and the shape converts to and from an AnchoredShape whose Connector part is
 * a ShapeConnector. CreateModelExtras passes the connector style and segment count to
 * GetConnectorPreset, and ApplyModelExtras derives both again from the written layout through
 * AutoShapeGeometryMap. The model field keeps the last ShapeConnector applied: writes with
 * isValuesOnly true fill that same instance, while false works on its Clone results. Copying to
 * another sheet is a Create/Apply round trip.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ConnectorShape : ShapeBase
	{
		/// <summary>
		/// Style and connection data for the connector; Initialize replaces it, and
		/// ApplyModelExtras fills it again through ApplyLine.
		/// </summary>
		private ConnectorConnections connectorFormat;
		/// <summary>
		/// Last ShapeConnector given to ApplyModelExtras; it stays null for connectors built from
		/// points until one is applied, and the Create methods then start from new objects.
		/// </summary>
		private ShapeConnector model;
		/// <summary>
		/// 2 for most styles and 3 for Curve and Elbow (see GetSegmentCount); together with the
		/// style it selects the geometry preset.
		/// </summary>
		private int segmentCount = 2;

		public override ConnectorConnections ConnectorFormat => connectorFormat;

		public int Extension => segmentCount;

		public ShapeConnector IsFullSheet => model;

		public override bool Connector => true;

		public override ShapeType Type => ShapeType.AutoShape;

		public override bool IsFlippedHorizontal => FlipHorizontal;

		public override bool IsFlippedVertical => FlipVertical;

		public ConnectorShape(DrawingContext sheet)
			: base(sheet)
		{
			connectorFormat = new ConnectorConnections(sheet, this);
		}

		/// <summary>
		/// The base box is the normalized rectangle of the two points. Begin (100, 50) and end (40,
		/// 80) give left 40, top 50, width 60 and height 30. Initialize then sets FlipHorizontal
		/// because 100 &gt; 40, and leaves FlipVertical off because 50 &lt; 80.
		/// </summary>
		public ConnectorShape(DrawingContext sheet, string name, ConnectorType type, double beginX, double beginY, double endX, double endY)
			: base(sheet, name, Math.Min(beginX, endX), Math.Min(beginY, endY), Math.Abs(beginX - endX), Math.Abs(beginY - endY))
		{
			Initialize(sheet, type, beginX, beginY, endX, endY);
		}

		public ConnectorShape(DrawingContext sheet, ChartObject chart, string name, ConnectorType type, double beginX, double beginY, double endX, double endY, bool isUserShape)
			: base(sheet, chart, name, Math.Min(beginX, endX), Math.Min(beginY, endY), Math.Abs(beginX - endX), Math.Abs(beginY - endY), isUserShape)
		{
			Initialize(sheet, type, beginX, beginY, endX, endY);
		}

		/// <summary>
		/// The flip flags keep the direction that the normalized box loses. connectorFormat has to
		/// exist before Style is assigned, because the ConnectorFormat property returns that field.
		/// </summary>
		private void Initialize(DrawingContext sheet, ConnectorType type, double beginX, double beginY, double endX, double endY)
		{
			if (beginX > endX)
			{
				FlipHorizontal = true;
			}

			if (beginY > endY)
			{
				FlipVertical = true;
			}

			connectorFormat = new ConnectorConnections(sheet, this);
			ConnectorFormat.Style = type;
			ApplyDefaultLine();
			segmentCount = GetSegmentCount(type);
		}

		/// <summary>
		/// A duplicate name throws an ArgumentException whose message names the "connector" kind,
		/// the name and the sheet.
		/// </summary>
		protected override void ValidateUniqueName(string value)
		{
			if (!IsNameAvailable(value))
			{
				throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionInvalidArgumentDuplicateName2, "connector", value, Sheet.Name));
			}
		}

		/// <summary>
		/// Builds the base anchored model first, then attaches the ShapeConnector from
		/// CreateModelExtras and the locks; isValuesOnly is passed to each call.
		/// </summary>
		public override AnchoredShape Create(WorkbookContext3 context, bool isValuesOnly = true)
		{
			AnchoredShape shape = base.Create(context, isValuesOnly);
			shape.Connector = CreateModelExtras(context, isValuesOnly) as ShapeConnector;
			shape.Visibility = CreateLocks(isValuesOnly);
			return shape;
		}

		/// <summary>
		/// Base state is applied first, then the connector part, which also replaces model with
		/// shape.Connector.
		/// </summary>
		public override void Apply(AnchoredShape shape, WorkbookContext3 context)
		{
			base.Apply(shape, context);
			ApplyModelExtras(shape.Connector, context);
		}

		/// <summary>
		/// With isValuesOnly true, the stored line and its non-visual options are written directly.
		/// With false, the Clone and DeepClone results are written instead. Any missing part starts
		/// as a new object.
		/// </summary>
		private ShapeLine CreateLine(WorkbookContext3 context, bool isValuesOnly = true)
		{
			ShapeLine line = null;
			if (model != null && model.Line != null)
			{
				line = isValuesOnly ? model.Line : model.Line.Clone();
			}
			else
			{
				line = new ShapeLine();
			}

			ImageOptions options = null;
			if (model != null && model.Line != null && model.Line.Line != null)
			{
				options = isValuesOnly ? model.Line.Line : model.Line.Line.DeepClone();
			}
			else
			{
				options = new ImageOptions();
			}

			line.Line = WriteNonVisualProperties(options);
			line.LineBody = ConnectorFormat.Create(context, isValuesOnly);
			return line;
		}

		private void ApplyLine(ShapeLine line, WorkbookContext3 context)
		{
			ApplyNonVisualProperties(line.Line);
			connectorFormat.Apply(line.LineBody, context);
		}

		/// <summary>
		/// model is assigned first, so later Create calls build on this connector. Style and
		/// segment count are derived from LayoutInfo.PlotOptions.Range through
		/// AutoShapeGeometryMap.
		/// </summary>
		internal override void ApplyModelExtras(ShapeBase3 shapeModel, WorkbookContext3 context)
		{
			model = shapeModel as ShapeConnector;
			ShapeConnector connector = (ShapeConnector)shapeModel;
			ApplyLine(connector.Line, context);
			ApplyStyleReference(connector.Layout, context);
			ApplyShapeProperties(connector.LayoutInfo, context);
			connectorFormat.Style = AutoShapeGeometryMap.GetConnectorType(connector.LayoutInfo.PlotOptions.Range);
			segmentCount = AutoShapeGeometryMap.GetConnectorSegmentCount(connector.LayoutInfo.PlotOptions.Range);
		}

		/// <summary>
		/// Uses the same reuse-or-clone rule as CreateLine for the connector and its LayoutInfo.
		/// ApplyFlip runs after WriteShapeProperties, so the flags land on the LayoutInfo that is
		/// returned.
		/// </summary>
		internal override ShapeBase3 CreateModelExtras(WorkbookContext3 context, bool isValuesOnly = true)
		{
			ShapeConnector connector = null;
			if (model != null)
			{
				connector = isValuesOnly ? model : model.Clone();
			}
			else
			{
				connector = new ShapeConnector();
			}

			connector.Line = CreateLine(context, isValuesOnly);

			ChartOptions3 properties = null;
			if (model != null && model.LayoutInfo != null)
			{
				properties = isValuesOnly ? model.LayoutInfo : model.LayoutInfo.Clone();
			}
			else
			{
				properties = new ChartOptions3();
			}

			connector.LayoutInfo = WriteShapeProperties(AutoShapeGeometryMap.GetConnectorPreset(ConnectorFormat.Style, segmentCount), properties, context, true, isValuesOnly);
			ApplyFlip(connector.LayoutInfo.Title);
			connector.Layout = CreateStyleModel(context, isValuesOnly);
			return connector;
		}

		/// <summary>
		/// HeadEnabled carries FlipHorizontal and TailEnabled carries FlipVertical.
		/// </summary>
		private void ApplyFlip(LineEndSettings settings)
		{
			settings.HeadEnabled = FlipHorizontal;
			settings.TailEnabled = FlipVertical;
		}

		private NameValueList CreateAdjustments()
		{
			NameValueList adjustments = new NameValueList();
			if (ConnectorFormat.Style == ConnectorType.Curve || ConnectorFormat.Style == ConnectorType.Elbow)
			{
				adjustments.Items = new List<NameValuePair>
				{
					new NameValuePair { Name = "adj1", Value = "val 1799992" }
				};
			}

			return adjustments;
		}

		public override ShapeTextStyle CreateThemeModel()
		{
			return new ShapeTextStyle { BodyProperties = GridlineType.minor };
		}

		private int GetSegmentCount(ConnectorType type)
		{
			if (type == ConnectorType.Curve || type == ConnectorType.Elbow)
			{
				return 3;
			}

			return 2;
		}

		/// <summary>
		/// Called only from Initialize, so only connectors built from points get the Accent1 theme
		/// color and a weight of 0.5.
		/// </summary>
		private void ApplyDefaultLine()
		{
			Line.Color.ObjectThemeColor = ThemeColor.Accent1;
			Line.Weight = 0.5;
			Line.PatternColor.RGB = (System.Drawing.Color)Color2.b(16777215);
		}

		/// <summary>
		/// Reapplies the stored line body only when model, its Line and its LineBody all exist;
		/// otherwise it does nothing.
		/// </summary>
		internal void ApplyConnectorFormat(WorkbookContext3 context)
		{
			if (model != null && model.Line != null && model.Line.LineBody != null)
			{
				connectorFormat.Apply(model.Line.LineBody, context);
			}
		}

		protected override TextStyleSettings CreateStyleReference()
		{
			return new TextStyleSettings(this, 0, 1, 0);
		}

		/// <summary>
		/// Returns an empty connector on the target sheet; row and column play no part.
		/// </summary>
		internal override ShapeBase CreateClone(DrawingContext sheet, int row = 0, int column = 0)
		{
			return new ConnectorShape(sheet);
		}

		/// <summary>
		/// Serializes this shape with isValuesOnly false, so its own stored model is not written
		/// directly. The result is applied to a new connector using the target sheet's workbook.
		/// </summary>
		public override ShapeBase CreateOnSheet(DrawingContext sheet)
		{
			ConnectorShape shape = new ConnectorShape(sheet);
			AnchoredShape data = Create(OwnerWorksheet.Workbook, false);
			shape.Apply(data, sheet.Workbook);
			return shape;
		}

		/// <summary>
		/// Renames only when the sheet has a shape collection and that collection already finds a
		/// shape with this name. The new name comes from NextConnectorName for the current style.
		/// </summary>
		internal override void OnCloned()
		{
			ShapeCollection2 shapes = Sheet.Shapes;
			if (shapes == null)
			{
				return;
			}

			if (shapes.FindShapeByName(ShapeName) == null)
			{
				return;
			}

			RenameShape(shapes.NextConnectorName(ConnectorFormat.Style));
		}
	}
}
