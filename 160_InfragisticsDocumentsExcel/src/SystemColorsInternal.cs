/*
 * Maps a private enumeration of desktop colour roles to System.Drawing.SystemColors values and
 * exposes those roles as pairs of static properties. GetStorageColor is the one switch behind
 * every property. A plain property passes the switch result through Utilities.ToNative via
 * GetColor, while the matching Storage property returns it unchanged. Nothing is cached, so each
 * read runs the switch again. IsDefined stands apart from the switch and only tests a colour's own
 * IsSystemColor flag.
 */
namespace Infragistics.Documents.Excel
{
	using Infragistics.Documents;
	internal static class SystemColorsInternal
	{
		#region GetColor

		/// <summary>
		/// Shared path for the plain properties: takes the SystemColors value from GetStorageColor
		/// and returns whatever Utilities.ToNative makes of it.
		/// </summary>
		private static System.Drawing.Color GetColor( SystemColorValue color )
		{
			return Utilities.ToNative( GetStorageColor( color ) );
		}

		#region GetStorageColor

		/// <summary>
		/// Each real enum member has a case mapping to the SystemColors property of the same name,
		/// so every non-default result is a system colour for which IsDefined returns true.
		/// </summary>
		private static System.Drawing.Color GetStorageColor( SystemColorValue color )
		{
			switch (color)
			{

				case SystemColorValue.ActiveBorder		:	return System.Drawing.SystemColors.ActiveBorder;
				case SystemColorValue.ActiveCaption		:	return System.Drawing.SystemColors.ActiveCaption;
				case SystemColorValue.ActiveCaptionText	:	return System.Drawing.SystemColors.ActiveCaptionText;
				case SystemColorValue.AppWorkspace		:	return System.Drawing.SystemColors.AppWorkspace;
				case SystemColorValue.ButtonFace		:	return System.Drawing.SystemColors.ButtonFace;
				case SystemColorValue.ButtonHighlight	:	return System.Drawing.SystemColors.ButtonHighlight;
				case SystemColorValue.ButtonShadow		:	return System.Drawing.SystemColors.ButtonShadow;
				case SystemColorValue.Control			:	return System.Drawing.SystemColors.Control;
				case SystemColorValue.ControlDark		:	return System.Drawing.SystemColors.ControlDark;
				case SystemColorValue.ControlDarkDark	:	return System.Drawing.SystemColors.ControlDarkDark;
				case SystemColorValue.ControlLight		:	return System.Drawing.SystemColors.ControlLight;
				case SystemColorValue.ControlLightLight	:	return System.Drawing.SystemColors.ControlLightLight;
				case SystemColorValue.ControlText		:	return System.Drawing.SystemColors.ControlText;
				case SystemColorValue.Desktop			:	return System.Drawing.SystemColors.Desktop;
				case SystemColorValue.GradientActiveCaption :	return System.Drawing.SystemColors.GradientActiveCaption;
				case SystemColorValue.GradientInactiveCaption :	return System.Drawing.SystemColors.GradientInactiveCaption;
				case SystemColorValue.GrayText			:	return System.Drawing.SystemColors.GrayText;
				case SystemColorValue.Highlight			:	return System.Drawing.SystemColors.Highlight;
				case SystemColorValue.HighlightText		:	return System.Drawing.SystemColors.HighlightText;
				case SystemColorValue.HotTrack			:	return System.Drawing.SystemColors.HotTrack;
				case SystemColorValue.InactiveBorder	:	return System.Drawing.SystemColors.InactiveBorder;
				case SystemColorValue.InactiveCaption	:	return System.Drawing.SystemColors.InactiveCaption;
				case SystemColorValue.InactiveCaptionText:	return System.Drawing.SystemColors.InactiveCaptionText;
				case SystemColorValue.Info				:	return System.Drawing.SystemColors.Info;
				case SystemColorValue.InfoText			:	return System.Drawing.SystemColors.InfoText;
				case SystemColorValue.Menu				:	return System.Drawing.SystemColors.Menu;
				case SystemColorValue.MenuBar			:	return System.Drawing.SystemColors.MenuBar;
				case SystemColorValue.MenuHighlight		:	return System.Drawing.SystemColors.MenuHighlight;
				case SystemColorValue.MenuText			:	return System.Drawing.SystemColors.MenuText;
				case SystemColorValue.ScrollBar			:	return System.Drawing.SystemColors.ScrollBar;
				case SystemColorValue.Window			:	return System.Drawing.SystemColors.Window;
				case SystemColorValue.WindowFrame		:	return System.Drawing.SystemColors.WindowFrame;
				case SystemColorValue.WindowText		:	return System.Drawing.SystemColors.WindowText;
				// MaxValue and any value outside the enum land here and get Color.Empty, whose
				// IsSystemColor is false.
				default:
					return System.Drawing.Color.Empty;
			}
		}
		#endregion // GetStorageColor

