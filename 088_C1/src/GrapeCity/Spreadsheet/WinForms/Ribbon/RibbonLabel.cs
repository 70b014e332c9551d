using System.ComponentModel;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Contains label text and image, that can be larger or smaller and positionned to left, right, above or below the text.
	/// </summary>
	public sealed class RibbonLabel : RibbonIconItem
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonLabel"/>.
		/// </summary>
		public RibbonLabel()
		{
			// The native label's Tag points back to this wrapper, so collection lookups resolve to
			// this label.
			var label = new ColorGroupLabel();
			label.Tag = this;
			LegacyName = label;
		}

		/// <summary>
		/// Sets the name on the native element only. CommandName stays unset, unlike the public
		/// Name setter.
		/// </summary>
		internal RibbonLabel(string name) : this()
		{
			LegacyName.Name = name;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the maximum width of the object.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(0)]
		public int MaxTextWidth
		{
			get { return LegacyName.MaxTextWidth; }
			set { LegacyName.MaxTextWidth = value; }
		}

		/// <summary>
		/// Gets or sets the minimum width of the object.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(0)]
		public int MinTextWidth
		{
			get { return LegacyName.MinTextWidth; }
			set { LegacyName.MinTextWidth = value; }
		}

		/// <summary>
		/// Gets or sets the text of the object.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string Text
		{
			get { return LegacyName.Text; }
			set { LegacyName.Text = value; }
		}

		/// <summary>
		/// Hides the inherited LegacyName members and holds the native label that NativeIcon
		/// returns.
		/// </summary>
		internal new ColorGroupLabel LegacyName { get; private set; }

		#endregion

		internal override C1.Win.Ribbon.ImageRibbonItem NativeIcon
		{
			get { return LegacyName; }
		}
	}
}
