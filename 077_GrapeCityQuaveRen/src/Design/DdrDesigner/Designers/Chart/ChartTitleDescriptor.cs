/*
 * Exposes the chart title as a styled part. After base initialization it points the style
 * machinery at Chart.Title and limits style editing to font, color and text decoration. Caption
 * edits the title's caption expression inside a ComponentUpdate scope and reports the change
 * against the chart.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI;
using GrapeCity.QuaveRen.TypeConverters;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using SizeF = GrapeCity.QuaveRen.Drawing.SizeF;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using ExpressionInfo = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo;
using TitlePosition = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.ChartUI.TitlePosition;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart
{
	internal sealed class ChartTitleDescriptor : StyledPartDescriptor
	{

		static readonly Styles[] StylesArray = new Styles[] { Styles.Font, Styles.Color, Styles.TextDecoration };

		#region DesignEngine
		internal override void Initialize(ChartDesigner chartDesigner, ChartParts partType, int numberGliph)
		{
			base.Initialize(chartDesigner, partType, numberGliph);
			// This is set after base.Initialize because Chart is assigned there.
			// StyledPartDescriptor reads this object's Style property by reflection.
			_realPart = Chart.Title;
		}


		#endregion

		#region Properties

		[LocalizedCategory("Title")]
		[TypeConverter(typeof(StringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		[ShadowProperty(ResourceKey.PropertyChartTitle, ResourceKey.PropertyChartTitleDescription)]
		private ExpressionInfo Caption {
			get { return Chart.Title.Caption; }
			set
			{
				// An equal value returns before an update scope is opened or a change notification
				// is raised.
				if (Chart.Title.Caption == value)
					return;
				using (new ComponentUpdate(Designer.Component))
				{
					Chart.Title.Caption = value;
					RaiseComponentChanged();
				}
			}
		}

		protected override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

		#endregion

	}
}