		#endregion // GetColor

		#region IsDefined

		/// <summary>
		/// Checks the colour's own flag rather than the switch, so it is true for any SystemColors
		/// value, including members outside this enum, and false for Color.Empty or colours built
		/// from ARGB values.
		/// </summary>
		public static bool IsDefined( System.Drawing.Color color )
		{
			return color.IsSystemColor;
		}
		#endregion // IsDefined

		#region ActiveBorderColor

		/// <summary>
		/// ActiveBorder is ordinal 0; this getter goes through GetColor, while its Storage twin
		/// below skips the ToNative step.
		/// </summary>
		public static System.Drawing.Color ActiveBorderColor { get { return GetColor( SystemColorValue.ActiveBorder ); } }

		public static System.Drawing.Color ActiveBorderColorStorage { get { return GetStorageColor( SystemColorValue.ActiveBorder ); } }

		#endregion // ActiveBorderColor
		#region ActiveCaptionColor

		/// <summary>
		/// ActiveCaption, ordinal 1, maps to SystemColors.ActiveCaption; the Storage twin returns
		/// that value untouched, with IsSystemColor true.
		/// </summary>
		public static System.Drawing.Color ActiveCaptionColor { get { return GetColor( SystemColorValue.ActiveCaption ); } }

		public static System.Drawing.Color ActiveCaptionColorStorage { get { return GetStorageColor( SystemColorValue.ActiveCaption ); } }

		#endregion // ActiveCaptionColor
		#region ActiveCaptionTextColor

		/// <summary>
		/// ActiveCaptionText, ordinal 2, resolves to SystemColors.ActiveCaptionText in the switch.
		/// </summary>
		public static System.Drawing.Color ActiveCaptionTextColor { get { return GetColor( SystemColorValue.ActiveCaptionText ); } }

		public static System.Drawing.Color ActiveCaptionTextColorStorage { get { return GetStorageColor( SystemColorValue.ActiveCaptionText ); } }

		#endregion // ActiveCaptionTextColor
		#region AppWorkspaceColor

		/// <summary>
		/// AppWorkspace, ordinal 3; both getters re-run the switch on each read, so no value is
		/// held between calls.
		/// </summary>
		public static System.Drawing.Color AppWorkspaceColor { get { return GetColor( SystemColorValue.AppWorkspace ); } }

		public static System.Drawing.Color AppWorkspaceColorStorage { get { return GetStorageColor( SystemColorValue.AppWorkspace ); } }

		#endregion // AppWorkspaceColor
		#region ControlColor

		/// <summary>
		/// Control is ordinal 7, although its region comes before ButtonFace (ordinal 4); region
		/// order does not follow the enum.
		/// </summary>
		public static System.Drawing.Color ControlColor { get { return GetColor( SystemColorValue.Control ); } }

		public static System.Drawing.Color ControlColorStorage { get { return GetStorageColor( SystemColorValue.Control ); } }

		#endregion // ControlColor
		#region ButtonFaceColor

		/// <summary>
		/// ButtonFace, ordinal 4, has its own case mapping to SystemColors.ButtonFace rather than
		/// sharing the Control case.
		/// </summary>
		public static System.Drawing.Color ButtonFaceColor { get { return GetColor( SystemColorValue.ButtonFace ); } }

		public static System.Drawing.Color ButtonFaceColorStorage { get { return GetStorageColor( SystemColorValue.ButtonFace ); } }

		#endregion // ButtonFaceColor
		#region ButtonHighlightColor

		/// <summary>
		/// ButtonHighlight, ordinal 5, maps straight to SystemColors.ButtonHighlight in
		/// GetStorageColor.
		/// </summary>
		public static System.Drawing.Color ButtonHighlightColor { get { return GetColor( SystemColorValue.ButtonHighlight ); } }

