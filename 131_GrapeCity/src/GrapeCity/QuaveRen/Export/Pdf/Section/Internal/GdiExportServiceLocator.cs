/*
 * Finds the assembly holding the Windows PDF export implementation once, in the static
 * constructor, and creates its export service by reflection on request. It first matches
 * already-loaded assemblies by full name, ignoring spaces and case. It then tries Assembly.Load
 * and finally falls back to the assembly containing SectionReport. GetGdiExportService returns
 * null rather than throwing on any failure.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.Internal
{
	using System;
	using System.Reflection;

	abstract class GdiExportServiceLocator
	{
		private const string WinPdfAssemblyFullName = "GrapeCity.QuaveRen.Export.Pdf.Win, Version=17.3.0.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff";

		static GdiExportServiceLocator()
		{
			try
			{
				// Spaces are stripped from both names so differing spacing after the commas still
				// matches.
				string asmName = WinPdfAssemblyFullName.Replace(" ", string.Empty);
				
				AppDomain domain = AppDomain.CurrentDomain;
				foreach ( var asm in domain.GetAssemblies() )
				{
					string asmFullName = asm.FullName.Replace(" ", string.Empty);
					
					if(asmName.Equals(asmFullName, StringComparison.InvariantCultureIgnoreCase))
					{
						WinPdfAssembly = asm;
						return;
					}
				}

				try
				{
					WinPdfAssembly = Assembly.Load(WinPdfAssemblyFullName);
				}
				catch 
				{
					WinPdfAssembly = typeof(QuaveRen.SectionReport).Assembly;
				}
			}
			catch (Exception)
			{
				WinPdfAssembly = null;
			}
		}

		protected static readonly Assembly WinPdfAssembly;

		internal static IGdiPdfExportService GetGdiExportService()
		{
			try
			{
				if ( WinPdfAssembly == null )
					return null;

				var type = WinPdfAssembly.GetType( "GrapeCity.QuaveRen.Export.Pdf.Win.PdfExport", false, true );
				return type != null ? (IGdiPdfExportService)Activator.CreateInstance( type ) : null;
			}
			catch
			{
				return null;
			}
		}
	}
}
