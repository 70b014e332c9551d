/*
 * Static helpers that assemble the viewer's rendering pieces: text metrics and bitmap renderers
 * from a font factory, the Excel exporter, the custom-code context for page reports, Word
 * encryption and the rendering service itself. Encryption is wired up only when the platform is
 * Win32NT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;
using GrapeCity.QuaveRen.Core.Scripting;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Export.Excel.Page;
using GrapeCity.QuaveRen.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Export.Image.Page;
using GrapeCity.QuaveRen.Export.Svg.Page;
using GrapeCity.QuaveRen.Export.Word.Page;
using GrapeCity.QuaveRen.Export.Word.Section;
using GrapeCity.QuaveRen.Export.Xml.Section;
using GrapeCity.QuaveRen.Expressions.Remote;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.QuaveRen.Aspnetcore.Viewer.Services;
using GrapeCity.QuaveRen.Export.Text.Page;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Loader;
using GrapeCity.QuaveRen.ReportsCore;

namespace GrapeCity.QuaveRen.Web.Viewer.Endpoints
{
	internal static class ReportServiceFactory
	{
		public static ITextMetricsProvider GetTextMetricsProvider(IFontsFactory fonts)
		{
#pragma warning disable 618
			return new TextMetricsProvider(fonts, true);
#pragma warning restore 618
		}

		public static IRenderersFactory GetRenderersFactory(this IFontsFactory fonts)
		{
			return new BitmapRenderersFactory(fonts, null, GetImageConverter());
		}

		public static string[] GetAvailableExports()
		{
            return new[] {
                "Doc",
                "Docx",
                "Pdf",
                "Xls",
                "Xlsx",
                "Csv",
                "Json",
                "Xml",
                "Tiff",
                "Mht",
            };
        }

		public static CustomContextHolder GetRdlCustomContext()
		{
			// One loader is shared by every "Code" factory call and by the cleanup callback.
			// Disposing the holder therefore disposes the loader used for all custom code built
			// through it.
			var assemblyLoader = new AssemblyLoader();
			return new CustomContextHolder(new Dictionary<string, Func<CustomContextArgs, object>>()
            {
                 ["Code"] = args =>
                {
                  // Lazy defers reading args.Parameters until the code builder actually asks for
                  // them.
                  var lazyParameters = new Lazy<GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Parameters>(() => args.Parameters);
                  return ReportCustomCodeBuilder.Build(args.Report, null, assemblyLoader, lazyParameters);
                }
            }, () => assemblyLoader.Dispose());
		}

		public static ExcelExport GetExcelExport(this IFontsFactory fonts)
		{
			// On Win32NT the exporter gets an encryption routine; on other platforms it gets null.
			return new ExcelExport(
				GetTextMetricsProvider(fonts),
				GetRenderersFactory(fonts),
				System.Environment.OSVersion.Platform == PlatformID.Win32NT ? global::GrapeCity.SpreadBuilder.EncryptedOpenXmlTools.Export : (Action<Stream,Stream,string>) null);
		}

		public static void EncryptDocx(this Stream stream, WordSecurity securitySettings)
		{
            // Rewinding first leaves the stream at its start even on the early returns below.
            stream.Position = 0;
			
            if (System.Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
				return;
			}
			
            if (String.IsNullOrEmpty(securitySettings.Password))
            {
                return;
            }
			
            using (var ms = new MemoryStream())
            {
                // Encrypts into a separate buffer because the source stream is read while the
                // output is produced.
                global::GrapeCity.SpreadBuilder.EncryptedOpenXmlTools.Export(stream, ms, securitySettings.Password);

                stream.Position = 0;
                ms.WriteTo(stream);
                // Truncates to the encrypted length so no bytes of a longer original remain; the
                // position is left at the end of the data.
                stream.SetLength(ms.Length);
            }
		}

		public static IImageConverterService GetImageConverter()
		{
			return GrapeCity.QuaveRen.ReportsCore.Tools.ImageConverterService.Instance;
		}

		public static IReportRenderer GetRenderingService(RenderingConfiguration rdlConfig)
		{
			return new ReportRenderingService(rdlConfig);
		}
	}
}
