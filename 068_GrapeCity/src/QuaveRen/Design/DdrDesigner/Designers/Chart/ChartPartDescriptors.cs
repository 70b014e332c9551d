/*
 * Chart part descriptors expose an axis line, the reference line, an axis title and axis labels to
 * the property grid. Each one binds in Initialize to a model object chosen by partType, and for
 * value axes by the numberGliph index. It keeps that object in a private field and also sets
 * _realPart for the base class. Plain properties read and write the model directly and call
 * RaiseComponentChanged only when the value differs. Border properties read
 * StyleDesigner.ComputedStyle and write to StyleDesigner. Initialize must run before any property
 * is used, because the model fields stay null until then. ChartPartActionList answers the listed
 * editing commands with UnsupportedCommand, and its UpdateStatus always returns
 * CommandState(false, false).
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.FormatStringEditor;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Descriptor of the axis line
	/// </summary>
	internal sealed class AxisLineDesciptor : StyledPartDescriptor
	{
		/// <summary>
		/// Set only by Initialize, and only for the AxisYLine and AxisXLine part types; it stays
		/// null for any other part type.
		/// </summary>
		private Axis _realAxis;

		protected override void InitActionList()
		{
			// The line gets the generic ChartPartActionList, so every command bound there returns
			// UnsupportedCommand.
			ActionLists.Add(new ChartPartActionList(this));
		}
		/// <summary>
		/// Initialize descriptior before using
		/// </summary>
		/// <param name="chartDesigner"></param>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			// Value-axis lines use numberGliph as the index into ChartValueAxes; the X line always
			// binds to the single CategoryAxis and ignores the index.
			base.Initialize(chartDesigner, partType, numberGliph);
			if (partType == ChartParts.AxisYLine)
			{
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}
			else if (partType == ChartParts.AxisXLine)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}
			// For a line, _realPart is the Axis itself, unlike the title descriptor, which binds
			// _realPart to the axis's Title.
			_realPart = _realAxis;
		}

		/// <summary>
		/// AxisColor
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyAxisColor, ResourceKey.PropertyAxisColorDescription)]
		[Category("Appearance")]
		[TypeConverter(typeof(DefaultBorderColorConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		public BorderColorDesigner AxisColor
		{
			get
			{
				// Each read wraps the computed border color in a new BorderColorDesigner; the
				// setter writes to StyleDesigner.BorderColor and raises a change even when the
				// value is unchanged.
				return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor);
			}

			set
			{
				StyleDesigner.BorderColor = value;
				RaiseComponentChanged();
			}
		}

		/// <summary>
		/// AxisEndCap
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyAxisEndCap, ResourceKey.PropertyAxisEndCapDescription)]
		[Category("Appearance")]
		[ExpressionBaseType(typeof(AxisEndCap))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo AxisEndCap
		{
			get
			{
				return _realAxis.EndCap;
			}

			set
			{
				// The change notification fires only when the != comparison reports a different
				// EndCap expression.
				if (_realAxis.EndCap != value)
				{
					_realAxis.EndCap = value;
					RaiseComponentChanged();
				}

			}
		}

		/// <summary>
		/// AxisStyle property
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyAxisStyle, ResourceKey.PropertyAxisStyleDescription)]
		[Category("Appearance")]
		[TypeConverter(typeof(DefaultBorderStyleConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public BorderStyleDesigner BorderStyle
		{
			get
			{
				return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle);
			}

			set
			{
				StyleDesigner.BorderStyle = value;
				RaiseComponentChanged();
			}
		}
	}

	/// <summary>
	/// ReferenceLineDescriptior
	/// </summary>
	internal sealed class ReferenceLineDescriptor : StyledPartDescriptor
	{
		private ReferenceLine _realReferenceLine;

		protected override void InitActionList()
		{
			ActionLists.Add(new ChartPartActionList(this));
		}

	/// <summary>
	/// Initialize
	/// </summary>
	/// <param name="chartDesigner"></param>
	internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// The chart's one ReferenceLine is used whatever partType and numberGliph are.
			_realReferenceLine = Chart.ReferenceLine;
			_realPart = _realReferenceLine;
		}

		/// <summary>
		/// LineColor
		/// </summary>
		[ShadowProperty(@"Color", @"Color")]
		[Category("Appearance")]
		[TypeConverter(typeof(DefaultBorderColorConverter))]
		[Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
		public BorderColorDesigner LineColor
		{
			get
			{
				return new BorderColorDesigner(StyleDesigner.ComputedStyle.BorderColor);
			}

			set
			{
				StyleDesigner.BorderColor = value;
			}
		}

		/// <summary>
		/// Value of ReferenceLine
		/// </summary>
		[ShadowProperty(@"Value", @"Value")]
		[Category("Appearance")]
		[TypeConverter(typeof(VariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Value
		{
			get
			{
				return _realReferenceLine.Value;
			}

			set
			{
				// Same pattern as the other expression properties: the model is written and the
				// change raised only when the value differs.
				if (_realReferenceLine.Value != value)
				{
					_realReferenceLine.Value = value;
					RaiseComponentChanged();
				}

			}
		}

		#region Border

		[ShadowProperty(@"Style", @"Style")]
		[Category("Appearance")]
		[TypeConverter(typeof(DefaultBorderStyleConverter))]
		public BorderStyleDesigner BorderStyle
		{
			get
			{
				// The getter reads the computed border style, while the setter writes to
				// StyleDesigner.BorderStyle.
				return new BorderStyleDesigner(StyleDesigner.ComputedStyle.BorderStyle);
			}

			set
			{
				StyleDesigner.BorderStyle = value;
			}
		}

		[ShadowProperty(@"Width", @"Width")]
		[Category("Appearance")]
		[TypeConverter(typeof(DefaultBorderWidthConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public BorderWidthDesigner Width
		{
			get
			{
				// The getter reads the computed border width, while the setter writes to
				// StyleDesigner.BorderWidth.
				return new BorderWidthDesigner(StyleDesigner.ComputedStyle.BorderWidth);
			}
			set
			{
				StyleDesigner.BorderWidth = value;
			}
		}
		#endregion

		/// <summary>
		/// LegendLabel of ReferenceLine
		/// </summary>
		[ShadowProperty(@"LegendLabel", @"LegendLabel")]
		[Category("Appearance")]
		public string LegendLabel
		{
			get
			{
				return _realReferenceLine.LegendLabel;
			}

			set
			{
				// Strings compare by value here, so assigning identical text raises no change.
				if (_realReferenceLine.LegendLabel != value)
				{
					_realReferenceLine.LegendLabel = value;
					RaiseComponentChanged();
				}

			}
		}
	}

	/// <summary>
	/// Descriptor of the axis title
	/// </summary>
	internal sealed class AxisTitleDescriptor : StyledPartDescriptor
	{
		private Axis _realAxis;
		/// <summary>
		/// Initialize descriptior before using
		/// </summary>
		/// <param name="chartDesigner"></param>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// The X title binds to CategoryAxis and the Y title to ChartValueAxes[numberGliph];
			// for any other partType _realAxis stays null and the Title access below throws.
			if (partType == ChartParts.AxisXTitle)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}
			else if (partType == ChartParts.AxisYTitle)
			{
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}
			// Binding _realPart to the Title makes the base class's style edits apply to the title
			// and not to the axis.
			_realPart = _realAxis.Title;
		}

		/// <summary>
		/// TextOrientation element property
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyTextOrientationDescription)]
		[LocalizedCategory("Title")]
		[ExpressionBaseType(typeof(AxisTextOrientation))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TextOrientation
		{
			get
			{
				// The enum value is turned into its text form and wrapped as an ExpressionInfo,
				// because the property grid edits it through EnumExpressionInfoConverter.
				return ExpressionInfo.FromString(_realAxis.Title.TextOrientation.ToString(CultureInfo.InvariantCulture));
			}

			set
			{
				// Enum.Parse is case-sensitive here and throws ArgumentException when the
				// expression text is neither a member name nor a number; a null value throws
				// before parsing.
				var inputValue = (AxisTextOrientation)Enum.Parse(typeof(AxisTextOrientation), value.Expression);
				if (_realAxis.Title.TextOrientation != inputValue)
				{
					_realAxis.Title.TextOrientation = inputValue;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Caption element property
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyAxisTitle, ResourceKey.PropertyAxisTitleDescription)]
		[LocalizedCategory("Title")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		private ExpressionInfo Caption
		{
			get
			{
				return _realAxis.Title.Caption;
			}

			set
			{
				if (_realAxis.Title.Caption == value)
					return;
				// The model write and the notification run inside a ComponentUpdate for
				// Designer.Component, which the using block disposes even if an exception is
				// thrown.
				using (new ComponentUpdate(Designer.Component))
				{
					_realAxis.Title.Caption = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>
		/// Position of title of an axis
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyTitlePosition, ResourceKey.PropertyTitlePositionDescription)]
		[LocalizedCategory("Title")]
		[ExpressionBaseType(typeof(TitlePosition))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TitlePosition
		{
			get
			{
				return ExpressionInfo.FromString(_realAxis.Title.Position.ToString(CultureInfo.InvariantCulture));
			}
			set
			{
				// Parsed the same way as TextOrientation, so an unknown name throws before
				// anything is assigned.
				var inputValue = (TitlePosition)Enum.Parse(typeof(TitlePosition), value.Expression);
				if (_realAxis.Title.Position != inputValue)
				{
					_realAxis.Title.Position = inputValue;
					RaiseComponentChanged();
				}
			}

		}

		/// <summary>
		/// The style properties shown for a title: font, color and text decoration.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.Font, Styles.Color, Styles.TextDecoration };

		/// <summary>
		/// Overrides the base class's StyleProperties list, so the part shows only the style
		/// properties named in StylesArray.
		/// </summary>
		protected override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}
	}

	/// <summary>
	/// Descriptor of the axis labels
	/// </summary>
	internal sealed class AxisLabelDescriptor : StyledPartDescriptor
	{
		private Axis _realAxis;
		/// <summary>
		/// Initialize descriptior before using
		/// </summary>
		/// <param name="chartDesigner"></param>
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// Same axis selection as the title and line descriptors, but _realPart is the Axis
			// itself.
			if (partType == ChartParts.AxisXLabel)
			{
				_realAxis = Chart.CategoryAxis.Axis;
			}
			else if (partType == ChartParts.AxisYLabel)
			{
				_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
			}
			_realPart = _realAxis;
		}

		/// <summary>
		/// Labels get the same set as titles plus Format.
		/// </summary>
		private static readonly Styles[] StylesArray = { Styles.Font, Styles.Color, Styles.TextDecoration, Styles.Format };

		protected override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		#region Labels category

		/// <summary>
		/// Caption element property
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyVisibility, ResourceKey.PropertyVisibilityDescription)]
		[LocalizedCategory("Labels")]
		private bool Caption
		{
			get
			{
				return _realAxis.Visible;
			}

			set
			{
				// The bool maps to the axis's Visible flag; an unchanged value returns early
				// without opening a ComponentUpdate.
				if (_realAxis.Visible == value)
					return;
				using (new ComponentUpdate(Designer.Component))
				{
					_realAxis.Visible = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// TextOrientation element property
		/// </summary>
		[ShadowProperty(ResourceKey.PropertyTextOrientation, ResourceKey.PropertyLabelTextOrientationDescription)]
		[LocalizedCategory("Labels")]
		[ExpressionBaseType(typeof(AxisLabelOrientation))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TextOrientation
		{
			get
			{
				return ExpressionInfo.FromString(_realAxis.LabelsTextOrientation.ToString(CultureInfo.InvariantCulture));
			}

			set
			{
				// The value must name an AxisLabelOrientation member, or Enum.Parse throws.
				var inputValue = (AxisLabelOrientation)Enum.Parse(typeof(AxisLabelOrientation), value.Expression);
				if (_realAxis.LabelsTextOrientation != inputValue)
				{
					_realAxis.LabelsTextOrientation = inputValue;
					RaiseComponentChanged();
				}
			}

		}

		#endregion
	}
	#region ChartPartActionList

	/// <summary>
	/// Base action list for chart parts: it handles the listed commands by returning
	/// UnsupportedCommand, and it names UpdateStatus as the status method.
	/// </summary>
	internal class ChartPartActionList : FormatActionList
	{
		public ChartPartActionList(IComponent component)
			: base(component)
		{
		}

		/// <summary>
		/// Obtain a sorted collection of commands
		/// </summary>
		/// <returns>The collection of commands for the collection designer action</returns>
		public override DesignerActionItemCollection GetSortedActionItems()
		{
			var actionItems = new DesignerActionItemCollection();
			InferCommandItems(this, actionItems);
			return actionItems;

		}

		/// <summary>
		/// Virtual so that AreaActionList can supply a working background-color handler for the
		/// same command id.
		/// </summary>
		[UICommand(CommandIDs.GuidSHLMain97, 51, "UpdateStatus")]
		protected virtual CommandStatus OnBackGroundColorHandler(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Cut, copy, paste, delete, align-to-grid and the z-order commands all return
		/// UnsupportedCommand without reading their parameters.
		/// </summary>
		[UICommand(CommandIDs.GuidSHLMain97, CommandIDs.cmdidCut, "UpdateStatus")]
		protected CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, CommandIDs.cmdidCopy, "UpdateStatus")]
		protected CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, CommandIDs.cmdidPaste, "UpdateStatus")]
		protected CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, CommandIDs.cmdidDelete, "UpdateStatus")]
		protected CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, 5, "UpdateStatus")]
		protected CommandStatus OnAlignToGrid(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, 33, "UpdateStatus")]
		protected CommandStatus OnSendToBack(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		[UICommand(CommandIDs.GuidSHLMain97, 11, "UpdateStatus")]
		protected CommandStatus OnBringToFront(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		#region BorderStyle commands

		/// <summary>
		/// Ids 265, 267 and 269 are bound only to this handler, which returns UnsupportedCommand.
		/// </summary>
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 265, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 267, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 269, "UpdateStatus")]
		private CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		/// <summary>
		/// Every id from 272 to 277 is bound here; AreaActionList overrides this method to handle
		/// 272 and 277.
		/// </summary>
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 277, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 272, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 273, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 274, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 275, "UpdateStatus")]
		[UICommand("A71E6FA3-DF9C-42F9-AFC0-2DB30D08CFB4", 276, "UpdateStatus")]
		protected virtual CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
		{
			paramsOut = null;
			return CommandStatus.UnsupportedCommand;
		}

		#endregion
		
		/// <summary>
		/// Ignores the cookie and returns CommandState(false, false) for every command that names
		/// it.
		/// </summary>
		protected CommandState UpdateStatus(int cookie)
		{
			return new CommandState(false, false);
		}		
	}
	

#endregion
}
