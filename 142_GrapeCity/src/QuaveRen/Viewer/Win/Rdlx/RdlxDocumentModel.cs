/*
 * Document model for a rendered page report. It serves pages from an optional layout tree and
 * resolves drillthrough links by loading the target report from disk. It exports either through
 * the layout tree or by rendering the page document into a caller-supplied stream provider. An
 * annotations document is created on first request and released by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.IO;
using GrapeCity.QuaveRen.Viewer.Win.Rdlx.Base;
using GrapeCity.QuaveRen.Viewer.Wpf;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.DocumentModel;
using GrapeCity.Viewer.Common.Model.Interactivity;

namespace GrapeCity.QuaveRen.Viewer.Win.Rdlx
{
	[DocumentRenderer(typeof (RdlxDocumentRenderer.Factory))]
	internal partial class RdlxDocumentModel : InteractiveDocumentModel, IDisposable, IRendererProvider, IExportableDocument
	{
		/// <summary>
		/// Export options that require a page document and a stream provider, with both checked for
		/// null. Export fills Images and LayoutTree on the page-document path.
		/// </summary>
		public sealed class RdlxExportOptions : ExportOptions
		{
			private readonly PageDocument _pageDocument;
			private readonly StreamProvider _streamProvider;

			/// <summary>
			/// Secondary stream contents keyed by their original URI string, assigned by Export.
			/// </summary>
			internal IDictionary<string, byte[]> Images;

			public RdlxExportOptions(ExportType type, PageDocument pageDocument, StreamProvider streamProvider) : base(type)
			{
				if (pageDocument == null)
					throw new ArgumentNullException(nameof(pageDocument));
				if (streamProvider == null)
					throw new ArgumentNullException(nameof(streamProvider));
				this._pageDocument = pageDocument;
				this._streamProvider = streamProvider;
			}

			public RdlxExportOptions(ExportType type, IDictionary<string, string> settings, PageDocument pageDocument, StreamProvider streamProvider) : base(type, settings)
			{
				if (pageDocument == null)
					throw new ArgumentNullException(nameof(pageDocument));
				if (streamProvider == null)
					throw new ArgumentNullException(nameof(streamProvider));
				this._pageDocument = pageDocument;
				this._streamProvider = streamProvider;
			}

			public PageDocument PageDocument
			{
				get
				{
					return this._pageDocument;
				}
			}

			public StreamProvider StreamProvider
			{
				get
				{
					return this._streamProvider;
				}
			}

			public ILayoutTree LayoutTree { get; set; }
		}

		private ExternalAnnotationDocument _externalAnnotationsDocument;
		private readonly IRenderingExtension _renderer;
		private ILayoutTree _layoutTree;

		/// <summary>
		/// Returns null when the renderer given to the constructor is not an image rendering
		/// extension.
		/// </summary>
		IImageRenderingExtension IRendererProvider.Renderer
		{
			get
			{
				return this._renderer as IImageRenderingExtension;
			}
		}

		/// <summary>
		/// Releases only the annotations document and nulls it, so repeated calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (this._externalAnnotationsDocument == null)
				return;
			this._externalAnnotationsDocument.Dispose();
			this._externalAnnotationsDocument = null;
		}

		/// <summary>
		/// Without a layout tree, every index returns the shared empty page with no range check.
		/// Otherwise, an index outside 0..PageCount-1 throws, and each call builds a new RdlxPage
		/// carrying the current Margins.
		/// </summary>
		public override IPage GetPage(int pageIndex)
		{
			if (LayoutTree == null)
				return EmptyPage.Instance;
			if (pageIndex < 0 || pageIndex >= PageCount)
				throw new ArgumentException();
			return new RdlxPage(this.LayoutTree[pageIndex], null)
			{
				Margins = Margins
			};
		}

		/// <summary>
		/// For each parameter of the target report, the first drillthrough parameter with the same
		/// ordinal name and a non-null value is applied. Array values are appended to Values;
		/// scalars replace CurrentValue. Failures while applying values or creating the report go
		/// to the error handler and yield null.
		/// </summary>
		protected override DrillthroughAction CreateDrillthroughAction(IDrillthrough drillthrough, IErrorHandler errorHandler)
		{
			if (drillthrough == null)
				throw new ArgumentNullException(nameof (drillthrough));
			PageDocument drillThroughPageDocument = this.GetDrillThroughPageDocument(drillthrough, errorHandler);
			if (drillThroughPageDocument == null)
				return null;
			try
			{
				for (int index1 = 0; index1 < drillThroughPageDocument.Parameters.Count; ++index1)
				{
					Parameter parameter = drillThroughPageDocument.Parameters[index1];
					for (int index2 = 0; index2 < drillthrough.NumberOfParameters; ++index2)
					{
						DrillthroughParameter p = drillthrough.Parameters[index2];
						if (parameter.Name.Equals(p.Name, StringComparison.Ordinal) && p.Value != null)
						{
							if (p.Value is Array)
							{
								foreach (object obj in (object[])p.Value)
									parameter.Values.Add(new ParameterValue()
									{
										Value = obj
									});
								// Stops at the first match, so later drillthrough parameters with
								// the same name are not applied.
								break;
							}
							parameter.CurrentValue = p.Value;
							break;
						}
					}
				}
				RdlReport reportObject = new RdlReport(drillThroughPageDocument, true);
				// The drill report takes its handlers from the current document.
				reportObject.Document.InitializeReportHandlers(this.Document);
				return new DrillthroughAction(reportObject);
			}
			catch (Exception ex)
			{
				errorHandler.HandleError(new Exception(WpfResources.DrillthroughReportParametersFailed, ex));
			}
			return null;
		}

		/// <summary>
		/// Load failures are reported with the report name and turned into a null result instead of
		/// an exception.
		/// </summary>
		private PageDocument GetDrillThroughPageDocument(IDrillthrough drillthrough, IErrorHandler errorHandler)
		{
			try
			{
				return RdlxDocumentModel.LoadReportFromFile(drillthrough.ReportName, this.Document.PageReport.ResourceLocator, this.Document.PageReport.ConfigurationProvider);
			}
			catch (Exception ex)
			{
				errorHandler.HandleError(new Exception(string.Format(WpfResources.DrillthroughReportNotFoundOrFailed, drillthrough.ReportName), ex));
				return null;
			}
		}

		/// <summary>
		/// Candidates are tried in order: the name as given, then the name with its extension
		/// changed to rdl, then rdlx, the last two combined with the base URI's local path. For
		/// example, "Sales.old" checks "Sales.old", then base\Sales.rdl and base\Sales.rdlx. The
		/// first existing file is loaded with the given locator and configuration.
		/// </summary>
		private static PageDocument LoadReportFromFile(string reportName, ResourceLocator resourceLocator, IConfigurationProvider configurationProvider)
		{
			string str = ((IEnumerable<string>)new string[3]
			{
				null,
				"rdl",
				"rdlx"
			}).Select<string, string>((Func<string, string>)(ext =>
			{
				if (ext == null)
					return reportName;
				return Path.Combine(resourceLocator.BaseUri.LocalPath, Path.ChangeExtension(reportName, ext));
			})).FirstOrDefault<string>(new Func<string, bool>(File.Exists));
			// No candidate exists, so the caller's catch turns this into a reported error.
			if (string.IsNullOrEmpty(str))
				throw new FileNotFoundException();
			return new PageDocument(new PageReport(new FileInfo(str))
			{
				ResourceLocator = resourceLocator,
				ConfigurationProvider = configurationProvider
			});
		}

		/// <summary>
		/// Created on first access; after Dispose, the next access creates a fresh one.
		/// </summary>
		public override DocumentModel AnnotationsDocument
		{
			get
			{
				if (this._externalAnnotationsDocument == null)
					this._externalAnnotationsDocument = new ExternalAnnotationDocument(this);
				return this._externalAnnotationsDocument.Document;
			}
		}

		public RdlxDocumentModel(PageDocument document, IRenderingExtension renderer)
		{
			if (document == null)
				throw new ArgumentNullException(nameof (document));
			this.Document = document;
			this._renderer = renderer;
		}

		public Margin Margins { get; set; }

		/// <summary>
		/// A tree set through SetLayoutTree takes precedence; otherwise the virtual hook is used,
		/// which returns null unless overridden.
		/// </summary>
		public override ILayoutTree LayoutTree
		{
			get
			{
				return this._layoutTree ?? this.GetLayoutTreeForTests();
			}
		}

		/// <summary>
		/// Passing null falls back to GetLayoutTreeForTests on later reads.
		/// </summary>
		public void SetLayoutTree(ILayoutTree layoutTree)
		{
			this._layoutTree = layoutTree;
		}

		public virtual ILayoutTree GetLayoutTreeForTests()
		{
			return null;
		}

		internal PageDocument Document { get; private set; }

		/// <summary>
		/// Always Size.Empty.
		/// </summary>
		public override Size PaperSize
		{
			get
			{
				return Size.Empty;
			}
		}

		/// <summary>
		/// Returns false when no rendering extension exists for the export type. Settings are
		/// copied into a NameValueCollection first. With a renderer and a layout tree, the master
		/// report is rendered straight into the output stream. Otherwise RdlxExportOptions carrying
		/// a page document drive rendering through their stream provider. If neither branch runs,
		/// nothing is written and true is still returned.
		/// </summary>
		public bool Export(ExportOptions options, Stream stream)
		{
			IRenderingExtension renderingExtension = CreateRenderer(options.Type);
			if (renderingExtension == null)
				return false;
			NameValueCollection settings = new NameValueCollection();
			foreach (KeyValuePair<string, string> setting in (IEnumerable<KeyValuePair<string, string>>)options.Settings)
				settings.Add(setting.Key, setting.Value);
			if (this._renderer != null && this.LayoutTree != null)
			{
				SingleStreamStreamProvider streamProvider = new SingleStreamStreamProvider(stream);
				renderingExtension.Render(this.LayoutTree.MasterReport, streamProvider, settings);
			}
			else if (options is RdlxExportOptions && ((RdlxExportOptions)options).PageDocument != null)
			{
				StreamProvider streamProvider = ((RdlxExportOptions)options).StreamProvider;
				((RdlxExportOptions)options).PageDocument.Render(renderingExtension, streamProvider, settings);
				// The primary stream is cast to MemoryStream; copying Length bytes of its buffer
				// writes only the rendered bytes, not unused capacity.
				using (MemoryStream memoryStream = (MemoryStream)streamProvider.GetPrimaryStream().OpenStream())
					stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);

				((RdlxExportOptions)options).Images = GetResourcesFromStreamProvider(streamProvider);
				// Passes the model's explicitly set tree back to the caller; the test hook is not
				// consulted here.
				if (this._layoutTree != null)
					((RdlxExportOptions)options).LayoutTree = this._layoutTree;
			}
			return true;
		}

		/// <summary>
		/// Reads every secondary stream into a byte array keyed by its original URI string. Two
		/// streams with the same URI make Dictionary.Add throw.
		/// </summary>
		internal static Dictionary<string, byte[]> GetResourcesFromStreamProvider(StreamProvider streamProvider)
		{
			Dictionary<string, byte[]> dictionary = new Dictionary<string, byte[]>();
			foreach (StreamInfo secondaryStream in streamProvider.GetSecondaryStreams())
			{
				byte[] array = ((MemoryStream)secondaryStream.OpenStream()).ToArray();
				dictionary.Add(secondaryStream.Uri.OriginalString, array);
			}
			return dictionary;
		}

		/// <summary>
		/// Shared placeholder page used when there is no layout tree: it has empty paper info, no
		/// items, and GetItem always throws IndexOutOfRangeException.
		/// </summary>
		private class EmptyPage : IPage
		{
			private static readonly IPageItem[] EmptyArray = new IPageItem[0];
			public static readonly RdlxDocumentModel.EmptyPage Instance = new RdlxDocumentModel.EmptyPage();

			public PaperInfo PaperInfo
			{
				get
				{
					return PaperInfo.Empty;
				}
			}

			private EmptyPage()
			{
			}

			public IList<IPageItem> GetItems()
			{
				return (IList<IPageItem>)RdlxDocumentModel.EmptyPage.EmptyArray;
			}

			public IPageItem GetItem(int itemIndex)
			{
				throw new IndexOutOfRangeException();
			}
		}
	}
}
