/*
 * Turns a GraphicsPath, in place, into its outline: it gets the path's native GDI+ handle through
 * reflection and passes it to the native GdipWindingModeOutline call. The reflected field is
 * looked up once and cached.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing
{
	using System;
	using System.Drawing;
	using System.Reflection;
	using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
	using System.Runtime.InteropServices;
	using System.Drawing.Drawing2D;
	
	internal static class GdiplusHelper
	{
		// Static Fields
		// Shared default gdiplus graphics object
		public static readonly Graphics DefaultGraphics = Graphics.FromImage(new System.Drawing.Bitmap(1, 1));
		// Cached field info for the NativePath property.
		private static FieldInfo nativePath;
		
		/// <summary>
		/// Flatness tolerance for the native outline call, which sets how finely curves become line
		/// segments.
		/// </summary>
		private const float FlatnessDefault = 0.25f;

		[DllImport("gdiplus.dll", EntryPoint = "GdipWindingModeOutline", ExactSpelling = true, CharSet = CharSet.Unicode, SetLastError = true)]
		private static extern Status GdipWindingModeOutline(
			IntPtr pathHandle, IntPtr matrix, float flatness);

		/// <summary>
		/// Returns false without changing the path when the handle field is not found or holds
		/// zero. Otherwise it returns true only if the native call reports Ok.
		/// </summary>
		public static bool OutlineGraphicsPath(GraphicsPath path)
		{
			IntPtr handle = IntPtr.Zero; 
			if(NativePath != null)
			{
				handle = (IntPtr)NativePath.GetValue(path);
			}
			return handle != IntPtr.Zero &&
				GdipWindingModeOutline(handle, IntPtr.Zero, FlatnessDefault) == Status.Ok;
		}

		// Properties
		private static FieldInfo NativePath
		{
			get
			{
				// If the lookup fails, the field stays null, so the search runs again on each
				// call.
				if(nativePath == null)
				{
					nativePath = typeof(GraphicsPath).GetField("nativePath", 
						BindingFlags.Instance | 
						BindingFlags.GetField |
						BindingFlags.SetField |
						BindingFlags.NonPublic);
				}
				return nativePath;
			}
		}

		#region Status

		/// <summary>
		/// Only Ok is checked.
		/// </summary>
		private enum Status
		{
			Ok = 0,
			GenericError = 1,
			InvalidParameter = 2,
			OutOfMemory = 3,
			ObjectBusy = 4,
			InsufficientBuffer = 5,
			NotImplemented = 6,
			Win32Error = 7,
			WrongState = 8,
			Aborted = 9,
			FileNotFound = 10,
			ValueOverflow = 11,
			AccessDenied = 12,
			UnknownImageFormat = 13,
			FontFamilyNotFound = 14,
			FontStyleNotFound = 15,
			NotTrueTypeFont = 16,
			UnsupportedGdiplusVersion = 17,
			GdiplusNotInitialized = 18,
			PropertyNotFound = 19,
			PropertyNotSupported = 20,
			ProfileNotFound = 21
		}
	
		#endregion
	}

}
