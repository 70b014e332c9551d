using System.ComponentModel;
using System.ComponentModel.Design;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon
{
	/// <summary>
	/// Represents the settings of the <see cref="BackstageView"/> back button.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class BackButtonSettings
	{
		private readonly BackstageViewHost _backstage;

		internal BackButtonSettings(BackstageViewHost backstage)
		{
			_backstage = backstage;
		}

		private RibbonBackstagePane BackstagePane
		{
			get { return _backstage.BackstagePane; }
		}

		/// <summary>
		/// Gets or sets the value indicating whether the <see cref="BackstageView"/> back button is enabled.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("BackButtonSettings.Enabled", "The value indicating whether the C1BackstageView back button is enabled.")]
		[DefaultValue(true)]
		public bool Enabled
		{
			// Reads and writes go straight to the owner's backstage pane, so the owner must have
			// one.
			get { return BackstagePane.AppButtonEnabled; }
			set { BackstagePane.AppButtonEnabled = value; }
		}
	}
}