		public static System.Drawing.Color ButtonHighlightColorStorage { get { return GetStorageColor( SystemColorValue.ButtonHighlight ); } }

		#endregion // ButtonHighlightColor
		#region ButtonShadowColor

		/// <summary>
		/// ButtonShadow, ordinal 6; the Storage getter yields SystemColors.ButtonShadow, which
		/// IsDefined reports as a system colour.
		/// </summary>
		public static System.Drawing.Color ButtonShadowColor { get { return GetColor( SystemColorValue.ButtonShadow ); } }

		public static System.Drawing.Color ButtonShadowColorStorage { get { return GetStorageColor( SystemColorValue.ButtonShadow ); } }

		#endregion // ButtonShadowColor
		#region ControlLightColor

		/// <summary>
		/// ControlLight is ordinal 10; GetColor hands its SystemColors value to Utilities.ToNative.
		/// </summary>
		public static System.Drawing.Color ControlLightColor { get { return GetColor( SystemColorValue.ControlLight ); } }

		public static System.Drawing.Color ControlLightColorStorage { get { return GetStorageColor( SystemColorValue.ControlLight ); } }

		#endregion // ControlLightColor
		#region ControlTextColor

		/// <summary>
		/// ControlText, ordinal 12, resolves to SystemColors.ControlText.
		/// </summary>
		public static System.Drawing.Color ControlTextColor { get { return GetColor( SystemColorValue.ControlText ); } }

		public static System.Drawing.Color ControlTextColorStorage { get { return GetStorageColor( SystemColorValue.ControlText ); } }

		#endregion // ControlTextColor
		#region ControlLightLightColor

		/// <summary>
		/// ControlLightLight, ordinal 11, sits here after ControlText even though the enum places
		/// it before.
		/// </summary>
		public static System.Drawing.Color ControlLightLightColor { get { return GetColor( SystemColorValue.ControlLightLight ); } }

		public static System.Drawing.Color ControlLightLightColorStorage { get { return GetStorageColor( SystemColorValue.ControlLightLight ); } }

		#endregion // ControlLightLightColor
		#region ControlDarkColor

		/// <summary>
		/// ControlDark, ordinal 8, maps to SystemColors.ControlDark.
		/// </summary>
		public static System.Drawing.Color ControlDarkColor { get { return GetColor( SystemColorValue.ControlDark ); } }

		public static System.Drawing.Color ControlDarkColorStorage { get { return GetStorageColor( SystemColorValue.ControlDark ); } }

		#endregion // ControlDarkColor
		#region DesktopColor

		/// <summary>
		/// Desktop, ordinal 13, maps to SystemColors.Desktop; the Storage form keeps the
		/// system-colour flag.
		/// </summary>
		public static System.Drawing.Color DesktopColor { get { return GetColor( SystemColorValue.Desktop ); } }

		public static System.Drawing.Color DesktopColorStorage { get { return GetStorageColor( SystemColorValue.Desktop ); } }

		#endregion // DesktopColor
		#region GradientActiveCaptionColor

		/// <summary>
		/// GradientActiveCaption, ordinal 14, resolves to SystemColors.GradientActiveCaption.
		/// </summary>
		public static System.Drawing.Color GradientActiveCaptionColor { get { return GetColor( SystemColorValue.GradientActiveCaption ); } }

		public static System.Drawing.Color GradientActiveCaptionColorStorage { get { return GetStorageColor( SystemColorValue.GradientActiveCaption ); } }

		#endregion // GradientActiveCaptionColor
		#region GradientInactiveCaptionColor

		/// <summary>
		/// GradientInactiveCaption, ordinal 15, resolves to SystemColors.GradientInactiveCaption.
		/// </summary>
		public static System.Drawing.Color GradientInactiveCaptionColor { get { return GetColor( SystemColorValue.GradientInactiveCaption ); } }

		public static System.Drawing.Color GradientInactiveCaptionColorStorage { get { return GetStorageColor( SystemColorValue.GradientInactiveCaption ); } }

		#endregion // GradientInactiveCaptionColor
		#region GrayTextColor

