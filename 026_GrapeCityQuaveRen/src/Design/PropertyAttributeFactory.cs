/*
 * Builds a static lookup of design-time attributes keyed by a component type and a property name,
 * and serves it to a property grid. The attributes are type converters, editors, default values,
 * default length units and expression base types that the model and designer classes do not
 * declare themselves. The static constructor asks the global services for the culture service and,
 * when one is found, runs Initialize once with "cm" or "in" as the unit for lengths that depend on
 * the culture. Initialize calls the Add helpers, and each of them ends in AddPropertyAttribute,
 * which appends to the table. CreateAttributes reads the table later and falls back to a few fixed
 * base types when the exact type has no entry.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Design;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Descriptors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;

namespace GrapeCity.QuaveRen.Design
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;
	using ErrorCorrectionLevel = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.ErrorCorrectionLevel;
	using Mask = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Barcode.Mask;
	using ShapeStyle = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ShapeStyle;

	/// <summary>
	/// Holds only static state; every Add helper ends by writing into AttributeTable, and
	/// CreateAttributes is the only reader.
	/// </summary>
	sealed class PropertyAttributeFactory
	{
		/// <summary>
		/// Sets only the first allocation of AttributeTable; Hashtable grows past this when more
		/// keys are registered.
		/// </summary>
		const int DEFAULTCAPACITY = 200;

		/// <summary>
		/// Immutable key pairing a component type with a property name. Keys match only when the
		/// types are equal and the names are equal by ordinal comparison, so "size" and "Size" are
		/// different keys, and a derived type never matches its base type's key.
		/// </summary>
		private sealed class PropertyKey
		{
			private readonly string propertyName;
			private readonly Type componentType;

			/// <summary>
			/// Both arguments must be non-null for the key to work: GetHashCode calls GetHashCode
			/// on each, and Equals calls Equals on componentType.
			/// </summary>
			public PropertyKey( Type componentType, string propertyName )
			{
				this.componentType = componentType;
				this.propertyName = propertyName;
			}

			/// <summary>
			/// XORs the two hashes; equal keys always hash alike because Equals compares exactly
			/// these two fields.
			/// </summary>
			public override int GetHashCode( )
			{
				return propertyName.GetHashCode( ) ^ componentType.GetHashCode( );
			}

			/// <summary>
			/// Only PropertyKey instances reach the typed overload; any other object, including
			/// null, gives false.
			/// </summary>
			public override bool Equals( object obj )
			{
				return obj is PropertyKey && Equals((PropertyKey) obj);
			}

			/// <summary>
			/// A null key gives false; otherwise both the ordinal name test and
			/// componentType.Equals must pass.
			/// </summary>
			bool Equals( PropertyKey key )
			{
				if( key == null )
					return false;

				if( string.CompareOrdinal( key.propertyName, propertyName ) == 0 &&
				    componentType.Equals( key.componentType ) )
				{
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// Maps PropertyKey to Attribute[]. Adding an attribute stores a new, longer array for the
		/// key instead of growing the old one, so arrays handed out earlier by CreateAttributes do
		/// not change when later additions arrive.
		/// </summary>
		static readonly Hashtable AttributeTable;

		static PropertyAttributeFactory( )
		{
			// Created before the service lookup so the field is never null. If Initialize is
			// skipped, CreateAttributes finds no entries and returns empty arrays.
			AttributeTable = new Hashtable( DEFAULTCAPACITY );
			// The as cast gives null when the service is not registered and when the registered
			// object is of another type; in either case this constructor registers nothing.
			DesignerCultureService service = GlobalServices.Instance.GetService(typeof (DesignerCultureService)) as DesignerCultureService;
			if (service != null)
			{
				// IsMetric picks the unit written into DefaultLengthUnitAttribute for every
				// culture-dependent length below. For example, a metric culture makes grid
				// spacing, margins and item sizes default to "cm", and any other culture to "in";
				// lengths registered with a literal "pt" ignore this choice.
				Initialize(service.IsMetric ? "cm" : "in");
			}
		}

		/// <summary>
		/// Registers the built-in attributes. Within one type and property, the order of calls
		/// decides the order of attributes in that key's array, because each call appends; calls
		/// for different keys do not affect each other.
		/// </summary>
		private static void Initialize(string defaultUnit)
		{
			// Passes a default but no base type or unit, so the Report Language entry gets the
			// editor its converter selects, a TypeConverterAttribute and, if that default is
			// non-null, a DefaultValueAttribute.
			AddTypeConverter(typeof (Report), "Language", typeof (LanguageExpressionInfoConverter),
							 DesignerDefaults.Language);
			AddDefaultValue(typeof (Report), "AutoRefresh", DesignerDefaults.AutoRefresh);

			AddDefaultValue(typeof (ReportDesigner), "GridMode", DesignerDefaults.GridMode);
			// The same converter, default and unit are registered for both ReportDesigner and
			// Report, because CreateAttributes has no fallback from either type to the other.
			AddTypeConverter(typeof(ReportDesigner), "GridSpacing", typeof(LengthConverter), DesignerDefaults.GridSpacing, null, defaultUnit);
			AddTypeConverter(typeof (Report), "GridSpacing", typeof (LengthConverter), DesignerDefaults.GridSpacing, null, defaultUnit);
			// A null default with a unit gives a DefaultLengthUnitAttribute and a
			// TypeConverterAttribute but no DefaultValueAttribute, since AddTypeConverter skips
			// null defaults.
			AddTypeConverter(typeof (ReportDesigner), "PageSize", typeof (PageSizeTypeConverter), null, null, defaultUnit);
			AddTypeConverter(typeof (Report), "PageWidth", typeof (LengthConverter), null, null, defaultUnit);
			AddTypeConverter(typeof (Report), "PageHeight", typeof (LengthConverter), null, null, defaultUnit);
			AddDefaultValue(typeof (ReportDesigner), "SnapToGrid", DesignerDefaults.SnapToGrid);
			AddDefaultValue(typeof (ReportDesigner), "SnapToLines", DesignerDefaults.SnapToLines);
			AddDefaultValue(typeof(Report), "CollateBy", DesignerDefaults.CollateBy);

			
			AddTypeConverter(typeof(SectionDesigner), "Size", typeof (SizeRootConverter), null, null, defaultUnit);

			// DesignMarker Size stays in points whatever unit the culture selected.
			AddTypeConverter(typeof (DesignMarker), "Size", typeof (NullableLengthConverter), null, null, "pt");

			// AddDefaultValue attaches only a DefaultValueAttribute, with no converter, editor or
			// unit.
			AddDefaultValue( typeof( Body ), "Columns", DesignerDefaults.Columns );

			AddTypeConverter( typeof( Body ), "ColumnSpacing", typeof( LengthConverter ), DesignerDefaults.ColumnSpacing, null, defaultUnit );

			// The three-argument overload registers the converter and the editor its type selects,
			// with no default, base type or unit.
			AddTypeConverter(typeof(Query ), "CommandText", typeof(StringExpressionInfoConverter));
			AddTypeConverter(typeof(Query ), "CommandType", typeof(CommandTypeConverter));

			AddTypeConverter(typeof(ConnectionProperties ), "ConnectString", typeof(StringExpressionInfoConverter ));

			// Entries on ReportItem also serve types assignable to ReportItem that lack an entry
			// of their own with the same name, through the ReportItem fallback in
			// CreateAttributes.
			AddTypeConverter(typeof (ReportItem ), "ToolTip", typeof(StringExpressionInfoConverter ));
			AddTypeConverter(typeof (ReportItem ), "Label", typeof(FieldsListVariantExpressionInfoConverter ));
			AddTypeConverter(typeof (ReportItem ), "Bookmark", typeof(FieldsListStringExpressionInfoConverter ));
			AddTypeConverter(typeof (ReportItem ), "RepeatWith", typeof(RepeatWithConverter ));

			// ReportItemDesigner is the first fallback tried in CreateAttributes, so these
			// Location and Size entries apply to any type assignable to ReportItemDesigner that
			// has no Location or Size key of its own.
			AddTypeConverter(typeof(ReportItemDesigner ), "Location", typeof(PositionRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(ReportItemDesigner ), "Size", typeof(SizeRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof (DesignAction), "Hyperlink", typeof(StringExpressionInfoConverter));
			
			AddTypeConverter(typeof (DesignAction), "BookmarkLink", typeof(StringExpressionInfoConverter));
			AddTypeConverter(typeof (DesignAction), "ReportName", typeof(ReportNameTypeConverter));
			

			AddTypeConverter(typeof (ReportItem ), "Action", typeof(ActionRootConverter ));

			AddTypeConverter(typeof(TextBoxDesigner ), "Value", typeof(FieldsListVariantExpressionInfoConverter ));

			AddTypeConverter(typeof (CheckBox), "Text", typeof(FieldsListVariantExpressionInfoConverter ));
			AddTypeConverter(typeof (CheckBox), "Value", typeof(FieldsListVariantExpressionInfoConverter ));
			// Only Checked passes a default here, so it alone among the CheckBox entries gets a
			// DefaultValueAttribute.
			AddTypeConverter( typeof( CheckBox ), "Checked", typeof( BooleanExpressionInfoConverter ), DesignerDefaults.Checked );
			AddDefaultValue(typeof (TextBox), "CanGrow", DesignerDefaults.CanGrow);
			AddDefaultValue(typeof (TextBox), "CanShrink", DesignerDefaults.CanShrink);
			AddTypeConverter(typeof(TextBoxDesigner ), "UserSort", typeof(UserSortRootConverter ));
			AddTypeConverter(typeof (DesignUserSort), "SortExpression", typeof(FieldsListVariantExpressionInfoConverter));
			AddTypeConverter(typeof (DesignUserSort), "SortExpressionScope", typeof(SortExpressionScopeConverter));
			AddTypeConverter(typeof (DesignUserSort), "SortTarget", typeof(SortTargetConverter));

			AddTypeConverter(typeof (ToggleImage), "InitialState", typeof(BooleanExpressionInfoConverter));

			AddTypeConverter(typeof(Visibility ), "ToggleItem", typeof(ToggleItemConverter ));
			AddTypeConverter(typeof (Visibility), "Hidden", typeof(BooleanExpressionInfoConverter));

			// Registered on the interface so CreateAttributes can return it as the last fallback
			// for any IComponent type that has no more specific Visibility entry. TableColumn gets
			// the same converter through its own exact key.
			AddTypeConverter(typeof(IComponent ), "Visibility", typeof(VisibilityRootConverter ));
			AddTypeConverter(typeof (PageReportModel.TableColumn), "Visibility", typeof(VisibilityRootConverter));

			// The extra type argument becomes an ExpressionBaseTypeAttribute for
			// InitialToggleStateValue, added to the array before the editor and converter
			// attributes.
			AddTypeConverter(typeof (TextBoxDesigner), "InitialToggleState", typeof(EnumExpressionInfoConverter),
			                 DesignerDefaults.TextBoxInitialToggleState, typeof (TextBoxDesigner.InitialToggleStateValue));


			// ContentAlignment is the base type here while the converter is EnumConverter, so the
			// property carries an ExpressionBaseTypeAttribute and a boxed
			// ContentAlignment.MiddleLeft default, with no unit.
			AddTypeConverter(typeof(CheckBox ), "CheckAlignment", typeof(EnumConverter), ContentAlignment.MiddleLeft, typeof(ContentAlignment ));

			AddTypeConverter(typeof (ReportItem ), "NoRows", typeof(StringExpressionInfoConverter ));
			// Grouping Label and Parent are separate keys from the ReportItem Label above, because
			// Grouping entries are looked up by their own type.
			AddTypeConverter(typeof(Grouping ), "Label", typeof(FieldsListStringExpressionInfoConverter ));
			AddTypeConverter(typeof(Grouping ), "Parent", typeof(FieldsListVariantExpressionInfoConverter ));

			AddTypeConverter(typeof(SortBy ), "SortExpression", typeof(VariantExpressionInfoConverter ));

			AddTypeConverter(typeof(StaticMember ), "Label", typeof(VariantExpressionInfoConverter ));

			AddTypeConverter(typeof (Title), "Caption", typeof(StringExpressionInfoConverter ));


			AddTypeConverter(typeof(DataValue ), "Value", typeof(VariantExpressionInfoConverter ));

			AddTypeConverter(typeof(DataLabel ), "Value", typeof(VariantExpressionInfoConverter ));

			// Corner radii use points whatever the culture. Only Default passes a default; the
			// four corners pass null, so they get no DefaultValueAttribute.
			AddTypeConverter(typeof (DesignRoundingRadius), "Default", typeof(LengthExpressionInfoConverter),
							 DesignerDefaults.DefaultRoundingRadius, null, "pt");

			AddTypeConverter(typeof (DesignRoundingRadius), "TopLeft", typeof(NullableLengthExpressionInfoConverter ), null, null, "pt");
			AddTypeConverter(typeof (DesignRoundingRadius), "TopRight", typeof(NullableLengthExpressionInfoConverter ), null, null, "pt");
			AddTypeConverter(typeof (DesignRoundingRadius), "BottomLeft", typeof(NullableLengthExpressionInfoConverter ), null, null, "pt");
			AddTypeConverter(typeof (DesignRoundingRadius), "BottomRight", typeof(NullableLengthExpressionInfoConverter ), null, null, "pt");

			// Each designer gets its own DesignRoundingRadius instance as its default.
			// RoundingRadiusRootConverter hits the branch in AddTypeConverter that attaches
			// ExpressionInfoUITypeEditor.
			AddTypeConverter(typeof(RectangleDesigner ), "RoundingRadius", typeof(RoundingRadiusRootConverter ),
			                 new DesignRoundingRadius(DesignerDefaults.DefaultRoundingRadius), null, "pt");

			AddTypeConverter(typeof(ShapeDesigner ), "RoundingRadius", typeof(RoundingRadiusRootConverter ),
			                 new DesignRoundingRadius(DesignerDefaults.DefaultRoundingRadius), null, "pt");
			// The enum type passed last becomes the ExpressionBaseTypeAttribute, and no unit is
			// added because this overload forwards an empty unit.
			AddTypeConverter(typeof(ShapeDesigner ), "ShapeStyle", typeof(EnumExpressionInfoConverter ), DesignerDefaults.DefaultShapeStyle, typeof(ShapeStyle ));

			// ColorExpressionInfoConverter makes AddTypeConverter attach ColorTypeEditor, because
			// the color test comes first among the editor branches.
			AddTypeConverter(typeof(ShapeDesigner ), "BorderColor", typeof(ColorExpressionInfoConverter ), DesignerDefaults.DefaultBorderColor);
			AddTypeConverter(typeof(ShapeDesigner ), "BorderStyle", typeof(EnumExpressionInfoConverter ), DesignerDefaults.DefaultLineBorderStyle, typeof(DdrDesigner.Tools.Enums.LineStyle ));
			AddTypeConverter(typeof(ShapeDesigner ), "BorderWidth", typeof(LengthExpressionInfoConverter ), DesignerDefaults.DefaultBorderWidth, null, "pt");

			// The Image model type and ImageDesigner are separate keys, so each needs its own
			// Value entry.
			AddTypeConverter(typeof(PageReportModel.Image ), "Value", typeof(ReportItemImageValueExpressionInfoConverter ));
			// Added before the AddTypeConverter call for the same key below, so this
			// EditorAttribute comes ahead of whatever attributes that call appends to
			// ImageDesigner Value.
			AddPropertyAttribute(typeof(ImageDesigner), "Value", new EditorAttribute(typeof(ImageValueTypeEditor), typeof(UITypeEditor)));

			AddTypeConverter(typeof(ImageDesigner ), "Value", typeof(ReportItemImageValueExpressionInfoConverter ));

			AddTypeConverter(typeof(ImageDesigner ), "MIMEType", typeof(MimeTypeExpressionInfoConverter ));

			AddTypeConverter(typeof(ImageDesigner ), "HorizontalAlignment", typeof(EnumExpressionInfoConverter ), DesignerDefaults.ImageHorizontalAlignment, typeof(DdrDesigner.Tools.Enums.HorizontalAlign ));

			AddTypeConverter(typeof(ImageDesigner ), "VerticalAlignment", typeof(EnumExpressionInfoConverter ), DesignerDefaults.ImageVerticalAlignment, typeof(DdrDesigner.Tools.Enums.VerticalAlign ));

			AddTypeConverter(typeof(ImageDesigner ), "Sizing", typeof(ImageSizingConverter ));

			// The Image model type gets Sizing and Source defaults only, while ImageDesigner gets
			// the Sizing converter above; these are separate keys and do not merge.
			AddDefaultValue(typeof (PageReportModel.Image), "Sizing", DesignerDefaults.ImageSizing);
			AddDefaultValue(typeof (PageReportModel.Image), "Source", DesignerDefaults.ImageSource);

			// No default or unit, so only the converter and any editor its type selects are
			// stored.
			AddTypeConverter(typeof(DataSource ), "DataSourceReference", typeof(SharedReferenceTypeConverter ));

			AddTypeConverter(typeof(List ), "DataInstanceElementOutput", typeof(DataInstanceElementOutputTypeConverter ), DesignerDefaults.DataInstanceElementOutput);

			AddTypeConverter(typeof(ReportItem ), "DataElementOutput", typeof(DataElementOutputTypeConverter ), DesignerDefaults.DataElementOutput);

			AddTypeConverter(typeof(LineDesigner ), "EndPoint", typeof(DesignEndPointConverter ));

			// LineDesigner reuses the border defaults of ShapeDesigner for its line style, color
			// and width. The width is fixed to points, and the style records its enum as the
			// expression base type.
			AddTypeConverter(typeof(LineDesigner ), "LineStyle", typeof(EnumExpressionInfoConverter ), DesignerDefaults.DefaultLineBorderStyle, typeof(DdrDesigner.Tools.Enums.LineStyle ));

			AddTypeConverter(typeof(LineDesigner ), "LineColor", typeof(ColorExpressionInfoConverter ), DesignerDefaults.DefaultBorderColor
				);

			AddTypeConverter(typeof(LineDesigner ), "LineWidth", typeof(LengthExpressionInfoConverter ), DesignerDefaults.DefaultBorderWidth, null, "pt");

			// Row heights and column widths of each grid-like designer need their own entries,
			// because keys match exact types. All of them use the culture unit and have no
			// default.
			AddTypeConverter(typeof(DdrDesigner.Designers.Table.TableRow ), "Height", typeof(LengthConverter ), null, null, defaultUnit);
			AddTypeConverter(typeof(DdrDesigner.Designers.Matrix.MatrixRow ), "Height", typeof(LengthConverter ), null, null, defaultUnit);
			AddTypeConverter(typeof(TablixRowDescriptor ), "Height", typeof(LengthConverter ), null, null, defaultUnit);

			
			AddTypeConverter(typeof(DdrDesigner.Designers.Table.TableColumn ), "Width", typeof(LengthConverter ), null, null, defaultUnit);
			AddTypeConverter(typeof(DdrDesigner.Designers.Matrix.MatrixColumn ), "Width", typeof(LengthConverter ), null, null, defaultUnit);
			AddTypeConverter(typeof(TablixColumnDescriptor ), "Width", typeof(LengthConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(BandDescriptor ), "Height", typeof(LengthConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(PageReportModel.Container ), "LinkToChild", typeof(LinkToChildConverter ));

			AddTypeConverter(typeof(PageReportModel.Container ), "PageName", typeof(StringExpressionInfoConverter ));

			AddTypeConverter(typeof(Chart ), "PointWidth", typeof(NullableIntegerConverter ));

			// DataSetNameConverter is registered separately for List, Table, Chart, Matrix and
			// DesignFixedLayout, since each is an exact key.
			AddTypeConverter(typeof(List ), "DataSetName", typeof(DataSetNameConverter ));

			AddTypeConverter(typeof(GridColumnDescriptor ), "Width", typeof(LengthConverter ), null, null, defaultUnit);
			AddTypeConverter(typeof(GridRowDescriptor ), "Height", typeof(LengthConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(Table ), "DataSetName", typeof(DataSetNameConverter ));

			AddTypeConverter(typeof(Chart ), "DataSetName", typeof(DataSetNameConverter ));

			AddTypeConverter(typeof(Matrix ), "DataSetName", typeof(DataSetNameConverter ));

			AddTypeConverter(typeof(Subreport ), "PageName", typeof(StringExpressionInfoConverter ));
			AddTypeConverter(typeof(Table ), "PageName", typeof(StringExpressionInfoConverter ));

			AddDefaultValue(typeof(ReportItem), "DataElementOutput", DesignerDefaults.DataElementOutput);
			AddDefaultValue(typeof(ReportItem), "DetailDataElementOutput", DesignerDefaults.DetailDataElementOutput);
			AddDefaultValue(typeof(Matrix), "CellDataElementOutput", DesignerDefaults.CellDataElementOutput);
			AddDefaultValue(typeof(Matrix), "LayoutDirection", DesignerDefaults.LayoutDirection);
			AddDefaultValue(typeof(Matrix), "GroupsBeforeRowHeaders", DesignerDefaults.GroupsBeforeRowHeaders);
			AddDefaultValue(typeof(Report), "DataElementStyle", DesignerDefaults.DataElementStyleReport);
			AddDefaultValue(typeof(TextItem), "DataElementStyle", DesignerDefaults.DataElementStyleTextBox);
			// These ReportItem defaults are repeated below for BandDescriptor and
			// BandedListDesigner as exact keys of their own.
			AddDefaultValue(typeof(ReportItem), "PageBreakAtStart", DesignerDefaults.PageBreakAtStart);
			AddDefaultValue(typeof(ReportItem), "PageBreakAtEnd", DesignerDefaults.PageBreakAtEnd);
			AddDefaultValue(typeof(ReportItem), "KeepTogether", DesignerDefaults.KeepTogether);
			AddDefaultValue(typeof(TableDesigner), "RepeatHeaderOnNewPage", DesignerDefaults.RepeatHeaderOnNewPage);
			AddDefaultValue(typeof(TableDesigner), "RepeatFooterOnNewPage", DesignerDefaults.RepeatFooterOnNewPage);
			AddDefaultValue(typeof(DdrDesigner.Designers.Table.TableRow), "RepeatOnNewPage", DesignerDefaults.RepeatOnNewPage);
			AddDefaultValue(typeof(Subreport), "MergeTransactions", DesignerDefaults.MergeTransactions);
			AddDefaultValue(typeof(Subreport), "SubstituteThemeOnSubreport", DesignerDefaults.SubstituteThemeOnSubreport);
			AddDefaultValue(typeof(Chart), "Palette", DesignerDefaults.Palette);

			// AddPropertyAttribute attaches an editor directly with no converter.
			// FiltersUiTypeEditor is closed over each data region type, so one generic editor
			// class serves Chart, List, Matrix and Table.
			AddPropertyAttribute(typeof(Chart), "ChartCustomPaletteColors", new EditorAttribute(typeof(ChartCustomPaletteColorsUiTypeEditor), typeof (UITypeEditor)));
			AddPropertyAttribute(typeof(Chart), "Filters", new EditorAttribute(typeof(FiltersUiTypeEditor<Chart>), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(List), "Filters", new EditorAttribute(typeof(FiltersUiTypeEditor<List>), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Matrix), "Filters", new EditorAttribute(typeof(FiltersUiTypeEditor<Matrix>), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Table), "Filters", new EditorAttribute(typeof(FiltersUiTypeEditor<Table>), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Report), "ReportParameters", new EditorAttribute(typeof(ReportParametersUiTypeEditor), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Report), "Classes", new EditorAttribute(typeof(ReportClassesUiTypeEditor), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Report), "EmbeddedImages", new EditorAttribute(typeof(ReportImagesUiTypeEditor), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(Report), "CodeModules", new EditorAttribute(typeof(ReportReferencesUiTypeEditor), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(SubreportDesigner), "Parameters", new EditorAttribute(typeof(SubreportParametersUiTypeEditor), typeof(UITypeEditor)));
			AddPropertyAttribute(typeof(SubreportDesigner), "ReportName", new EditorAttribute(typeof(SubreportReportNameTypeEditor), typeof(UITypeEditor)));

			AddDefaultValue(typeof(BandDescriptor), "PageBreakAtStart", DesignerDefaults.PageBreakAtStart);
			AddDefaultValue(typeof(BandDescriptor ), "PageBreakAtEnd", DesignerDefaults.PageBreakAtEnd);
			AddDefaultValue(typeof(BandDescriptor ), "KeepTogether", DesignerDefaults.KeepTogether);
			AddDefaultValue(typeof(BandDescriptor ), "CanGrow", DesignerDefaults.CanGrow);
			AddDefaultValue(typeof(BandDescriptor ), "CanShrink", DesignerDefaults.CanShrink);

			AddDefaultValue(typeof(BandedListDesigner), "PageBreakAtStart", DesignerDefaults.PageBreakAtStart);
			AddDefaultValue(typeof(BandedListDesigner), "PageBreakAtEnd", DesignerDefaults.PageBreakAtEnd);
			AddDefaultValue(typeof(BandedListDesigner), "KeepTogether", DesignerDefaults.KeepTogether);
			AddDefaultValue(typeof(BandedListDesigner), "PreventOrphanedHeader", DesignerDefaults.PreventOrphanedHeader);
			AddDefaultValue(typeof(BandedListDesigner), "PreventOrphanedFooter", DesignerDefaults.PreventOrphanedFooter);
			// The float literal keeps the boxed default a float. A DefaultValueAttribute value is
			// compared with the property value by Equals, which fails between boxed values of
			// different types, for example an int 0 against a float 0.
			AddDefaultValue(typeof(BarcodeDesigner), "NWRatio", 0f);

			AddTypeConverter(typeof(SubreportDesigner ), "OverflowName", typeof(OverflowNameConverter ));

			AddTypeConverter(typeof(BarcodeDesigner ), "Value", typeof(FieldsListStringExpressionInfoConverter ));
			// Registered on both the designer and the component type, since BarcodeComponent is
			// not one of the fallback types in CreateAttributes.
			AddTypeConverter(typeof(BarcodeDesigner ), "Symbology", typeof(SortedEnumConverter ));
			AddTypeConverter(typeof(BarcodeComponent ), "Symbology", typeof(SortedEnumConverter ));

			AddTypeConverter(typeof(BarcodeDesigner ), "InvalidBarcodeText", typeof(FieldsListVariantExpressionInfoConverter ));

			// BarHeight follows the culture unit, while NarrowBarWidth is fixed to points.
			AddTypeConverter(typeof(BarcodeDesigner ), "BarHeight", typeof(NullableLengthConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(BarcodeDesigner ), "NarrowBarWidth", typeof(NullableLengthConverter ), null, null, "pt");

			// Each side of the quiet zone gets its own default. The QuietZone composite default
			// below is built from the same constants, passed in Left, Right, Top, Bottom order.
			AddTypeConverter(typeof(DesignQuietZone ), "Left", typeof(NullableLengthConverter ), BarcodeConstants.QuietZoneDefault, null, defaultUnit);
			AddTypeConverter(typeof(DesignQuietZone ), "Right", typeof(NullableLengthConverter ), BarcodeConstants.QuietZoneDefault, null, defaultUnit);
			AddTypeConverter(typeof(DesignQuietZone ), "Top", typeof(NullableLengthConverter ), BarcodeConstants.QuietZoneTopDefault, null, defaultUnit);
			AddTypeConverter(typeof(DesignQuietZone ), "Bottom", typeof(NullableLengthConverter ), BarcodeConstants.QuietZoneBottomDefault, null, defaultUnit);
			// QuietZoneConverter is not tested by name in AddTypeConverter, so it gets an editor
			// only if it derives from ExpressionInfoConverterBase. The entry otherwise holds the
			// unit, the converter and the composite default.
			AddTypeConverter(typeof(BarcodeDesigner ), "QuietZone", typeof(QuietZoneConverter ),
							 new DesignQuietZone(BarcodeConstants.QuietZoneDefault, BarcodeConstants.QuietZoneDefault,
												 BarcodeConstants.QuietZoneTopDefault, BarcodeConstants.QuietZoneBottomDefault), null, defaultUnit);

			AddTypeConverter(typeof(BarcodeComponent ), "SupplementValue", typeof(FieldsListStringExpressionInfoConverter ));
			AddTypeConverter(typeof (DesignSupplementOptions), "Value", typeof(FieldsListStringExpressionInfoConverter ),
				DesignerDefaults.BarcodeValue);
			AddTypeConverter(typeof (DesignSupplementOptions), "BarHeight", typeof(NullableLengthConverter ),
				DesignerDefaults.BarcodeBarHeight, null, defaultUnit);
			AddTypeConverter(typeof (DesignSupplementOptions), "Spacing", typeof(NullableLengthConverter ),
				DesignerDefaults.SupplementSpacingDefault, null, defaultUnit);
			AddDefaultValue(typeof(DesignSupplementOptions ), "CaptionLocation", BarCodeCaptionPosition.Above);
			// The composite default uses the same values as the per-field DesignSupplementOptions
			// defaults registered just above.
			AddTypeConverter(typeof(BarcodeDesigner ), "SupplementOptions", typeof(SupplementOptionsRootConverter ),
				new DesignSupplementOptions(DesignerDefaults.BarcodeValue, BarCodeCaptionPosition.Above,
											DesignerDefaults.BarcodeBarHeight, DesignerDefaults.SupplementSpacingDefault),
				null, defaultUnit);

			// The composite default and the per-field RowCount default both use 2. This public
			// overload adds no unit.
			AddTypeConverter(typeof(BarcodeDesigner ), "RssExpandedStacked", typeof(RssExpandedStackedOptionsRootConverter ),
				new DesignRssExpandedStackedOptions(2));
			AddDefaultValue(typeof(DesignRssExpandedStackedOptions ), "RowCount", 2);

			AddDefaultValue(typeof(DesignPdf417Options ), "Columns", -1);
			AddDefaultValue(typeof(DesignPdf417Options ), "Rows", -1);
			AddDefaultValue(typeof(DesignPdf417Options ), "ErrorCorrectionLevel", ErrorCorrectionLevel.Level0);
			// Follows the same pattern: per-field DesignPdf417Options defaults, then a root
			// converter whose composite default is built from the same values plus
			// Pdf417Type.Normal.
			AddTypeConverter(typeof(BarcodeDesigner ), "Pdf417Options", typeof(Pdf417OptionsRootConverter ),
				new DesignPdf417Options(-1, -1, ErrorCorrectionLevel.Level0, Pdf417Type.Normal), null, defaultUnit);

			AddDefaultValue(typeof(DesignMicroPdf417Options ), "CompactionMode", SymbolCompactionMode.Auto);
			AddDefaultValue(typeof(DesignMicroPdf417Options ), "Version", SymbolVersion.ColumnPriorAuto);
			AddDefaultValue(typeof(DesignMicroPdf417Options ), "SegmentIndex", 0);
			AddDefaultValue(typeof(DesignMicroPdf417Options ), "SegmentCount", 0);
			AddDefaultValue(typeof(DesignMicroPdf417Options ), "FileID", 0);
			AddTypeConverter(typeof(BarcodeDesigner ), "MicroPDF417Options", typeof(MicroPDF417OptionsRootConverter ),
				new DesignMicroPdf417Options(SymbolCompactionMode.Auto,
											 SymbolVersion.ColumnPriorAuto, 0, 0, 0), null, defaultUnit);

			AddDefaultValue(typeof (DesignGS1CompositeOptions), "Type", CompositeType.None);
			AddDefaultValue(typeof(DesignGS1CompositeOptions ), "Value", string.Empty);
			AddTypeConverter(typeof(BarcodeComponent ), "GS1CompositeValue", typeof(FieldsListStringExpressionInfoConverter ));
			AddTypeConverter(typeof (DesignGS1CompositeOptions), "Value", typeof(FieldsListStringExpressionInfoConverter ),
				DesignerDefaults.BarcodeValue);
			AddTypeConverter(typeof(BarcodeDesigner ), "GS1CompositeOptions", typeof(GS1CompositeOptionsRootConverter ),
				new DesignGS1CompositeOptions(CompositeType.None, (ExpressionInfo)string.Empty), null, defaultUnit);

			// Encoding gets a converter from AddTypeConverter and then a separate
			// DefaultValueAttribute, so its array holds any editor and the converter first and the
			// default last.
			AddDefaultValue(typeof(DesignQRCodeOptions ), "Connection", false);
			AddDefaultValue(typeof(DesignQRCodeOptions ), "ConnectionNumber", 0);
			AddDefaultValue(typeof(DesignQRCodeOptions ), "Version", -1);
			AddDefaultValue(typeof(DesignQRCodeOptions ), "ErrorLevel", ErrorLevel.L);
			AddDefaultValue(typeof(DesignQRCodeOptions ), "Mask", Mask.Auto);
			AddDefaultValue(typeof(DesignQRCodeOptions ), "Model", Model.Model2);
			AddTypeConverter(typeof(DesignQRCodeOptions ), "Encoding", typeof(EncodingTypeConverter ));
			AddDefaultValue(typeof(DesignQRCodeOptions ), "Encoding", BarcodeConstants.BarCodeEncodingDefault);
			AddTypeConverter(typeof(BarcodeDesigner ), "QRCodeOptions", typeof(QRCodeOptionsRootConverter ),
				new DesignQRCodeOptions(false, 0, -1, ErrorLevel.L, Mask.Auto, Model.Model2,
										BarcodeConstants.BarCodeEncodingDefault), null, defaultUnit);

			AddDefaultValue(typeof(DesignMicroQRCodeOptions ), "Version", MicroQRVersion.Auto);
			AddTypeConverter(typeof(DesignMicroQRCodeOptions ), "ErrorLevel", typeof(MicroQRCodeErrorLevelEnumConverter ));
			AddDefaultValue(typeof(DesignMicroQRCodeOptions ), "ErrorLevel", MicroQRErrorLevel.L);
			AddDefaultValue(typeof(DesignMicroQRCodeOptions ), "Mask", MicroQRMask.Auto);
			AddTypeConverter(typeof(DesignMicroQRCodeOptions ), "Encoding", typeof(EncodingTypeConverter ));
			AddDefaultValue(typeof(DesignMicroQRCodeOptions ), "Encoding", BarcodeConstants.BarCodeEncodingDefault);
			AddTypeConverter(typeof(BarcodeDesigner ), "MicroQRCodeOptions", typeof(MicroQRCodeOptionsRootConverter ),
				new DesignMicroQRCodeOptions(MicroQRVersion.Auto, MicroQRErrorLevel.L, MicroQRMask.Auto,
											 BarcodeConstants.BarCodeEncodingDefault), null, defaultUnit);

			AddDefaultValue(typeof(DesignMicroQRCodeOptions ), "Mode", BarCodes.MaxiCodeMode.Mode4);
			AddTypeConverter(typeof(BarcodeDesigner ), "MaxiCodeOptions", typeof(MaxiCodeOptionsRootConverter ),
				new DesignMaxiCodeOptions(BarCodes.MaxiCodeMode.Mode4), null, defaultUnit);

			AddDefaultValue(typeof(DesignEan128Fnc1Options ), "ModuleSize", 0);
			AddDefaultValue(typeof(DesignEan128Fnc1Options ), "BarAdjust", 0);
			AddTypeConverter(typeof(BarcodeDesigner ), "Ean128Fnc1Options", typeof(Ean128Fnc1OptionsRootConverter ),
				new DesignEan128Fnc1Options(96, 0, 0), null, defaultUnit);

			AddDefaultValue(typeof(DesignCode49Options ), "Grouping", false);
			AddDefaultValue(typeof(DesignCode49Options ), "GroupNumber", 0);
			// The DataMatrixOptions root entry is registered before the DesignDataMatrixOptions
			// per-field defaults; that order has no effect, because they are different keys with
			// separate arrays.
			AddTypeConverter(typeof(BarcodeDesigner ), "DataMatrixOptions", typeof(DataMatrixOptionsRootConverter ),
				new DesignDataMatrixOptions(BarCodes.DataMatrixEcc000_140SymbolSize.Auto,
											BarCodes.DataMatrixEcc200EncodingMode.Auto,
											BarCodes.DataMatrixEcc200SymbolSize.SquareAuto,
											BarCodes.DataMatrixEccMode.ECC200,
											0,
											0,
											false,
											BarcodeConstants.BarCodeEncodingDefault), null, defaultUnit);

			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixEcc000_140SymbolSize", BarCodes.DataMatrixEcc000_140SymbolSize.Auto);
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixEcc200EncodingMode", BarCodes.DataMatrixEcc200EncodingMode.Auto);
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixEcc200SymbolSize", BarCodes.DataMatrixEcc200SymbolSize.SquareAuto);
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixEccMode", BarCodes.DataMatrixEccMode.ECC200);
			// The cast boxes a byte instead of an int, which the Equals comparison of default and
			// property value needs, as with NWRatio.
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixFileIdentifier", (byte)0);
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixStructureNumber", 0);
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "DataMatrixStructuredAppend", false);
			AddTypeConverter(typeof(DesignDataMatrixOptions ), "Encoding", typeof(EncodingTypeConverter ));
			AddDefaultValue(typeof(DesignDataMatrixOptions ), "Encoding", BarcodeConstants.BarCodeEncodingDefault);
			AddTypeConverter(typeof(BarcodeDesigner ), "Code49Options", typeof(Code49OptionsRootConverter ),
				new DesignCode49Options(false, 0), null, defaultUnit);

			// DesignEndPoint, DesignPoint and DesignSize reuse the location defaults, and each
			// coordinate gets a unit, a converter and a default.
			AddTypeConverter(typeof(DesignEndPoint ), "Horizontal", typeof(LengthConverter ), DesignerDefaults.LocationLeft, null, defaultUnit);

			AddTypeConverter(typeof(DesignEndPoint ), "Vertical", typeof(LengthConverter ), DesignerDefaults.LocationTop, null, defaultUnit);

			AddTypeConverter(typeof(DesignMargins ), "Left", typeof(LengthConverter ), DesignerDefaults.Margins, null, defaultUnit);
			AddTypeConverter(typeof(DesignMargins ), "Right", typeof(LengthConverter ), DesignerDefaults.Margins, null, defaultUnit);
			AddTypeConverter(typeof(DesignMargins ), "Top", typeof(LengthConverter ), DesignerDefaults.Margins, null, defaultUnit);
			AddTypeConverter(typeof(DesignMargins ), "Bottom", typeof(LengthConverter ), DesignerDefaults.Margins, null, defaultUnit);

			AddTypeConverter(typeof(DesignPoint ), "Left", typeof(LengthConverter ), DesignerDefaults.LocationLeft, null, defaultUnit);
			AddTypeConverter(typeof(DesignPoint ), "Top", typeof(LengthConverter ), DesignerDefaults.LocationTop, null, defaultUnit);

			AddTypeConverter(typeof(DesignSize ), "Width", typeof(LengthConverter ), DesignerDefaults.LocationLeft, null, defaultUnit);
			AddTypeConverter(typeof(DesignSize ), "Height", typeof(LengthConverter ), DesignerDefaults.LocationTop, null, defaultUnit);

			AddDefaultValue(typeof(TableDesigner ), "NewSection", DesignerDefaults.NewSection);
			AddDefaultValue(typeof(MatrixDesigner ), "NewSection", DesignerDefaults.NewSection);
			AddDefaultValue(typeof(ListDesigner ), "NewSection", DesignerDefaults.NewSection);
			AddDefaultValue(typeof(BandedListDesigner ), "NewSection", DesignerDefaults.NewSection);
			AddDefaultValue(typeof(TableDesigner ), "PreventOrphanedFooter", DesignerDefaults.PreventOrphanedFooter);
			// The default is stored as the enum member's name string rather than the enum value,
			// while the enum type itself is recorded as the expression base type.
			AddTypeConverter(typeof(DesignAxis ), "AxisEndCap", typeof(EnumExpressionInfoConverter ),
			                 DdrDesigner.Tools.Enums.AxisEndCap.None.ToString(), typeof (DdrDesigner.Tools.Enums.AxisEndCap));
			// Width and Height share DesignerDefaults.ItemSize as their default.
			AddTypeConverter(typeof(ReportItem ), "Width", typeof(LengthConverter ), DesignerDefaults.ItemSize, null, defaultUnit);
			AddTypeConverter(typeof(ReportItem ), "Height", typeof(LengthConverter ), DesignerDefaults.ItemSize, null, defaultUnit);

			AddTypeConverter(typeof(PageDescriptor ), "PageSize", typeof(SizeRootConverter ), null, null, defaultUnit);

			// FixedLayoutRootConverter selects FixedLayoutUITypeEditor, and the
			// SimpleGroupingConverter entries below select GroupingUITypeEditor, through the
			// branch chain in AddTypeConverter.
			AddTypeConverter(typeof(PageDescriptor ), "FixedLayout", typeof(FixedLayoutRootConverter ));
			AddTypeConverter(typeof(DesignFixedLayout ), "Grouping", typeof(SimpleGroupingConverter ));
			AddTypeConverter(typeof(DesignFixedLayout ), "DataSetName", typeof(DataSetNameConverter ));
			AddTypeConverter(typeof(FixedPage ), "Grouping", typeof(SimpleGroupingConverter ));
			AddDefaultValue(typeof(TableDesigner ), "RepeatToFill", DesignerDefaults.NewSection);
			AddDefaultValue(typeof(DdrDesigner.Designers.Table.TableRow ), "PrintAtBottom", DesignerDefaults.PrintAtBottom);

			// OverflowName and FixedSize are registered once per designer type, each under its own
			// exact key.
			AddTypeConverter(typeof(ListDesigner ), "OverflowName", typeof(OverflowNameConverter ));
			AddTypeConverter(typeof(ListDesigner ), "FixedSize", typeof(SizeRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(TableDesigner ), "OverflowName", typeof(OverflowNameConverter ));
			AddTypeConverter(typeof(TableDesigner ), "FixedSize", typeof(SizeRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(MatrixDesigner ), "OverflowName", typeof(OverflowNameConverter ));
			AddTypeConverter(typeof(MatrixDesigner ), "FixedSize", typeof(SizeRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(BandedListDesigner ), "OverflowName", typeof(OverflowNameConverter ));
			AddTypeConverter(typeof(BandedListDesigner ), "FixedSize", typeof(SizeRootConverter ), null, null, defaultUnit);

			AddTypeConverter(typeof(OverflowPlaceHolderDesigner ), "OverflowName", typeof(OverflowNameConverter ));

			AddDefaultValue(typeof(ReferenceLineDescriptor ), "LineColor", DesignerDefaults.ReferenceLineColor);
			AddDefaultValue(typeof(ReferenceLineDescriptor ), "BorderStyle", DesignerDefaults.ReferenceLineStyle);
			AddDefaultValue(typeof(ReferenceLineDescriptor ), "Width", DesignerDefaults.ReferenceLineWidth);
			// Called directly because ReferenceLineDescriptor Width has a default but no
			// converter; only a DefaultLengthUnitAttribute for points is attached.
			AddDefaultLengthUnit(typeof(ReferenceLineDescriptor ), "Width", "pt");

			AddDefaultValue(typeof(AxisLineDesciptor ), "AxisColor", DesignerDefaults.AxisLineColor);
			AddDefaultValue(typeof(AxisLineDesciptor ), "BorderStyle", DesignerDefaults.AxisLineStyle);
		}

		/// <summary>
		/// Stores defaultValue as given in a DefaultValueAttribute. Its boxed type must match the
		/// property's type for Equals comparisons to succeed.
		/// </summary>
		private static void AddDefaultValue(Type componentType, string propertyName, object defaultValue)
		{
			AddPropertyAttribute(componentType, propertyName, new DefaultValueAttribute(defaultValue));
		}

		/// <summary>
		/// Public entry point that lets code outside this class register a converter and an
		/// optional default. Any such call triggers the static constructor first, so the built-in
		/// entries are already present and new attributes are appended after them. No base type or
		/// unit is added.
		/// </summary>
		public static void AddTypeConverter(Type componentType, string propertyName, Type typeConverterType, object defaultValue)
		{
			AddTypeConverter(componentType, propertyName, typeConverterType, defaultValue, null);
		}

		/// <summary>
		/// Registers a converter only, with no default, base type or unit.
		/// </summary>
		private static void AddTypeConverter(Type componentType, string propertyName, Type typeConverterType)
		{
			AddTypeConverter(componentType, propertyName, typeConverterType, null, null);
		}

		/// <summary>
		/// Passes string.Empty as the unit, which the full overload treats as no unit because it
		/// tests with IsNullOrEmpty.
		/// </summary>
		private static void AddTypeConverter(Type componentType, string propertyName, Type typeConverterType, object defaultValue, Type expressionInfoBaseType)
		{
			AddTypeConverter(componentType, propertyName, typeConverterType, defaultValue, expressionInfoBaseType, string.Empty);
		}

		/// <summary>
		/// Appends, in this fixed order: an ExpressionBaseTypeAttribute when a base type is given,
		/// a DefaultLengthUnitAttribute when the unit is non-empty, at most one EditorAttribute
		/// chosen by the branch chain, the TypeConverterAttribute, and a DefaultValueAttribute when
		/// the default is non-null. For example, DesignFixedLayout Grouping with
		/// SimpleGroupingConverter and no default stores the GroupingUITypeEditor attribute and
		/// then the converter attribute. typeConverterType must be non-null: unless the name is
		/// "Format", the chain calls IsSubclassOf on it.
		/// </summary>
		private static void AddTypeConverter(Type componentType, string propertyName, Type typeConverterType, object defaultValue, Type expressionInfoBaseType, string unitDefaultType)
		{
			
			if (expressionInfoBaseType != null)
			{
				AddPropertyAttribute(componentType, propertyName, new ExpressionBaseTypeAttribute(expressionInfoBaseType));
			}
			

			if (!string.IsNullOrEmpty(unitDefaultType))
			{
				AddDefaultLengthUnit(componentType, propertyName, unitDefaultType);
			}

			// Only the first matching branch adds an editor, so order matters. The color tests and
			// the "Format" name test run before the general ExpressionInfoConverterBase test and
			// win for any converter that would also match it. A property named "Format" gets
			// FormatUITypeEditor whatever its converter, unless that converter is one of the color
			// converters.
			if (typeConverterType == typeof(ColorExpressionInfoConverter) ||
				typeConverterType == typeof(BorderColorRootConverter) ||
				typeConverterType == typeof(NullableColorExpressionInfoConverter))
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(ColorTypeEditor), typeof(UITypeEditor)));
			}
			else if (typeConverterType == typeof(ColorTransparentExpressionInfoConverter))
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(ColorTypeEditorWithTransparent), typeof(UITypeEditor)));
			}
			else if(propertyName == "Format")
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(FormatUITypeEditor), typeof(UITypeEditor)));
			}
			else if( typeConverterType == typeof(SimpleGroupingConverter) )
			{
				AddPropertyAttribute( componentType, propertyName,
									  new EditorAttribute( typeof( GroupingUITypeEditor ), typeof( UITypeEditor ) ) );
			}
			else if (typeConverterType.IsSubclassOf(typeof (ExpressionInfoConverterBase)))
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)));
			}
			else if (typeConverterType == typeof (BorderWidthRootConverter) ||
			         typeConverterType == typeof (BorderStyleRootConverter) ||
			         typeConverterType == typeof (RoundingRadiusRootConverter))
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor)));
			}
			else if (typeConverterType == typeof (ActionRootConverter))
			{
				AddPropertyAttribute(componentType, propertyName, new EditorAttribute(typeof(ActionUITypeEditor), typeof (UITypeEditor)));
			}
			else if (typeConverterType == typeof (FixedLayoutRootConverter))
			{
				AddPropertyAttribute(componentType, propertyName,
									  new EditorAttribute(typeof(FixedLayoutUITypeEditor), typeof(UITypeEditor)));
			}

			// Added for every call after any editor attribute; a converter that matches no branch
			// still gets this attribute but no editor.
			TypeConverterAttribute ca = new TypeConverterAttribute(typeConverterType);
			AddPropertyAttribute(componentType, propertyName, ca);

			// Passing null is how callers leave a property without a DefaultValueAttribute, so
			// null itself cannot be registered as a default through this method.
			if (defaultValue != null)
			{
				AddDefaultValue(componentType, propertyName, defaultValue);
			}
		}

		/// <summary>
		/// The unit string is stored as given, such as "cm", "in" or "pt".
		/// </summary>
		private static void AddDefaultLengthUnit(Type componentType, string propertyName, string unitDefaultType)
		{
			AddPropertyAttribute(componentType, propertyName, new DefaultLengthUnitAttribute(unitDefaultType));
		}

		/// <summary>
		/// Copies the key's current array, or an empty one, into a list, appends the new attribute
		/// and stores the result as a new array. Nothing is deduplicated, so two attributes of the
		/// same kind for one key both stay, in call order. The read and the write build separate
		/// PropertyKey instances, which are equal and so address the same entry.
		/// </summary>
		private static void AddPropertyAttribute(Type componentType, string propertyName, Attribute newAttribute)
		{
			List<Attribute> properties = new List<Attribute>(AttributeTable[new PropertyKey(componentType, propertyName)] as Attribute[] ?? new Attribute[0]){newAttribute};
			AttributeTable[new PropertyKey(componentType, propertyName)] = properties.ToArray();
		}

		/// <summary>
		/// Returns the stored array for the exact type and name; otherwise it returns the first
		/// fallback array found, trying ReportItemDesigner, ReportItem, SectionDesigner,
		/// BodyDesigner then Body, and IComponent in turn. Each fallback is tried only when
		/// componentType is assignable to that type. The first hit ends the search, so an exact
		/// entry hides every fallback entry rather than merging with it. The name must equal the
		/// registered property name exactly.
		/// </summary>
		public static Attribute[] CreateAttributes(Type componentType, string propertyDisplayName)
		{

            // A missing key gives null from the Hashtable indexer, and the as cast turns any
            // non-array value into null too, which sends the search on to the fallbacks.
            var attributes = AttributeTable[new PropertyKey(componentType, propertyDisplayName)] as Attribute[];

            // For example, a type assignable to ReportItemDesigner with no exact "Location" key
            // gets the ReportItemDesigner Location entry, with PositionRootConverter and the
            // culture unit.
            if (attributes == null && typeof(ReportItemDesigner).IsAssignableFrom(componentType))
			{
                attributes = AttributeTable[new PropertyKey(typeof (ReportItemDesigner), propertyDisplayName)] as Attribute[];
			}

            if (attributes == null && typeof(ReportItem).IsAssignableFrom(componentType))
			{
                attributes = AttributeTable[new PropertyKey(typeof (ReportItem), propertyDisplayName)] as Attribute[];
			}

            if (attributes == null && typeof(SectionDesigner).IsAssignableFrom(componentType))
			{
                attributes = AttributeTable[new PropertyKey(typeof (SectionDesigner), propertyDisplayName)] as Attribute[];
			}

            if (attributes == null && typeof(BodyDesigner).IsAssignableFrom(componentType))
			{
                // Body is tried after BodyDesigner within the same step, so a type assignable to
                // BodyDesigner can pick up the Columns and ColumnSpacing entries registered on the
                // Body model type.
                attributes = AttributeTable[new PropertyKey(typeof (BodyDesigner), propertyDisplayName)] as Attribute[] ??
				             AttributeTable[new PropertyKey(typeof (Body), propertyDisplayName)] as Attribute[];
			}

            // For "Visibility", neither ReportItemDesigner nor ReportItem holds an entry, so a
            // report item type without its own Visibility key reaches this step and gets
            // VisibilityRootConverter.
            if (attributes == null && typeof(IComponent).IsAssignableFrom(componentType))
			{
                attributes = AttributeTable[new PropertyKey(typeof (IComponent), propertyDisplayName)] as Attribute[];
			}

            // An unknown key yields a new empty array, never null; a hit returns the array stored
            // in the table itself.
            return attributes ?? new Attribute[] {};
		}
	}
}
