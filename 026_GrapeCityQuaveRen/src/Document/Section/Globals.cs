using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing.Gdi;
using Microsoft.Win32;
using System.Security;
using System.Reflection;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Unit conversions. The document unit is 1/300 inch and a twip is 1/1440 inch. Device pixels
	/// use the reference Graphics DPI, which is cached after the first use.
	/// </summary>
	internal static class Globals
	{
		/// <summary>
		/// -1 marks "not read yet". The DotsPerInch getters call Init lazily on this.
		/// </summary>
		private static float m_fDotsPerInchX = -1;
		private static float m_fDotsPerInchY = -1;
		private static string m_strFontSmoothing;
		private static Assembly m_asmRTFExport=null;
		private static Assembly m_asmTextExport=null;

		public static void Init()
		{
			System.Drawing.Graphics g = SafeGraphics.ReferenceGraphics;
			m_fDotsPerInchX = g.DpiX;
			m_fDotsPerInchY = g.DpiY;
		}
		public static float DotsPerInchX
		{
			get
			{
				if (-1 == m_fDotsPerInchX)
					Init();
				return m_fDotsPerInchX;
			}
		}

		public static float DotsPerInchY
		{
			get
			{
				if (-1 == m_fDotsPerInchY)
					Init();
				return m_fDotsPerInchY;
			}
		}
		//convert document size  to inches 
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float DocumentToInches(float fx)
		{
			// 300 document units per inch, e.g. 600 -> 2.0 in.
			return fx / 300f;
		}
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float InchesToDocument(float fx)
		{
			return fx * 300f;
		}
		//convert from centimeters to inches
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float CentimetersToInches(float fx)
		{
			return fx / 2.54f;
		}
		//convert inches to centimeters
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float InchesToCentimeters(float fx)
		{
			return fx * 2.54f;
		}
		//convert from inches to device coordinates
		/// <param name="rectIn"></param>
		/// <returns></returns>
		public static System.Drawing.RectangleF InchesToDevice(System.Drawing.RectangleF rectIn)
		{
			return System.Drawing.RectangleF.FromLTRB(rectIn.X * DotsPerInchX, rectIn.Y * DotsPerInchY,
				rectIn.Right * DotsPerInchX, rectIn.Bottom * DotsPerInchY);
		}
		//convert from Inches to Horizontal device
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float InchesToDeviceX(float fx)
		{
			return fx * DotsPerInchX;
		}

		//convert from Inches to Vertical device
		/// <param name="fy"></param>
		/// <returns></returns>
		public static float InchesToDeviceY(float fy)
		{
			return fy * DotsPerInchY;
		}

		//help function to convert Inches to Twips
		/// <param name="fx"></param>
		/// <returns></returns>
		public static int InchesToTwipsX(float fx)
		{
			// Rounds to the nearest twip, e.g. 0.75 in -> 1080.
			return (int)Math.Round(fx * 1440);
		}
		//help function to convert Inches to Twips
		/// <param name="fy"></param>
		/// <returns></returns>
		public static int InchesToTwipsY(float fy)
		{
			return (int)Math.Round(fy * 1440);
		}
		//helper function for converting pixels to inches
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float PixelToInchesX(float fx)
		{
			return fx / DotsPerInchX;
		}
		//helper function for converting pixels to inches
		/// <param name="fy"></param>
		/// <returns></returns>
		public static float PixelToInchesY(float fy)
		{
			return fy / DotsPerInchY;
		}
		//convert twips to inchs
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float TwipsToInchesX(float fx)
		{
			// Rounded to 4 decimals, so 1440 twips -> 1.0 in exactly and 1000 -> 0.6944.
			return (float)Math.Round(fx / 1440f, 4);
		}
		//convert twips to inchs
		/// <param name="fy"></param>
		/// <returns></returns>
		public static float TwipsToInchesY(float fy)
		{
			return (float)Math.Round(fy / 1440f, 4);
		}

		//convert twips to device point
		/// <param name="fx"></param>
		/// <returns></returns>
		public static float TwipsToDeviceX(float fx)
		{
			// At 96 DPI, 1440 twips -> 96 px.
			return fx * DotsPerInchX / 1440f;
		}
		//convert twips to device point
		/// <param name="fy"></param>
		/// <returns></returns>
		public static float TwipsToDeviceY(float fy)
		{
			return fy * DotsPerInchY / 1440f;
		}
		/// <param name="nX"></param>
		/// <returns></returns>
		public static int TwipsToDeviceX(uint nX)
		{
			// Adding 0.5 before truncating rounds to the nearest pixel, since the value is never
			// negative for uint input.
			return (int)((double)nX * DotsPerInchX / 1440.0 + 0.5);
		}

		//convert twips to device point
		/// <param name="nY"></param>
		/// <returns></returns>
		public static int TwipsToDeviceY(uint nY)
		{
			return (int)((double)nY * DotsPerInchY / 1440 + 0.5);
		}

		/// <returns></returns>
		public static String FontSmoothing()
		{
			// The result is cached after the first lookup. When the value is absent it stays null,
			// so the registry is read again on the next call.
			if (m_strFontSmoothing == null)
			{
				//Check the options settings --> visual effects
				try
				{
					RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Control Panel\Desktop");
					object obj = key.GetValue("FontSmoothing");
					if (obj != null)
						m_strFontSmoothing = obj.ToString();
				}
				catch (SecurityException)
				{
					// Only SecurityException is caught, and in that case smoothing is reported as
					// "0".
					m_strFontSmoothing = "0"; //set by default 
				}
			}
			return m_strFontSmoothing;
		}

		public static Assembly ExportRTF
		{
			get
			{
				if (null == m_asmRTFExport)
				{
					// Loaded on first use and then cached for the life of the process.
					m_asmRTFExport = Assembly.Load(AssemblyNames5.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Word"));
				}
				return m_asmRTFExport;
			}
		}
		public static Assembly ExportText
		{
			get
			{
				if (null == m_asmTextExport)
				{
					m_asmTextExport = Assembly.Load(AssemblyNames5.GetAssemblyFullName("GrapeCity.QuaveRen.Export.Xml"));
				}
				return m_asmTextExport;
			}
		}
	}
}