		/// <summary>
		/// GrayText, ordinal 16, maps to SystemColors.GrayText.
		/// </summary>
		public static System.Drawing.Color GrayTextColor { get { return GetColor( SystemColorValue.GrayText ); } }

		public static System.Drawing.Color GrayTextColorStorage { get { return GetStorageColor( SystemColorValue.GrayText ); } }

		#endregion // GrayTextColor
		#region HighlightColor

		/// <summary>
		/// Highlight, ordinal 17; the plain getter returns the ToNative result and the Storage
		/// getter the raw SystemColors.Highlight.
		/// </summary>
		public static System.Drawing.Color HighlightColor { get { return GetColor( SystemColorValue.Highlight ); } }

		public static System.Drawing.Color HighlightColorStorage { get { return GetStorageColor( SystemColorValue.Highlight ); } }

		#endregion // HighlightColor
		#region HighlightTextColor

		/// <summary>
		/// HighlightText, ordinal 18, maps to SystemColors.HighlightText.
		/// </summary>
		public static System.Drawing.Color HighlightTextColor { get { return GetColor( SystemColorValue.HighlightText ); } }

		public static System.Drawing.Color HighlightTextColorStorage { get { return GetStorageColor( SystemColorValue.HighlightText ); } }

		#endregion // HighlightTextColor
		#region HotTrackColor

		/// <summary>
		/// HotTrack, ordinal 19, maps to SystemColors.HotTrack.
		/// </summary>
		public static System.Drawing.Color HotTrackColor { get { return GetColor( SystemColorValue.HotTrack ); } }

		public static System.Drawing.Color HotTrackColorStorage { get { return GetStorageColor( SystemColorValue.HotTrack ); } }

		#endregion // HotTrackColor
		#region InactiveBorderColor

		/// <summary>
		/// InactiveBorder, ordinal 20, maps to SystemColors.InactiveBorder.
		/// </summary>
		public static System.Drawing.Color InactiveBorderColor { get { return GetColor( SystemColorValue.InactiveBorder ); } }

		public static System.Drawing.Color InactiveBorderColorStorage { get { return GetStorageColor( SystemColorValue.InactiveBorder ); } }

		#endregion // InactiveBorderColor
		#region InactiveCaptionColor

		/// <summary>
		/// InactiveCaption, ordinal 21, maps to SystemColors.InactiveCaption.
		/// </summary>
		public static System.Drawing.Color InactiveCaptionColor { get { return GetColor( SystemColorValue.InactiveCaption ); } }

		public static System.Drawing.Color InactiveCaptionColorStorage { get { return GetStorageColor( SystemColorValue.InactiveCaption ); } }

		#endregion // InactiveCaptionColor
		#region InactiveCaptionTextColor

		/// <summary>
		/// InactiveCaptionText, ordinal 22, maps to SystemColors.InactiveCaptionText.
		/// </summary>
		public static System.Drawing.Color InactiveCaptionTextColor { get { return GetColor( SystemColorValue.InactiveCaptionText ); } }

		public static System.Drawing.Color InactiveCaptionTextColorStorage { get { return GetStorageColor( SystemColorValue.InactiveCaptionText ); } }

		#endregion // InactiveCaptionTextColor
		#region InfoColor

		/// <summary>
		/// Info, ordinal 23, maps to SystemColors.Info.
		/// </summary>
		public static System.Drawing.Color InfoColor { get { return GetColor( SystemColorValue.Info ); } }

		public static System.Drawing.Color InfoColorStorage { get { return GetStorageColor( SystemColorValue.Info ); } }

		#endregion // InfoColor
		#region InfoTextColor

		/// <summary>
		/// InfoText, ordinal 24, maps to SystemColors.InfoText.
		/// </summary>
		public static System.Drawing.Color InfoTextColor { get { return GetColor( SystemColorValue.InfoText ); } }

		public static System.Drawing.Color InfoTextColorStorage { get { return GetStorageColor( SystemColorValue.InfoText ); } }

		#endregion // InfoTextColor
		#region MenuColor

		/// <summary>
		/// Menu, ordinal 25, maps to SystemColors.Menu.
		/// </summary>
		public static System.Drawing.Color MenuColor { get { return GetColor( SystemColorValue.Menu ); } }

		public static System.Drawing.Color MenuColorStorage { get { return GetStorageColor( SystemColorValue.Menu ); } }

