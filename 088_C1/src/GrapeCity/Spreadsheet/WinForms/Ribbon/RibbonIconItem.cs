using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using GrapeCity.Spreadsheet.Win;
using C1.Win.Ribbon;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Base class for ribbon items that support icon in one of two or in both sizes.
	/// </summary>
	public abstract class RibbonIconItem : RibbonItem
	{
		/// <summary>
		/// Base icon sizes in pixels at a scale of 1. The scaled properties below multiply them by
		/// the DPI factor.
		/// </summary>
		internal const int SmallIconDimension = 16;
		internal const int LargeIconDimension = 32;

		internal static Size[] SmallIconSizes = new Size[] { new Size(SmallIconDimension, SmallIconDimension) };
		internal static Size[] LargeIconSizes = new Size[] { new Size(LargeIconDimension, LargeIconDimension) };
		internal static Size[] AllIconSizes = new Size[] { new Size(SmallIconDimension, SmallIconDimension), new Size(LargeIconDimension, LargeIconDimension) };

		private IconSet _iconSet;

		internal abstract ImageRibbonItem NativeIcon { get; }

		internal RibbonIconItem()
		{ }

		#region Base class implementation

		/// <summary>
		/// Sealed so that derived classes supply only NativeIcon, which then also serves as the
		/// item.
		/// </summary>
		internal sealed override RibbonItem2 NativeItem
		{
			get { return NativeIcon; }
		}

		#endregion

		/// <summary>
		/// Gets small image size in pixels with respect to the current DPI scale.
		/// </summary>
		internal static int SmallIconSize
		{
			// At scale 1.25, 16 gives 20; at 1.5 it gives 24. A .5 rounds upward, so 16 * 1.03125
			// = 16.5 gives 17.
			get { return (int)Math.Round(SmallIconDimension * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
		}

		/// <summary>
		/// Gets large image size in pixels with respect to the current DPI scale.
		/// </summary>
		internal static int LargeIconSize
		{
			// At scale 1.25, 32 gives 40; at 1.5 it gives 48.
			get { return (int)Math.Round(LargeIconDimension * FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero); }
		}

		/// <summary>
		/// Gets an instance of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.IconSet"/> type from a wrapped object.
		/// </summary>
		[RefreshProperties(RefreshProperties.Repaint), DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public IconSet IconSet
		{
			get { return _iconSet ?? (_iconSet = new IconSet(NativeIcon.IconSet)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the item may display small icons.
		/// </summary>
		internal bool SmallIcon
		{
			get;
			set;
		} = true;

		/// <summary>
		/// Gets or sets a value indicating whether the item may display large icons.
		/// </summary>
		internal bool LargeIcon
		{
			get;
			set;
		} = true;

		internal bool UseSameIconAsParent
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a stretch factor to apply to the big or small icon sizes.
		/// Default is empty size.
		/// </summary>
		internal SizeF ImageScale
		{
			get;
			set;
		} = SizeF.Empty;

		/// <summary>
		/// Stretches sizes array with applying of property <see cref="ImageScale"/> if present.
		/// </summary>
		/// <returns>Array of requested sizes of icons.</returns>
		internal Size[] GetIconSizes()
		{
			// SmallIcon picks the small size, LargeIcon the large, both give both, and neither gives
			// null. Without a scale the shared static array itself is returned, so callers must
			// not change its elements.
			var imageSizes =
				SmallIcon ? (LargeIcon ? AllIconSizes : SmallIconSizes) :
				LargeIcon ? LargeIconSizes :
				null;
			var factor = ImageScale;
			if (factor.IsEmpty)
			{
				return imageSizes;
			}
			// Width and height scale separately. ImageScale (1.5, 1.5) with both sizes gives 24x24
			// and 48x48.
			var count = imageSizes.Length;
			var results = new Size[ count ];
			for ( int i = 0; i < count; ++i )
			{
				results[ i ] = new Size( ( int )Math.Round( imageSizes[ i ].Width * factor.Width, MidpointRounding.AwayFromZero ),
										 ( int )Math.Round( imageSizes[ i ].Height * factor.Height, MidpointRounding.AwayFromZero ) );
			}
			return results;
		}

		/// <summary>
		/// Gets or sets whether the item shows its text beside the image. False lets the native item size only to its
		/// small image, without text.
		/// </summary>
		internal bool IsShowText
		{
			get { return NativeIcon.SupportedGroupSizing != C1.Win.Ribbon.SupportedGroupSizing.SmallImageOnly; }
			set
			{
				if (!value)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.SmallImageOnly;
				else if (!IsShowText)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.Any;
			}
		}

		/// <summary>
		/// Gets or sets whether the text stays visible in every group size.
		/// </summary>
		internal bool IsTextVisible
		{
			get { return NativeIcon.SupportedGroupSizing == C1.Win.Ribbon.SupportedGroupSizing.TextAlwaysVisible; }
			set
			{
				if (value)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.TextAlwaysVisible;
				else if (IsTextVisible)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.Any;
			}
		}

		/// <summary>
		/// Gets or sets whether the item shows only its large image.
		/// </summary>
		internal bool IsLarge
		{
			get { return NativeIcon.SupportedGroupSizing == C1.Win.Ribbon.SupportedGroupSizing.LargeImageOnly; }
			set
			{
				if (value)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.LargeImageOnly;
				else if (IsLarge)
					NativeIcon.SupportedGroupSizing = C1.Win.Ribbon.SupportedGroupSizing.Any;
			}
		}

		/// <summary>
		/// Gets or sets whether the item takes icons: false gives it no icon sizes (<see cref="GetIconSizes"/> returns
		/// null), so the resource manager loads none.
		/// </summary>
		internal bool ShowImage
		{
			get { return SmallIcon || LargeIcon; }
			set { SmallIcon = LargeIcon = value; }
		}

		#region Properties

		/// <summary>
		/// Gets or sets the text relation of the object based on the specified owner control.
		/// </summary>
		[DefaultValue(typeof(TextImageRelation), "Automatic")]
		public TextImageRelation TextImageRelation
		{
			get { return (TextImageRelation)NativeIcon.TextImageRelation; }
			// The cast maps by numeric value, so both enums must keep the same values.
			set { NativeIcon.TextImageRelation = (C1.Win.Ribbon.TextImageRelation)value; }
		}

		#endregion
	}
}
