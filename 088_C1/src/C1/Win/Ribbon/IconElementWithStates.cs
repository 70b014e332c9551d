/*
 * Keeps one icon set per visual state for a ribbon item and shows one child icon element sized to
 * this element's content area. SetIconSet fills the state map. UpdateSize, which Layout calls the
 * first time it runs, stores the size, picks an icon for the current state through GetIcon and
 * hands it to SetIconElementSize. That method may first swap in a resized preset bitmap, cached
 * per state and theme. It then either refreshes the existing child, when only the size or theme
 * changed, or builds a new child. Rendering and layout are passed on to that child.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using C1.Framework;

namespace C1.Win.Ribbon
{

	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class IconElementWithStates : Element
	{
		public IconElementWithStates(IRibbonItem ribbonItem) :
			base(new Style())
		{
			_ribbonItem = ribbonItem;
		}

		/// <summary>
		/// Only changes through the State setter, so it starts at the enum's default value.
		/// </summary>
		IconVisualState _state;

		Dictionary<IconVisualState, IconSet> _iconSetWithStateMap = new Dictionary<IconVisualState, IconSet>();

		/// <summary>
		/// Resized preset icons, keyed by state and dark-theme flag. Each list holds at most one
		/// icon per size, because ReplaceIcon removes entries of that size before it adds one.
		/// </summary>
		private Dictionary<string, List<C1BitmapIcon>> _iconMap = new Dictionary<string, List<C1BitmapIcon>>();

		C1Icon _currentIcon;
		IconElement _iconElement;
		bool _isDefaultImage = false;
		/// <summary>
		/// The theme flag seen at the last SetIconElementSize call. Comparing it with the current
		/// flag detects a theme switch, which forces the images to reload.
		/// </summary>
		bool _isDarkTheme = false;
		readonly IRibbonItem _ribbonItem;
		protected override void FinalizeUI()
		{
			_isDefaultImage = false;
			_iconSetWithStateMap.Clear();
			base.FinalizeUI();
		}

		public IconVisualState State
		{
			get
			{
				return _state;
			}
			set
			{
				// A state with no registered set is ignored, so the current state always stays one
				// that has a set, or the initial one.
				if (_state != value && _iconSetWithStateMap.ContainsKey(value))
				{
					_state = value;
					SetIcon();
				}
			}
		}

		public ShowAsMonochrome ShowAsMonochrome { get; set; }


		public bool AllowImageScaling { get; set; }


		public bool IsDefaultImage
		{
			get
			{
				return !_isDefaultImage;
			}
		}


		/// <summary>
		/// Returns the tallest icon's size, or Size.Empty when the state has no set or its set is
		/// empty.
		/// </summary>
		public Size GetMaxSize(IconVisualState state)
		{
			if (_iconSetWithStateMap.ContainsKey(state) && _iconSetWithStateMap[state].Count > 0)
			{
				C1Icon icon = _iconSetWithStateMap[state].OrderByDescending(x => x.Size.Height).FirstOrDefault();
				if (icon == null)
				{
					return Size.Empty;
				}
				return icon.Size;
			}
			return Size.Empty;
		}


		public Size GetSmallerSize(IconVisualState state, Size actualSize)
		{
			if (_iconSetWithStateMap.ContainsKey(state) && _iconSetWithStateMap[state].Count > 0)
			{
				// The largest icon that fits is preferred. With icons of 16x16 and 32x32 and a
				// size of 24x24, this gives 16x16. With 12x12, none fits, so the next step returns
				// the smallest icon, 16x16.
				C1Icon icon = _iconSetWithStateMap[state].Where(x => x.Size.Height <= actualSize.Height && (x.Size.Width <= actualSize.Width)).OrderByDescending(x => x.Size.Height).FirstOrDefault();
				if (icon != null)
				{
					return icon.Size;
				}
				icon = _iconSetWithStateMap[state].OrderBy(x => x.Size.Height).FirstOrDefault();
				if (icon != null)
				{
					return icon.Size;
				}
			}
			return Size.Empty;
		}

		public bool HasLargeImage(IconVisualState state)
		{
			if (_iconSetWithStateMap.ContainsKey(state))
			{
				// The logical large-image size scaled to device units, so the comparison below
				// runs in device pixels.
				Size requestSize = ((ISupportDpi)_ribbonItem).LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
				var icon = GetIcon(state, requestSize);
				if (icon != null)
				{
					int height = icon.Size.Height;
					var bitmapIcon = icon as C1BitmapIcon;
					if (bitmapIcon != null)
					{
						if (bitmapIcon.ImageList?.ToString() == "Preset_LargeImages")
						{
							if (requestSize.Height > height)
							{
								// A preset large image whose height equals the logical large size
								// counts as large even when DPI scaling asks for more. ReplaceIcon
								// reloads preset images at the requested width.
								if (height == RibbonConst.Ribbon_LargeImageSize.Width)
								{
									height = requestSize.Height;
								}
							}
						}
					}
					return height >= requestSize.Height;
				}
			}
			return false;
		}

		public bool HasSmallImage(IconVisualState state)
		{
			if (_iconSetWithStateMap.ContainsKey(state))
			{
				Size requestSize = ((ISupportDpi)_ribbonItem).LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
				// True if any icon in the set is shorter than the device-scaled large size, or can
				// scale freely.
				return _iconSetWithStateMap[state].FirstOrDefault(x => x.Size.Height < requestSize.Height || x.IsFreeScale) != null;
			}
			return false;
		}

		private bool IsDarkThemeEnabled
		{
			get 
			{
				var style = _ribbonItem.RibbonControl?.RibbonStyle;
				var availability = _ribbonItem as IAvailability;
				if (availability != null)
				{
					return availability.IsAvailable();
				}
				return style != null && style.IsDarkTheme; 
			}

		}
		
		private bool CanBeMonochrome(C1BitmapIcon bitmapIcon)
		{
			// Preset lists are never shown monochrome. Otherwise this needs the dark theme, the
			// global flag, the style's own flag when a style exists, and a loaded source image.
			if (bitmapIcon.ImageList is string imageListName)
			{
				if (imageListName.StartsWith("Preset"))
				{
					return false;
				}
			}
			bool currentApplyMonochromeDarkTheme = IsDarkThemeEnabled && RibbonThemeStyle.ApplyMonochromeIconForDarkTheme;

			var style = _ribbonItem.RibbonControl?.RibbonStyle;

			if (style != null)
			{
				currentApplyMonochromeDarkTheme = style.ApplyMonochromeIconDarkTheme && currentApplyMonochromeDarkTheme;
			}

			return bitmapIcon.Source != null && currentApplyMonochromeDarkTheme;
		}

		private C1Icon GetIcon(IconVisualState state, Size size)
		{
			// GetNextAvailableIcon on the state's set chooses the icon for the size.
			var icon = _iconSetWithStateMap.TryGetValue(state, out var stateSet) ? stateSet.GetNextAvailableIcon(size) : null;
			// Falls back to the Normal set when the requested state has no icon for the size.
			if (icon == null && state != IconVisualState.Normal && _iconSetWithStateMap.TryGetValue(IconVisualState.Normal, out var normalSet))
			{
				icon = normalSet.GetNextAvailableIcon(size);
			}
			return icon;
		}

		private void SetIcon()
		{
			// Does nothing until UpdateSize has given this element a size.
			if (Size.IsEmpty)
			{
				return;
			}
			if (_iconSetWithStateMap.Count == 0)
			{
				// With no sets, a null icon goes through the same path as a normal one.
				SetIconElementSize(Size, null);
				return;
			}
			var icon = GetIcon(_state, Size);
			SetIconElementSize(Size, icon);
		}

		private void SetIconElementSize(Size size, C1Icon icon)
		{
			try
			{
				// ReplaceIcon may substitute a cached resized preset icon. The identity check
				// below then compares that substitute with the current icon.
				ReplaceIcon(size, ref icon);
				// Same icon as before: the existing child is kept, and its images are reloaded
				// only when the size or the theme has changed.
				if (_currentIcon == icon)
				{
					if (_iconElement != null)
					{
						bool anotherIcon = (size != _iconElement.Size || _isDarkTheme != IsDarkThemeEnabled);
						if (anotherIcon)
						{
							var bitmapIcon = _currentIcon as C1BitmapIcon;
							SetAnotherImage(size, bitmapIcon);
							var bitmapIcons = (_currentIcon as C1CompositeIcon)?.Icons.OfType<C1BitmapIcon>();
							if (bitmapIcons != null)
							{
								foreach (var icn in bitmapIcons)
								{
									SetAnotherImage(size, icn);
								}
							}
							_iconElement.Size = size;
							SetDirty(true);
						}

					}
					if (_iconElement != null)
					{
						var bitmapIconElement = _iconElement as BitmapIconElement;
						var bitmapIcon = _currentIcon as C1BitmapIcon;
						if (bitmapIconElement != null && bitmapIcon != null)
						{
							// Always applies unless the icon's own setting is the enum default.
							// Auto needs the icon's setting to be Auto too, and CanBeMonochrome to
							// agree.
							if (ShowAsMonochrome == ShowAsMonochrome.Always && bitmapIcon.ShowAsMonochrome != default(ShowAsMonochrome) ||
								ShowAsMonochrome == ShowAsMonochrome.Auto && bitmapIcon.ShowAsMonochrome == ShowAsMonochrome.Auto && CanBeMonochrome(bitmapIcon))
							{
								bitmapIconElement.ShowAsMonochrome = true;
							}
							if (!AllowImageScaling)
							{
								bitmapIconElement.Stretch = Stretch.None;
							}
						}
						_iconElement.Style.ImageAllowFlip = Style.ImageAllowFlip;
					}
					return;
				}
				// A different icon: a new centered child element is built at the given size and
				// takes this element's flip setting.
				_currentIcon = icon;
				if (_currentIcon != null)
				{
					var iconElement = IconElement.CreateElement(_currentIcon);
					iconElement.SetParent(this);
					iconElement.Style.HorizontalAlignment = Alignment.Center;
					iconElement.Style.VerticalAlignment = Alignment.Center;
					iconElement.Size = size;
					iconElement.Style.ImageAllowFlip = Style.ImageAllowFlip;
					var bitmapIcon = _currentIcon as C1BitmapIcon;
					if (bitmapIcon != null)
					{
						SetAnotherImage(size, iconElement, bitmapIcon);
					}
					var compositeIcon = _currentIcon as C1CompositeIcon;
					if (compositeIcon != null)
					{
						// Relies on the child elements of a composite being in the same order as
						// its Icons.
						for (int i = 0; i < compositeIcon.Icons.Count; i++)
						{
							var icn = compositeIcon.Icons[i] as C1BitmapIcon;
							if (icn != null)
							{
								SetAnotherImage(size, (IconElement)iconElement.Children[i], icn);
							}
						}
					}
					_iconElement = iconElement;
				}
				SetDirty(true);
			}
			finally
			{
				// Recorded in the finally block so that the early return above also updates the
				// theme flag.
				_isDarkTheme = IsDarkThemeEnabled;
			}
		}

		/// <summary>
		/// Acts only on bitmap icons with an image list and a key whose size, or whose source's
		/// size, differs from newSize. It looks in the cache for the current state, then for
		/// Normal. Failing that, it loads a preset image at newSize.Width, wraps it in a new icon
		/// and caches it, after disposing any cached image of that size.
		/// </summary>
		private void ReplaceIcon(Size newSize, ref C1Icon icon)
		{
			var bitmapIcon = icon as C1BitmapIcon;
			if (bitmapIcon != null)
			{
				if (newSize != icon.Size || (bitmapIcon.Source != null && newSize != bitmapIcon.Source.Size))
				{
					if (bitmapIcon.ImageList != null && !String.IsNullOrEmpty(bitmapIcon.Key))
					{
						// For example, the Normal state under a dark theme gives "Normal_True".
						string key = $"{_state}_{IsDarkThemeEnabled}";
						string keyNormal = $"{IconVisualState.Normal}_{IsDarkThemeEnabled}";
						if (_iconMap.ContainsKey(key) && _iconMap[key].Any(x => x.Key == bitmapIcon.Key && x.Size == newSize))
						{
							icon = _iconMap[key].First(x => x.Key == bitmapIcon.Key && x.Size == newSize);
							return;
						}
						if (_iconMap.ContainsKey(keyNormal) && _iconMap[keyNormal].Any(x => x.Key == bitmapIcon.Key && x.Size == newSize))
						{
							icon = _iconMap[keyNormal].First(x => x.Key == bitmapIcon.Key && x.Size == newSize);
							return;
						}
						string imageList = bitmapIcon.ImageList.ToString();
						Image img = null;
						if (imageList == "Preset_LargeImages" || imageList == "Preset_MediumImages" || imageList == "Preset_SmallImages")
						{
							img = PresetImageManager.GetImage(newSize.Width, bitmapIcon.Key, bitmapIcon.ImageIndex, IsDarkThemeEnabled);
						}
						if (img != null)
						{
							var newIcon = new C1BitmapIcon
							{
								Color = bitmapIcon.Color,
								Key = bitmapIcon.Key,
								Padding = bitmapIcon.Padding,
								Size = newSize,
								ImageIndex = bitmapIcon.ImageIndex,
								ImageList = bitmapIcon.ImageList,
								ShowAsMonochrome = bitmapIcon.ShowAsMonochrome,
								Stretch = bitmapIcon.Stretch,
								Source = img,
							};
							if (!_iconMap.ContainsKey(key))
							{
								_iconMap.Add(key, new List<C1BitmapIcon>());
							}
							foreach (var icn in _iconMap[key].Where(x => x.Size == newSize))
							{
								icn.Source?.Dispose();
							}
							_iconMap[key].RemoveAll(x => x.Size == newSize);
							_iconMap[key].Add(newIcon);
							icon = newIcon;
						}
					}
				}
			}
		}

		/// <summary>
		/// Fills in a missing source from the default or preset images, then applies the same
		/// monochrome and stretch rules as SetIconElementSize.
		/// </summary>
		private void SetAnotherImage(Size size, IconElement iconElement, C1BitmapIcon bitmapIcon)
		{
			var bitmapIconElement = iconElement as BitmapIconElement;
			if (bitmapIcon.Source == null && bitmapIcon.ImageList != null)
			{
				switch (bitmapIcon.ImageList.ToString())
				{
					case "DefaultImage":
						bitmapIconElement.Source = ImageUtil.DefaultImage;
						break;
					case "DefaultLargeImage":
						bitmapIconElement.Source = ImageUtil.DefaultLargeImage;
						break;
					case "Preset_SmallImages":
					case "Preset_MediumImages":
					case "Preset_LargeImages":
						bitmapIconElement.Source = PresetImageManager.GetImage(size.Width, bitmapIcon.Key, bitmapIcon.ImageIndex, IsDarkThemeEnabled);
						break;
				}
			}
			if (ShowAsMonochrome == ShowAsMonochrome.Always && bitmapIcon.ShowAsMonochrome != default(ShowAsMonochrome) ||
				ShowAsMonochrome == ShowAsMonochrome.Auto && bitmapIcon.ShowAsMonochrome == ShowAsMonochrome.Auto && CanBeMonochrome(bitmapIcon))
			{
				bitmapIconElement.ShowAsMonochrome = true;
			}
			if (!AllowImageScaling)
			{
				bitmapIconElement.Stretch = Stretch.None;
			}
		}

		/// <summary>
		/// Reloads a preset icon's source at the width left after the style's deflation, and
		/// disposes the replaced image.
		/// </summary>
		private void SetAnotherImage(Size size, C1BitmapIcon bitmapIcon)
		{
			if (bitmapIcon != null)
			{
				if (bitmapIcon.ImageList != null)
				{
					Image img = null;
					string imageList = bitmapIcon.ImageList.ToString();
					if (imageList == "Preset_LargeImages" || imageList == "Preset_MediumImages" || imageList == "Preset_SmallImages")
					{
						img = PresetImageManager.GetImage(Style.Deflate(size).Width, bitmapIcon.Key, bitmapIcon.ImageIndex, IsDarkThemeEnabled);
					}
					if (img != null)
					{
						if (bitmapIcon.Source != null)
						{
							bitmapIcon.Source.Dispose();
						}
						bitmapIcon.Source = img;
					}
				}
			}
		}

		internal void SetIconSet(IconVisualState state, IconSet iconSet)
		{
			if (_iconSetWithStateMap.ContainsKey(state))
			{
				_iconSetWithStateMap[state] = iconSet;
			}
			else
			{
				_iconSetWithStateMap.Add(state, iconSet);
			}
			// True only when the Normal set has icons. Layout reads it to build the child element
			// on demand.
			_isDefaultImage = _iconSetWithStateMap.ContainsKey(IconVisualState.Normal) ? _iconSetWithStateMap[IconVisualState.Normal].Count > 0 : false;
		}

		internal void UpdateSize(Size contentSize)
		{
			Size = contentSize;
			if (_iconSetWithStateMap.Count == 0)
			{
				SetIconElementSize(contentSize, null);
				return;
			}
			var icon = GetIcon(_state, contentSize);

			SetIconElementSize(contentSize, icon);
		}

		/// <summary>
		/// Renders the current content into a new 32-bit ARGB bitmap of the icon's size. Returns
		/// null when there is no current icon.
		/// </summary>
		internal Image CreateImage()
		{
			if (_currentIcon != null)
			{
				Bitmap bitmap = new Bitmap(_currentIcon.Size.Width, _currentIcon.Size.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
					g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Bilinear;
					g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
					RenderContent(g, new Rectangle(Point.Empty, _currentIcon.Size));
					g.DrawImage(bitmap, Point.Empty);
					return bitmap;
				}
			}
			return null;
		}

		protected override void OnRightToLeftChanged()
		{
			base.OnRightToLeftChanged();
			if (_iconElement != null)
			{
				// Keeps the child's right-to-left setting in step with this element.
				_iconElement.RightToLeft = RightToLeft;
			}
		}


		public override void RenderContent(System.Drawing.Graphics g, Rectangle r)
		{
			if (_iconElement != null)
			{
				// The child and each of its own children are drawn into the same rectangle.
				_iconElement.RenderContent(g, r);
				if (_iconElement.HasChildren)
				{
					foreach (Element e in _iconElement.Children)
					{
						e.RenderContent(g, r);
					}
				}
			}
		}

		public override void Layout(Graphics g)
		{
			// On the first layout, the child is built only if Normal icons exist and the content
			// bounds are not empty.
			if (_iconElement == null && _isDefaultImage)
			{
				if (!ContentBounds.IsEmpty)
				{
					UpdateSize(ContentBounds.Size);
				}
			}
			if (_iconElement != null)
			{
				_iconElement.Layout(g);
			}
			base.Layout(g);
		}
	}
}
