/*
 * Groups the renderers for scroll bars, buttons, group boxes and check boxes. The static
 * constructor builds one shared Default from each renderer's own Default, and the private
 * protected constructor limits new skins to this class and derived types in the same assembly.
 */
using GrapeCity.Spreadsheet.FormControls.Renderers;

namespace GrapeCity.Spreadsheet.Skins
{
	internal class Skin
	{
		internal static readonly Skin Default;

		public ScrollBarRenderer ScrollBarRenderer { get; set; }

		public ButtonRenderer ButtonRenderer { get; set; }

		public GroupBoxRenderer GroupBoxRenderer { get; set; }

		public CheckBoxRenderer CheckBoxRenderer { get; set; }

		static Skin()
		{
			Default = new Skin
			{
				ScrollBarRenderer = ScrollBarRenderer.Default,
				ButtonRenderer = ButtonRenderer.Default,
				GroupBoxRenderer = GroupBoxRenderer.Default,
				CheckBoxRenderer = CheckBoxRenderer.Default
			};
		}

		private protected Skin()
		{
		}
	}
}