		#endregion // MenuColor
		#region MenuBarColor

		/// <summary>
		/// MenuBar, ordinal 26, maps to SystemColors.MenuBar.
		/// </summary>
		public static System.Drawing.Color MenuBarColor { get { return GetColor( SystemColorValue.MenuBar ); } }

		public static System.Drawing.Color MenuBarColorStorage { get { return GetStorageColor( SystemColorValue.MenuBar ); } }

		#endregion // MenuBarColor
		#region MenuHighlightColor

		/// <summary>
		/// MenuHighlight, ordinal 27, maps to SystemColors.MenuHighlight.
		/// </summary>
		public static System.Drawing.Color MenuHighlightColor { get { return GetColor( SystemColorValue.MenuHighlight ); } }

		public static System.Drawing.Color MenuHighlightColorStorage { get { return GetStorageColor( SystemColorValue.MenuHighlight ); } }

		#endregion // MenuHighlightColor
		#region MenuTextColor

		/// <summary>
		/// MenuText, ordinal 28, maps to SystemColors.MenuText.
		/// </summary>
		public static System.Drawing.Color MenuTextColor { get { return GetColor( SystemColorValue.MenuText ); } }

		public static System.Drawing.Color MenuTextColorStorage { get { return GetStorageColor( SystemColorValue.MenuText ); } }

		#endregion // MenuTextColor
		#region ScrollBarColor

		/// <summary>
		/// ScrollBar, ordinal 29, maps to SystemColors.ScrollBar.
		/// </summary>
		public static System.Drawing.Color ScrollBarColor { get { return GetColor( SystemColorValue.ScrollBar ); } }

		public static System.Drawing.Color ScrollBarColorStorage { get { return GetStorageColor( SystemColorValue.ScrollBar ); } }

		#endregion // ScrollBarColor
		#region WindowColor

		/// <summary>
		/// Window, ordinal 30, maps to SystemColors.Window.
		/// </summary>
		public static System.Drawing.Color WindowColor { get { return GetColor( SystemColorValue.Window ); } }

		public static System.Drawing.Color WindowColorStorage { get { return GetStorageColor( SystemColorValue.Window ); } }

		#endregion // WindowColor
		#region WindowFrameColor

		/// <summary>
		/// WindowFrame, ordinal 31, maps to SystemColors.WindowFrame.
		/// </summary>
		public static System.Drawing.Color WindowFrameColor { get { return GetColor( SystemColorValue.WindowFrame ); } }

		public static System.Drawing.Color WindowFrameColorStorage { get { return GetStorageColor( SystemColorValue.WindowFrame ); } }

		#endregion // WindowFrameColor
		#region WindowTextColor

		/// <summary>
		/// WindowText, ordinal 32, is the last real member and maps to SystemColors.WindowText.
		/// </summary>
		public static System.Drawing.Color WindowTextColor { get { return GetColor( SystemColorValue.WindowText ); } }

		public static System.Drawing.Color WindowTextColorStorage { get { return GetStorageColor( SystemColorValue.WindowText ); } }

		#endregion // WindowTextColor



		/// <summary>
		/// Private keys for GetStorageColor, numbered from 0 in declaration order, from
		/// ActiveBorder as 0 through WindowText as 32.
		/// </summary>
		private enum SystemColorValue
		{
			ActiveBorder,
			ActiveCaption,
			ActiveCaptionText,
			AppWorkspace,
			ButtonFace,
			ButtonHighlight,
			ButtonShadow,
			Control,
			ControlDark,
			ControlDarkDark,
			ControlLight,
			ControlLightLight,
			ControlText,
			Desktop,
			GradientActiveCaption,
			GradientInactiveCaption,
			GrayText,
			Highlight,
			HighlightText,
			HotTrack,
			InactiveBorder,
			InactiveCaption,
			InactiveCaptionText,
			Info,
			InfoText,
			Menu,
			MenuBar,
			MenuHighlight,
			MenuText,
			ScrollBar,
			Window,
			WindowFrame,
			WindowText,
			/// <summary>
			/// MaxValue is 33, one past WindowText, and has no case in the switch, so it yields
			/// Color.Empty.
			/// </summary>
			MaxValue
		} // SystemColorValue
	}
}
