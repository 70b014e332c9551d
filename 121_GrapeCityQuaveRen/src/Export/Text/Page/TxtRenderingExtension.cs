using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Text;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	/// <summary>
	/// The plain text export of page reports as a rendering extension (the viewers' export by name): lays the report
	/// out into pages and writes each page as lines of characters, each text box's text at the character cell of its
	/// place (the cell's size from <see cref="Settings"/>), the lines ended by the settings' LineEnding. Unlicensed, a
	/// page begins with the engine's evaluation notice, as the other page exports draw it. Written from its callers.
	/// </summary>
	public sealed class TxtRenderingExtension : IRenderingExtension, IConfigurable
	{
		private NameValueCollection _config;

		/// <summary>
		/// Renders the report's pages as text to the primary stream of <paramref name="streams"/>.
		/// </summary>
		public void Render(IReport report, StreamProvider streams, NameValueCollection settings)
		{
			if (report == null) throw new ArgumentNullException(nameof(report));
			if (streams == null) throw new ArgumentNullException(nameof(streams));
			_config = new NameValueCollection(settings ?? new NameValueCollection());
			var txtSettings = Settings.GetTxtRESettings(_config);
			try
			{
				using (var metrics = new TextMetricsProvider())
				using (var layout = LayoutEngineFactory.GetLayoutEngine().Layout(report, metrics, PageReportModel.TargetDeviceKind.Export, InteractivityType.None))
				using (var output = streams.CreatePrimaryStream("text/plain", ".txt").OpenStream())
				using (var writer = new StreamWriter(output, Encoding.UTF8))
				{
					foreach (var page in layout.Pages)
					{
						if (!string.IsNullOrEmpty(layout.EvaluationMessage))
							writer.Write(layout.EvaluationMessage + txtSettings.LineEnding);
						var lines = new SortedDictionary<int, StringBuilder>();
						foreach (var area in new[] { page.Header, page.BodyArea, page.Footer }.Where(a => a != null))
							Collect(area, lines, txtSettings);
						var last = lines.Count == 0 ? -1 : lines.Keys.Max();
						for (var row = 0; row <= last; row++)
							writer.Write((lines.TryGetValue(row, out var line) ? line.ToString().TrimEnd() : string.Empty) + txtSettings.LineEnding);
					}
				}
			}
			catch
			{
				// No half-written file is left behind.
				streams.CleanUpOnError();
				throw;
			}
		}

		/// <summary>
		/// Places the text of each text box under <paramref name="area"/> (areas lie at their place on the page, in
		/// twips) into the character lines, a line of its text a line of the page.
		/// </summary>
		private static void Collect(ILayoutArea area, SortedDictionary<int, StringBuilder> lines, TxtSettings settings)
		{
			if (area.ContentRange?.Owner is ITextBox box)
			{
				var text = new StringWriter();
				RenderersFactory.Instance.GetRenderer<ITextRenderer>(box).Render(text, box);
				var column = (int)Math.Round(area.Left / settings.CharWidthInTwips);
				var row = (int)Math.Round(area.Top / settings.CharHeightInTwips);
				foreach (var part in text.ToString().Replace("\r\n", "\n").Split('\n'))
					Put(lines, row++, column, part);
			}
			foreach (var child in area.Children)
				Collect(child, lines, settings);
		}

		private static void Put(SortedDictionary<int, StringBuilder> lines, int row, int column, string text)
		{
			if (!lines.TryGetValue(row, out var line))
				lines[row] = line = new StringBuilder();
			if (line.Length < column + text.Length)
				line.Append(' ', column + text.Length - line.Length);
			for (var i = 0; i < text.Length; i++)
				line[column + i] = text[i];
		}

		void IRenderingExtension.Render(IReport report, StreamProvider streams)
		{
			Render(report, streams, new NameValueCollection());
		}

		public ISettings GetSupportedSettings()
		{
			return GetSupportedSettings(false);
		}

		/// <summary>
		/// The text settings, filled from the configuration of the last Render.
		/// </summary>
		public ISettings GetSupportedSettings(bool fpl)
		{
			return new Settings(_config);
		}
	}
}
