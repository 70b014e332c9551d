/*
 * Supplies the colors that ToolBarRenderer passes to its base renderer, so selected menu items and
 * selected, checked or pressed buttons share one hot gradient from ColorScheme. Each Begin
 * property returns HotStartColor and each End property returns HotEndColor. ColorScheme is read on
 * every call, not stored.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	internal class ChartColorTable : ProfessionalColorTable
	{
		public override Color MenuItemSelectedGradientBegin
		{
			get
			{
				return ColorScheme.HotStartColor;
			}
		}

		public override Color MenuItemSelectedGradientEnd
		{
			get
			{
				return ColorScheme.HotEndColor;
			}
		}


		public override Color ButtonSelectedGradientBegin
		{
			get
			{
				return ColorScheme.HotStartColor;
			}
		}

		public override Color ButtonSelectedGradientEnd
		{
			get
			{
				return ColorScheme.HotEndColor;
			}
		}

		public override Color ButtonCheckedGradientBegin
		{
			get
			{
				return ColorScheme.HotStartColor;
			}
		}

		public override Color ButtonCheckedGradientEnd
		{
			get
			{
				return ColorScheme.HotEndColor;
			}
		}

		public override Color ButtonPressedGradientBegin
		{
			get
			{
				return ColorScheme.HotStartColor;
			}
		}

		public override Color ButtonPressedGradientEnd
		{
			get
			{
				return ColorScheme.HotEndColor;
			}
		}
	}
}
