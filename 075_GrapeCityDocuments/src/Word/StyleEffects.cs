using System.Drawing;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// Represents a collection of properties which define the effect style to use to style a shape.
	/// </summary>
	public class StyleEffects : FormattingBag
	{
		private SolidColor _placeholderColor;
		private int _stackLevel;

		internal StyleEffects(IFormattingSource2 source, string rootKey) : base(source, rootKey)
		{
		}

		/// <summary>
		/// Gets the <see cref="ShapeEffects"/> object
		/// which specifies how the theme in this document determines the 
		/// effect style this instance uses.
		/// None if this instance does not specify how to style effects by property 
		/// set <see cref="ThemeEffects"/> yet.
		/// </summary>
		public ShapeEffects ThemeEffects
		{
			get
			{
				// The index is 1-based and 0 means no effect style. A stored uint.MaxValue becomes
				// -1 after the cast and is also treated as none. For example, index 2 selects
				// Effects[1].
				var x = (int)ThemeEffectsIndex;
				if (x == -1 || x == 0)
					return null;
				x--;
				var effects = Store.Document.Document.Theme.FormatScheme.Effects;
				// An index past the end of the theme's list yields null.
				if (x >= effects.Count)
					return null;
				return effects[x];
			}
			set
			{
				if (value == null)
				{
					ThemeEffectsIndex = 0;
					return;
				}

				var i = Store.Document.Document.Theme.FormatScheme.Effects.IndexOf(value);
				// Only an effect style from this document's theme can be assigned.
				if (i == -1)
					throw new System.ArgumentException(LocalizedMessages.Message173);
				ThemeEffectsIndex = (uint)(i + 1);
			}
		}

		internal void ResetPlaceholder()
		{
			ThemeEffectsIndex = 0;
			PlaceholderColor.ColorType = ColorSource.Automatic;
			PlaceholderColor.RGB = Color.Black;
		}

		internal uint ThemeEffectsIndex
		{
			get => GetPropertyFormatting(0u);
			set => SetPropertyFormatting(value);
		}

		internal int StackLevel { get => _stackLevel; set => _stackLevel = value; }

		/// <summary>
		/// Gets a color object that specifies the placeholder color for this shape object.
		/// </summary>
		[ApiMember]
		public SolidColor PlaceholderColor => _placeholderColor ??= new SolidColor(Store, RootKey, false);

		internal override object GetFormattingSource(string propertyName)
		{
			if (propertyName == nameof(ThemeEffects))
			{
				if (ThemeEffects == null)
					return null;
				// The source of ThemeEffects is the theme's effect list, and only while a style is
				// selected.
				return Store.Document.Document.Theme.FormatScheme.Effects;
			}
			return GetFormattingSource(propertyName, false);
		}
	}
}
