/*
 * Exposes a chart axis title to the property grid. Initialize picks the category axis or an
 * indexed value axis and binds the styled part to that axis's Title. The properties then read and
 * write the title's orientation, caption and position. Enum-valued settings travel as expression
 * text holding the enum name, and each setter compares first, so a change notification is raised
 * only for a real difference. Initialize must run before any property access.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using RdlAxis = GrapeCity.QuaveRen.PageReportModel.Axis;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	/// <summary>
	/// Designer for AxisTitle
	/// </summary>
	internal sealed class AxisTitleDescriptor : StyledPartDescriptor
	{
		/// <summary>
		/// Unlike labels, titles offer no Format style group, only font, color and decoration.
		/// </summary>
		private static readonly Styles[] StylesArray = new[] { Styles.Font, Styles.Color, Styles.TextDecoration };
		private RdlAxis _realAxis;

		internal override void Initialize(ChartDesigner chartDesigner, ast.ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			switch (partType)
			{
				case ast.ChartParts.AxisXTitle:
					_realAxis = Chart.CategoryAxis.Axis;
					break;
				case ast.ChartParts.AxisYTitle:
					// numberGliph indexes ChartValueAxes and must be in range; it is ignored for
					// the X axis.
					_realAxis = Chart.ChartValueAxes[numberGliph].Axis;
					break;
			}
			// Binding the styled part to the Title means font and color edits apply to the title,
			// not to the axis labels.
			_realPart = _realAxis.Title;
		}

		[ShadowProperty("PropertyTextOrientation", "PropertyTextOrientationDescription")]
		[LocalizedCategory("Title")]
		[ExpressionBaseType(typeof(AxisTextOrientation))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TextOrientation
		{
			// The getter turns the enum value into its name as a constant expression. The setter
			// parses that text back, so any text that is not a member name or number makes
			// Enum.Parse throw.
			get { return ExpressionInfo.FromString(_realAxis.Title.TextOrientation.ToString(CultureInfo.InvariantCulture)); }
			set
			{
				var orientation = (AxisTextOrientation)Enum.Parse(typeof(AxisTextOrientation), value.Expression);
				if (_realAxis.Title.TextOrientation != orientation)
				{
					_realAxis.Title.TextOrientation = orientation;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// The caption of the axis title.
		/// </summary>
		[ShadowProperty("PropertyAxisTitle", "PropertyAxisTitleDescription")]
		[LocalizedCategory("Title")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		private ExpressionInfo Caption
		{
			// Caption is reached through a cast of the axis Title to the Title type, so the title
			// must be of that type or the cast throws.
			get { return ((Title)_realAxis.Title).Caption; }
			set
			{
				if (((Title)_realAxis.Title).Caption == value)
					return;

				// The change runs inside a ComponentUpdate scope on the designer's component, and
				// the notification is raised before that scope is disposed.
				using (new ComponentUpdate(Designer.Component))
				{
					((Title)_realAxis.Title).Caption = value;
					RaiseComponentChanged();
				}
			}
		}

		[ShadowProperty("PropertyTitlePosition", "PropertyTitlePositionDescription")]
		[LocalizedCategory("Title")]
		[ExpressionBaseType(typeof(TitlePosition))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo TitlePosition
		{
			get { return ExpressionInfo.FromString(((Title)_realAxis.Title).Position.ToString(CultureInfo.InvariantCulture)); }
			set
			{
				// This uses the same round trip as TextOrientation: the expression text must name
				// a TitlePosition member or be a number, or Enum.Parse throws.
				var titlePos = (TitlePosition)Enum.Parse(typeof(TitlePosition), value.Expression);
				if (((Title)_realAxis.Title).Position != titlePos)
				{
					((Title)_realAxis.Title).Position = titlePos;
					RaiseComponentChanged();
				}
			}
		}
		protected override Styles[] StyleProperties
		{
			get
			{
				return StylesArray;
			}
		}
	}
}
