/*
 * Holds what one Word export pass needs: the export settings, the Open XML part being written, the
 * license message, an optional renderers factory and a cancellation token. Fork copies these
 * shared inputs into a new context for another part. The copy gets its own empty PicturesCache and
 * PropertiesDictionary, so entries added while writing one part are not visible from another.
 */
using System.Collections.Generic;
using System.Threading;
using DocumentFormat.OpenXml.Packaging;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Core.Export.Word.Settings;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	internal sealed class DocxContext
	{
		public readonly CancellationToken Cancel;
		public readonly Dictionary<string, string> PicturesCache = new Dictionary<string, string>();

		public DocxContext(WordExportSettings wordSettings, OpenXmlPart currentPart, string licenseMessage, IRenderersFactory renderersFactory, CancellationToken cancel)
		{
			CurrentPart = currentPart;
			WordSettings = wordSettings;
			LicenseMessage = licenseMessage;
			RenderersFactory = renderersFactory;
			PropertiesDictionary = new Dictionary<string, string>();
			Cancel = cancel;
		}

		/// <summary>
		/// Without a token the export cannot be cancelled, because CancellationToken.None never
		/// signals.
		/// </summary>
		public DocxContext(WordExportSettings wordSettings, OpenXmlPart currentPart, string licenseMessage, IRenderersFactory renderersFactory = null) : this(wordSettings, currentPart, licenseMessage, renderersFactory, CancellationToken.None)
		{
		}

		public WordExportSettings WordSettings { get; private set; }
		public OpenXmlPart CurrentPart { get; private set; }
		public string LicenseMessage { get; }
		public IRenderersFactory RenderersFactory { get; }
		public Dictionary<string, string> PropertiesDictionary { get; private set; }

		public DocxContext Fork(OpenXmlPart currentPart) => new DocxContext(WordSettings, currentPart, LicenseMessage, RenderersFactory, Cancel);
	}
}
