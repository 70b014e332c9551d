/*
 * These ChartControl properties expose the wrapped chart's appearance and content in the designer,
 * and each one reads or writes _theChart directly, so this part keeps no state of its own.
 * Backdrop, Border and GridLayout each come in pairs: a hidden typed property edited in the
 * property grid, and a string "Options" property serialized instead, whose getter returns the
 * object's XML string and whose setter rebuilds the object from it. Legends, ChartAreas, Series
 * and Titles are read-only and serialized by content, so the designer adds items to the chart's
 * own collections.
 */
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Windows.Forms;

	using GrapeCity.QuaveRen.Chart;
	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Styling;
	using GrapeCity.QuaveRen.Chart.Win.Editors;
	using GrapeCity.QuaveRen.General;

	/// <summary>
	/// An QuaveRen Chart control.
	/// </summary>
	public sealed partial class ChartControl
	{

		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.All)]
		[DescriptionRes("Desc_ChartControl_BlackAndWhiteMode")]
		[DefaultValue(false)]
		public bool BlackAndWhiteMode
		{
			// True only when DeviceMode is exactly BlackWhite.
			get
			{
				return _theChart.DeviceMode == DeviceModes.BlackWhite;
			}
			set
			{
				// Setting false writes DeviceModes.None, which replaces whatever other mode was
				// set.
				_theChart.DeviceMode = value ? DeviceModes.BlackWhite : DeviceModes.None;
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[Description("Chart background color")]
		[Category("Appearance")]
		[Browsable(false)]
		internal Color BackColor
		{
			// Draw and Render fill the control with this color unless it is Empty or Transparent.
			get { return _theChart.BackColor; }
			set { _theChart.BackColor = value; }
		}

		[Description("Chart background image")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Appearance")]
		[Browsable(false)]
		[DefaultValue(typeof(Image), "(Default)")]
		internal Image BackgroundImage
		{
			get { return _theChart.BackgroundImage; }
			set { _theChart.BackgroundImage = value; }
		}

		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Appearance")]
		[Description("Chart font")]
		internal Font Font
		{
			get { return _theChart.Font; }
			set { _theChart.Font = value; }
		}

		[Browsable(false)]
		[Description("Chart foreground color")]
		[Category("Appearance")]
		[RefreshProperties(RefreshProperties.All)]
		internal Color ForeColor
		{
			get { return _theChart.ForeColor; }
			set { _theChart.ForeColor = value; }
		}

		[RefreshProperties(RefreshProperties.All)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DescriptionRes("Desc_ChartControl_RightToLeft")]
		[Category("Appearance")]
		public RightToLeft RightToLeft
		{
			get { return _theChart.RightToLeft; }
			set { _theChart.RightToLeft = value; }
		}

		[Browsable(false)]
		[Description("Chart text")]
		[RefreshProperties(RefreshProperties.All)]
		[Category("Appearance")]
		internal string Text
		{
			get { return _theChart.Text; }
			set { _theChart.Text = value; }
		}

		[DescriptionRes("Desc_ChartControl_ImeMode")]
		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[RefreshProperties(RefreshProperties.All)]
		public ImeMode ImeMode
		{
			get { return _theChart.ImeMode; }
			set { _theChart.ImeMode = value; }
		}

		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[DefaultValue(typeof(Backdrop), "(Default)")]
		[RefreshProperties(RefreshProperties.All)]
		[Editor(typeof(StyleEditor), typeof(UITypeEditor))]
		[DescriptionRes("Desc_ChartControl_Backdrop")]
		[TypeConverter(typeof(Backdrop.Converter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Backdrop Backdrop
		{
			get
			{
				return _theChart.Backdrop;
			}
			set
			{
				// Copies the values into the chart's existing Backdrop, so the chart keeps the
				// same object.
				_theChart.Backdrop.CopyFrom(value);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string BackdropOptions
		{
			get
			{
				return _theChart.Backdrop.ToXmlString();
			}
			set
			{
				// Parses the XML string into a BackdropItem and copies it into the existing
				// backdrop.
				_theChart.Backdrop.CopyFrom(new BackdropItem(value));
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[TypeConverter(typeof(Border.Converter))]
		[DefaultValue(typeof(Border), "(Default)")]
		[Editor(typeof(StyleEditor), typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_ChartControl_ChartBorder")]
		public Border ChartBorder
		{
			get
			{
				return _theChart.Border;
			}
			set
			{
				// Only line color, style, weight, shadow color and shadow weight are copied into
				// the existing border. ChartBorderOptions instead replaces the Border object.
				_theChart.Border.Line.Color = value.Line.Color;
				_theChart.Border.Line.Style = value.Line.Style;
				_theChart.Border.Line.Weight = value.Line.Weight;
				_theChart.Border.ShadowColor = value.ShadowColor;
				_theChart.Border.ShadowWeight = value.ShadowWeight;
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string ChartBorderOptions
		{
			get
			{
				return _theChart.Border.ToXmlString();
			}
			set
			{
				_theChart.Border = new Border(value);
			}
		}

		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[TypeConverter(typeof(GridLayout.Converter))]
		[DefaultValue(typeof(GridLayout), "1; 1")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DescriptionRes("Desc_ChartControl_GridLayout")]
		public GridLayout GridLayout
		{
			get
			{
				return _theChart.GridLayout;
			}
			set
			{
				// Unlike Backdrop, the given instance is assigned directly, not copied.
				_theChart.GridLayout = value;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Browsable(false)]
		public string GridLayoutOptions
		{
			get
			{
				return _theChart.GridLayout.ToXmlString();
			}
			set
			{
				// Builds a new GridLayout from the serialized string and replaces the chart's
				// layout.
				_theChart.GridLayout = new GridLayout(value);
			}
		}

		[TypeConverter(typeof(LegendsCollection))]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[RefreshProperties(RefreshProperties.All)]
		[DescriptionRes("Desc_ChartControl_Legends")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LegendsCollection Legends
		{
			get
			{
				return _theChart.Legends;
			}
		}

		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[TypeConverter(typeof(ChartAreasCollection))]
		[RefreshProperties(RefreshProperties.All)]
		[DescriptionRes("Desc_ChartControl_ChartAreas")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartAreasCollection ChartAreas
		{
			get
			{
				return _theChart.ChartAreas;
			}
		}

		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[TypeConverter(typeof(SeriesCollection))]
		[DescriptionRes("Desc_ChartControl_Series")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesCollection Series
		{
			get
			{
				// In a chart created outside design mode, changes to a series' value members
				// trigger OnSeriesChange, which rebinds that series.
				return _theChart.Series;
			}
		}

		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(TitlesCollection))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[DescriptionRes("Desc_ChartControl_Titles")]
		public TitlesCollection Titles
		{
			get
			{
				return _theChart.Titles;
			}
		}

		[DefaultValue("false")]
		[RefreshProperties(RefreshProperties.All)]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[DescriptionRes("Desc_ChartControl_AutoRefresh")]
		public bool AutoRefresh
		{
			get
			{
				return _theChart.AutoRefresh;
			}
			set
			{
				// Passed straight through to the wrapped chart.
				_theChart.AutoRefresh = value;
			}
		}

		[DefaultValue(typeof(ColorPalette), "Default")]
		[TypeConverter(typeof(ColorPaletteTypeConverter))]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[RefreshProperties(RefreshProperties.All)]
		[DescriptionRes("Desc_ChartControl_ColorPalette")]
		public ColorPalette ColorPalette
		{
			get
			{
				return _theChart.ColorPalette;
			}
			set
			{
				_theChart.ColorPalette = value;
			}
		}

		[TypeConverter(typeof(UIOptions))]
		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(typeof(UIOptions), "None")]
		[DescriptionRes("Desc_ChartControl_UIOptions")]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		public UIOptions UIOptions
		{
			get { return _theChart.UIOptions; }
			set { _theChart.UIOptions = value; }
		}

		[TypeConverter(typeof(Cursor))]
		[RefreshProperties(RefreshProperties.All)]
		[Browsable(false)]
		[Description("The cursor that appears when mouse passes over the control.")]
		[LocalizedCategory(nameof(Strings.Category_Chart))]
		[DefaultValue(typeof(Cursor), "Default")]
		internal Cursor Cursor
		{
			get { return _theChart.Cursor; }
			set { _theChart.Cursor = value; }
		}
	}
}
