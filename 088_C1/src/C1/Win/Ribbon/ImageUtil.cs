/*
 * Supplies the ribbon's built-in cursor and images from resources embedded in the executing
 * assembly. Static fields load a few standalone files when the type is initialized. The remaining
 * images are slices of one strip, MiscImages.png, which is loaded on first request and cut into
 * columns indexed by MiscImageItem. Every load goes through GetResourceStream. Its first
 * successful call scans the manifest names for a suffix match and records the name prefix in a
 * shared field, and later loads reuse that prefix for a direct lookup. Sliced images are cached
 * per item, so each property hands the same Image instance to all callers.
 */
namespace C1.Win.Ribbon
{
	/// <exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	internal static class ImageUtil
	{
		/// <summary>
		/// GetMiscImage uses each member's numeric value as its column in MiscImages.png and the
		/// member count as the total number of columns. Inserting, removing or reordering members
		/// therefore moves every slice; with these 45 members, for example, AddLauncher is column 0
		/// of 45.
		/// </summary>
		private enum MiscImageItem
		{
			AddLauncher,
			AddToHotItems,
			AddToQat,
			AutomaticColor,
			CopyAction,
			CutAction,
			DefaultImage,
			DeleteAction,
			FloatieActions,
			FloatieColor,
			FloatieImage,
			FloatieLocalize,
			FloatieMisc,
			FloatieText,
			ItemVisibility,
			LoadTemplate,
			MoreColors,
			PasteAction,
			RemoveFromHotItems,
			RemoveFromQat,
			RemoveLauncher,
			RibbonButton,
			RibbonCheckBox,
			RibbonColorPicker,
			RibbonComboBox,
			RibbonContextualTabGroup,
			RibbonControlHost,
			RibbonDatePicker,
			RibbonGallery,
			RibbonGroup,
			RibbonLabel,
			RibbonMenu,
			RibbonNumericBox,
			RibbonProgressBar,
			RibbonRadioButton,
			RibbonSeparator,
			RibbonSplitButton,
			RibbonTab,
			RibbonTextBox,
			RibbonTimePicker,
			RibbonToggleButton,
			RibbonToggleGroup,
			RibbonToolBar,
			RibbonTrackBar,
			SaveTemplate
		}

		/// <summary>
		/// These initializers run in order at type initialization. The cursor load is the first
		/// resource request, so it performs the name scan that fixes the prefix for every later
		/// load, including the images below.
		/// </summary>
		public static readonly System.Windows.Forms.Cursor DragMoveCursor = LoadCursor("DragMove.cur");
		public static readonly System.Drawing.Image GroupGlyph = LoadImage("GroupGlyph.png");
		public static readonly System.Drawing.Image DefaultLargeImage = LoadImage("OtherOptions.png");
		internal static readonly System.Drawing.Image AppMenuArrow = LoadImage("AppMenuArrow.png");
		internal static readonly System.Drawing.Image AppMenuBackArrow = LoadImage("AppMenuBackArrow.png");
		internal static readonly System.Drawing.Image AppMenuBackArrowDark = LoadImage("AppMenuBackArrow_Dark.png");
		/// <summary>
		/// Keyed by strip column. Each entry is created once by GetMiscImage and is never removed,
		/// so it lives for the rest of the process.
		/// </summary>
		private static System.Collections.Generic.Dictionary<MiscImageItem, System.Drawing.Image> _imageItemCache = new System.Collections.Generic.Dictionary<MiscImageItem, System.Drawing.Image>();
		/// <summary>
		/// The whole strip, loaded on the first cache miss. _miscImageCount is set at the same
		/// moment, so the count is only valid once this field is non-null.
		/// </summary>
		private static System.Drawing.Image _miscImages;
		private static int _miscImageCount;

		/// <summary>
		/// Each property below asks GetMiscImage for its enum member. Repeated reads return the
		/// same cached Image, so disposing or altering it would affect every other caller.
		/// </summary>
		public static System.Drawing.Image AddLauncher
		{
			get { return GetMiscImage(MiscImageItem.AddLauncher); }
		}

		public static System.Drawing.Image AddToHotItems
		{
			get { return GetMiscImage(MiscImageItem.AddToHotItems); }
		}

		public static System.Drawing.Image AddToQat
		{
			get { return GetMiscImage(MiscImageItem.AddToQat); }
		}

		internal static System.Drawing.Image AutomaticColorImage
		{
			get { return GetMiscImage(MiscImageItem.AutomaticColor); }
		}

		public static System.Drawing.Image CopyAction
		{
			get { return GetMiscImage(MiscImageItem.CopyAction); }
		}

		public static System.Drawing.Image CutAction
		{
			get { return GetMiscImage(MiscImageItem.CutAction); }
		}

		public static System.Drawing.Image DefaultImage
		{
			get { return GetMiscImage(MiscImageItem.DefaultImage); }
		}

		public static System.Drawing.Image DeleteAction
		{
			get { return GetMiscImage(MiscImageItem.DeleteAction); }
		}

		public static System.Drawing.Image FloatieActions
		{
			get { return GetMiscImage(MiscImageItem.FloatieActions); }
		}

		public static System.Drawing.Image FloatieColor
		{
			get { return GetMiscImage(MiscImageItem.FloatieColor); }
		}

		public static System.Drawing.Image FloatieImage
		{
			get { return GetMiscImage(MiscImageItem.FloatieImage); }
		}

		internal static System.Drawing.Image FloatieLocalizeImage
		{
			get { return GetMiscImage(MiscImageItem.FloatieLocalize); }
		}

		public static System.Drawing.Image FloatieMisc
		{
			get { return GetMiscImage(MiscImageItem.FloatieMisc); }
		}

		public static System.Drawing.Image FloatieText
		{
			get { return GetMiscImage(MiscImageItem.FloatieText); }
		}

		public static System.Drawing.Image ItemVisibility
		{
			get { return GetMiscImage(MiscImageItem.ItemVisibility); }
		}

		public static System.Drawing.Image LoadTemplate
		{
			get { return GetMiscImage(MiscImageItem.LoadTemplate); }
		}

		internal static System.Drawing.Image MoreColorsImage
		{
			get { return GetMiscImage(MiscImageItem.MoreColors); }
		}

		public static System.Drawing.Image PasteAction
		{
			get { return GetMiscImage(MiscImageItem.PasteAction); }
		}

		public static System.Drawing.Image RemoveFromHotItems
		{
			get { return GetMiscImage(MiscImageItem.RemoveFromHotItems); }
		}

		public static System.Drawing.Image RemoveFromQat
		{
			get { return GetMiscImage(MiscImageItem.RemoveFromQat); }
		}

		public static System.Drawing.Image RemoveLauncher
		{
			get { return GetMiscImage(MiscImageItem.RemoveLauncher); }
		}

		public static System.Drawing.Image RibbonButton
		{
			get { return GetMiscImage(MiscImageItem.RibbonButton); }
		}

		public static System.Drawing.Image RibbonCheckBox
		{
			get { return GetMiscImage(MiscImageItem.RibbonCheckBox); }
		}

		public static System.Drawing.Image RibbonRadioButton
		{
			get { return GetMiscImage(MiscImageItem.RibbonRadioButton); }
		}

		public static System.Drawing.Image RibbonColorPicker
		{
			get { return GetMiscImage(MiscImageItem.RibbonColorPicker); }
		}

		public static System.Drawing.Image RibbonComboBox
		{
			get { return GetMiscImage(MiscImageItem.RibbonComboBox); }
		}

		public static System.Drawing.Image RibbonContextualTabGroup
		{
			get { return GetMiscImage(MiscImageItem.RibbonContextualTabGroup); }
		}

		public static System.Drawing.Image RibbonControlHost
		{
			get { return GetMiscImage(MiscImageItem.RibbonControlHost); }
		}

		public static System.Drawing.Image RibbonDatePicker
		{
			get { return GetMiscImage(MiscImageItem.RibbonDatePicker); }
		}

		public static System.Drawing.Image RibbonGallery
		{
			get { return GetMiscImage(MiscImageItem.RibbonGallery); }
		}

		public static System.Drawing.Image RibbonGroup
		{
			get { return GetMiscImage(MiscImageItem.RibbonGroup); }
		}

		public static System.Drawing.Image RibbonLabel
		{
			get { return GetMiscImage(MiscImageItem.RibbonLabel); }
		}

		public static System.Drawing.Image RibbonMenu
		{
			get { return GetMiscImage(MiscImageItem.RibbonMenu); }
		}

		public static System.Drawing.Image RibbonNumericBox
		{
			get { return GetMiscImage(MiscImageItem.RibbonNumericBox); }
		}

		public static System.Drawing.Image RibbonProgressBar
		{
			get { return GetMiscImage(MiscImageItem.RibbonProgressBar); }
		}

		public static System.Drawing.Image RibbonSeparator
		{
			get { return GetMiscImage(MiscImageItem.RibbonSeparator); }
		}

		public static System.Drawing.Image RibbonSplitButton
		{
			get { return GetMiscImage(MiscImageItem.RibbonSplitButton); }
		}

		public static System.Drawing.Image RibbonTab
		{
			get { return GetMiscImage(MiscImageItem.RibbonTab); }
		}

		public static System.Drawing.Image RibbonTextBox
		{
			get { return GetMiscImage(MiscImageItem.RibbonTextBox); }
		}

		public static System.Drawing.Image RibbonTimePicker
		{
			get { return GetMiscImage(MiscImageItem.RibbonTimePicker); }
		}

		public static System.Drawing.Image RibbonToggleButton
		{
			get { return GetMiscImage(MiscImageItem.RibbonToggleButton); }
		}

		public static System.Drawing.Image RibbonToggleGroup
		{
			get { return GetMiscImage(MiscImageItem.RibbonToggleGroup); }
		}

		public static System.Drawing.Image RibbonToolBar
		{
			get { return GetMiscImage(MiscImageItem.RibbonToolBar); }
		}

		public static System.Drawing.Image RibbonTrackBar
		{
			get { return GetMiscImage(MiscImageItem.RibbonTrackBar); }
		}

		public static System.Drawing.Image SaveTemplate
		{
			get { return GetMiscImage(MiscImageItem.SaveTemplate); }
		}

		internal static System.Windows.Forms.Cursor LoadCursor(string cursorFileName)
		{
			return new System.Windows.Forms.Cursor(GetResourceStream(cursorFileName));
		}

		/// <summary>
		/// GDI+ needs the stream to stay open for the life of an image made by FromStream, so the
		/// stream is left open here.
		/// </summary>
		internal static System.Drawing.Image LoadImage(string imageFileName)
		{
			return System.Drawing.Image.FromStream(GetResourceStream(imageFileName));
		}

		private static System.IO.Stream LocateResourceFileInAssembly(System.Reflection.Assembly assembly, string fileName)
		{
			// The search uses the file name with a leading dot, so only a whole final name segment
			// counts. "GroupGlyph.png" finds "A.B.GroupGlyph.png" but not "A.B.MyGroupGlyph.png",
			// and the comparison ignores case.
			fileName = "." + fileName;
			string[] names = assembly.GetManifestResourceNames();
			System.IO.Stream result = null;

			// find (first occurence of) ends-with match
			for (int i = 0; i < names.Length; i++)
			{
				string resourceName = names[i];
				// Example: with resource "A.B.GroupGlyph.png" (18 characters) and search
				// ".GroupGlyph.png" (15), Substring(0, 18 - 15 + 1) keeps "A.B.", the prefix with
				// its trailing dot.
				if (resourceName.EndsWith(fileName, System.StringComparison.OrdinalIgnoreCase))
				{
					// for building the resource path
					_builtResourcePathTemp = resourceName.Substring(0, resourceName.Length - fileName.Length + 1);

					// read the resource
					result = assembly.GetManifestResourceStream(resourceName);
					break;
				}
			}

			// Null when no name matches. The prefix then stays unset, so the next load scans
			// again.
			return result;
		}

		/// <summary>
		/// Null until a scan finds a match, then fixed for the rest of the process, since no code
		/// resets it.
		/// </summary>
		private static string _builtResourcePathTemp;
		private static System.IO.Stream GetResourceStream(string fileName)
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();

			// Once a prefix is known, each lookup is prefix plus file name with no scan, so every
			// later file must sit under the same prefix as the first one found.
			if (_builtResourcePathTemp == null)
			{
				return LocateResourceFileInAssembly(assembly, fileName);
			}
			else
			{
				return assembly.GetManifestResourceStream(_builtResourcePathTemp + fileName);
			}
		}

		private static System.Drawing.Image GetMiscImage(MiscImageItem index)
		{
			System.Drawing.Image result;
			if (!_imageItemCache.TryGetValue(index, out result))
			{
				// The strip and its column count are set together here, on the first miss, and are
				// then reused for every other item.
				if (_miscImages == null)
				{
					_miscImages = LoadImage("MiscImages.png");
					_miscImageCount = System.Enum.GetNames(typeof(MiscImageItem)).Length;
				}
				// The enum value selects the column and the member count gives the number of
				// columns. The slice is stored so the crop runs only once per item.
				result = DisplayHelpers.CropColumn(_miscImages, (int)index, _miscImageCount);
				_imageItemCache.Add(index, result);
			}
			return result;
		}
	}
}
