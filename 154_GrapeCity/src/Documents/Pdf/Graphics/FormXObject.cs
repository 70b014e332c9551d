/*
 * Wraps a PDF form XObject dictionary and exposes its BBox, Matrix, resources, structure keys,
 * layer and associated files as properties that read and write that dictionary. A form can be
 * built empty, from a bounding box with new resources, or from a page. In the page case (Init,
 * CreateList), the page bounds are scaled by the page user unit, and the page's resources are
 * reused when the page already belongs to the target document. Otherwise only the resources its
 * content actually uses are collected and copied in, and the page content is then rewritten by
 * OptimizeContent into a memory stream with a ContentWriter. Drawing through Graphics appends to
 * that writer, which GetContentWriter creates lazily, and Render fits the form's transformed BBox
 * onto a target rectangle.
 */
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Renderer;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Numerics;
using Font = GrapeCity.Documents.Pdf.Text.Font;

namespace GrapeCity.Documents.Pdf.Graphics
{
	/// <summary>
	/// Represents an external object which may contain its own resources such as
	/// images, fonts, and structures.
	/// </summary>
	// spec: section 8.10 "Form xobjects"
	public class FormXObject : ContentStream, IXObject, IPdfDict, IPdfObject, IContentItem
	{
		/// <summary>
		/// Builds the shared starting GraphicsState used for content writing. Transforms and text
		/// matrices get their identity or default values, but most other parameters get
		/// out-of-range markers (float.MaxValue, enum -1, null) instead of PDF defaults.
		/// </summary>
		static FormXObject()
		{
			s_OperatorListOutputFlags = new GraphicsState()
			{
				Transform = GraphicsState.IdentityMatrix,
				OverprintStroke = false,
				StrokeAdjustment = true,
				OverprintFill = false,
				OverprintNonZero = false,
				TextMatrix = GraphicsState.DefaultTextMatrix,
				TextLineMatrix = GraphicsState.DefaultTextLineMatrix,
				LineWidth = float.MaxValue,
				LineCap = (LineCapStyle)(-1),
				LineJoin = (LineJoinStyle)(-1),
				MiterLimit = float.MaxValue,
				DashArray = null,
				DashPhase = float.MaxValue,
				BlendMode = (PdfBlendMode)(-1),
				StrokeAlpha = float.MaxValue,
				FillAlpha = float.MaxValue,
				StrokeColor = null,
				FillColor = null,
				RenderingIntent = (RenderingIntent)(-1),
				TextRise = float.MaxValue,
				CharacterScale = float.MaxValue,
				RenderFlags = int.MaxValue,
				FillColorSpace = null,
				StrokeColorSpace = null,
				BlendSpace = null,
				Font = null,
				SoftMaskName = null,
				FontSize = 0f,
				TextSpread = float.MaxValue,
				TextSkew = float.MaxValue,
				HorizontalScale = float.MaxValue,
				WordSpacing = float.MaxValue,
				TextRenderingMode = (TextRenderingMode)(-1),
				BaselineOffset = float.MaxValue
			};
		}

		/// <summary>
		/// Wraps an existing dictionary as is. The document is required because every property
		/// resolves references through Doc.
		/// </summary>
		internal FormXObject(

			EldeRaDocument doc,

			IPdfDict pdfObject) : base(pdfObject)
		{
			if (doc == null)
				throw new ArgumentNullException(nameof(doc));

			Doc = doc;
		}

		/// <summary>
		/// Starts a blank form with Type XObject, Subtype Form, FormType 1 and an identity Matrix.
		/// BBox and Resources are left for the calling constructor or caller to set.
		/// </summary>
		internal FormXObject(EldeRaDocument doc) : base(new PdfDictObject())
		{
			if (doc == null)
				throw new ArgumentNullException(nameof(doc));

			Doc = doc;

			m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.XObject);
			m_PdfObject.Set(PdfName.Std.Subtype, PdfName.Std.Form);
			m_PdfObject.Set(PdfName.Std.FormType, PdfNumber.Std.V1);
			m_PdfObject.Set(PdfName.Std.Matrix, PdfArray.IdentityMatrix);
		}

		// to create form xobject from page
		// spec: section 8.10.4 "Content streams"
		internal FormXObject(
			EldeRaDocument doc,
			RectangleF bounds,
			PageResources resources) : this(doc)
		{
			// The resources object is stored directly, so it is shared, not copied.
			m_PdfObject.Set(PdfName.Std.Resources, resources);
			m_PdfObject.SetRect(PdfName.Std.BBox, bounds);
		}

		internal FormXObject(EldeRaDocument doc, Page page, Stream stream, RectangleF bounds, float unit) : this(doc)
		{
			Init(page, stream, bounds, unit);
		}

		public FormXObject(
			EldeRaDocument doc,
			RectangleF bounds) : this(doc, bounds, PageResources.Create())
		{
		}

		/// <summary>
		///  The Bounds of the added form XObject are initialized to the Page's bounds.
		/// </summary>
		public FormXObject(
			EldeRaDocument doc,
			Page page) : this(doc)
		{
			// The page stream is only needed during Init, which rewrites it into this form's own
			// memory stream, so disposing it afterwards is safe.
			using (var ps = page.GetStream())
			{
				// A page without a content stream cannot be turned into a form.
				if (ps == null)
					throw new Exception(Strings.PageContentIsEmpty);

				Init(page, ps, page.Bounds, page.UserUnit);
			}
		}

		internal static FormXObject Wrap(EldeRaDocument doc, PdfStreamObjectBase pdfObject)
		{
			return new FormXObject(doc, (IPdfDict)pdfObject);
		}

		/// <summary>
		/// Copies only the BBox, Matrix and Resources entries, by reference. The content stream is
		/// not copied, so the clone starts with no drawing.
		/// </summary>
		internal FormXObject Clone()
		{
			var clone = new FormXObject(Doc);
			if (m_PdfObject.TryGetValue(PdfName.Std.BBox, out IPdfObject o))
				clone.m_PdfObject.Set(PdfName.Std.BBox, o);

			if (m_PdfObject.TryGetValue(PdfName.Std.Matrix, out o))
				clone.m_PdfObject.Set(PdfName.Std.Matrix, o);

			if (m_PdfObject.TryGetValue(PdfName.Std.Resources, out o))
				clone.m_PdfObject.Set(PdfName.Std.Resources, o);

			return clone;
		}

		///<inheritdoc/>
		public ICollection<Font> GetUsedFonts()
		{
			using (var ps = GetStream())
				return UsedFontCollector.CollectUsedFonts(Doc, ps, Resources);
		}

		/// <summary>
		/// Canvas at 72 dpi, sized to the BBox but with its origin moved to 0,0. Output goes
		/// through GetContentWriter, so drawing is added after any existing content.
		/// </summary>
		private EldeRaGraphics CreateAppearanceGraphics()
		{
			var bounds = Bounds;
			return
				new EldeRaGraphics(
					new EldeRaGraphics.CanvasState { Resolution2 = 72f, Bounds = new RectangleF(0, 0, bounds.Width, bounds.Height), Rotation = 0 },
					Doc, Resources, OnGraphicsDisposed, GetContentWriter);
		}

		/// <summary>
		/// The action runs only when a content stream exists; its return value is ignored.
		/// </summary>
		internal void ReadStream(Func<Stream, bool> action)
		{
			using (var ps = GetStream())
			{
				if (ps != null)
					action(ps);
			}
		}

		// This method creates a list of FormXObjects -- one for each page.  The contents of the list are the FormXObjects
		// that can be used to draw pages onto another document.
		// When the doc parameter is the same as the document the page is a part of, the result does not copy the pages
		// to another document, but instead creates a FormXObject referring to its resources and content.
		// If the pages are from another file, the result is such that the page appearance does not refer to the original
		// file's content or resources (i.e. creates a self contained copy of the page within the doc document).
		public static FormXObject[] CreateList(
			EldeRaDocument doc,
			IList<Page> pages) // can contain a page many times!
		{
			// Results line up with the input by index. A page listed twice gets two separate
			// forms.
			var result = new FormXObject[pages.Count];

			// One MergeDocumentsData per source document, reused for each of that document's
			// pages; only Target is changed per page.
			var mergeData = new Dictionary<EldeRaDocument, MergeDocumentsData>();
			for (int i = 0; i < pages.Count; i++)
			{
				Page page = pages[i];
				var formXObject = new FormXObject(doc);

				// Example: a 612x792 page with UserUnit 2 gets a BBox of 1224x1584 and a Matrix
				// that scales by 2.
				var bounds = page.Bounds;
				bounds.Width *= page.UserUnit;
				bounds.Height *= page.UserUnit;
				formXObject.m_PdfObject.SetRect(PdfName.Std.BBox, bounds);
				formXObject.m_PdfObject.SetMatrix(PdfName.Std.Matrix, new Matrix3x2(page.UserUnit, 0, 0, page.UserUnit, 0, 0), Matrix3x2.Identity);

				PageResources resources;
				var pageResources = page.Resources;

				var pageStream = page.GetStream();

				try
				{
					// A page of the same document, or one without resources, keeps its resource
					// references unchanged.
					if (page.Doc == doc || pageResources == null)
					{
						// maintain original references to resources already in this doc.
						resources = pageResources;
					}
					else
					{
						// copy the page resources to this doc.
						var parser = new ContentStreamParser2(page.Doc, pageStream, false, pageResources);
						// The processor walks the source content and records in the collector the
						// resources it references. BuildResources then copies just those into doc.
						var collector = new ResourceCollector();
						var processor = new ResourceCollectingProcessor(parser, pageResources, collector);

						processor.Initialize();

						if (!mergeData.TryGetValue(page.Doc, out MergeDocumentsData md))
						{
							md = new MergeDocumentsData()
							{
								Options = new MergeDocumentOptions
								{
									IsSourceMerged = false
								},
								SourceDoc = page.Doc,
								Doc = doc,
								UsesBuilder = true
							};
							mergeData.Add(page.Doc, md);
						}
						md.Target = pageResources;
						resources = collector.BuildResources(md);
					}

					// OptimizeContent reads the page content into formXObject.m_Stream (passed by
					// ref, so it may be replaced) and returns the writer that later drawing
					// continues with.
					formXObject.m_PdfObject.Set(PdfName.Std.Resources, resources);
					formXObject.m_Stream = new MemoryStream();
					formXObject.m_Writer = OptimizeContent(doc, pageStream, ref formXObject.m_Stream, resources, s_OperatorListOutputFlags);
				}
				finally
				{
					// Runs even if resource copying fails. GetStream can return null, hence the
					// check.
					if (pageStream != null)
						pageStream.Dispose();
				}

				result[i] = formXObject;
			}

			return result;
		}

        /// <summary>
        /// Creates an empty wrapper for a merge target; CopyFromForMerge fills it afterwards.
        /// </summary>
        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData md)
        {
            return new FormXObject(md.Doc, (IPdfDict)null); 
        }

        /// <summary>
        /// After the base copy, the source resources are cloned with the builder. ReadStream is
        /// passed as a callback that gives access to the source form's content.
        /// </summary>
        private protected override void CopyFromForMerge(PdfWrapperBase pdfWrapperBase, MergeDocumentsData md)
        {
            base.CopyFromForMerge(pdfWrapperBase, md);
            var f = (FormXObject)pdfWrapperBase;
            var resources = f.Resources;
            if (resources != null)
                Resources = md.CloneWithBuilder(resources, f.ReadStream);
        }

		/// <summary>
		/// Same steps as the loop body in CreateList, but for a single page. It uses a fresh
		/// MergeDocumentsData that is marked IsCopyPending.
		/// </summary>
		void Init(Page page, Stream pageStream, RectangleF bounds, float unit)
		{
			bounds.Width *= unit;
			bounds.Height *= unit;
			m_PdfObject.SetRect(PdfName.Std.BBox, bounds);

			m_PdfObject.SetMatrix(
				PdfName.Std.Matrix, new Matrix3x2(unit, 0, 0, unit, 0, 0), Matrix3x2.Identity);

			// spec: section 7.8.3 Resource Dictionaries:
			PageResources resources;
			var pageResources = page.Resources;
			if (page.Doc == Doc || pageResources == null)
			{
				resources = pageResources;
			}
			else
			{
				var parser = new ContentStreamParser2(page.Doc, pageStream, false, pageResources);
				var collector = new ResourceCollector();
				var processor = new ResourceCollectingProcessor(parser, pageResources, collector);

				processor.Initialize();

				resources = collector.BuildResources(
					new MergeDocumentsData()
					{
						IsCopyPending = true,
						Options = new MergeDocumentOptions
						{
							IsSourceMerged = false
						},
						SourceDoc = page.Doc,
						Doc = Doc,
						UsesBuilder = true,
						Target = pageResources
					});
			}

			m_PdfObject.Set(PdfName.Std.Resources, resources);
			m_Stream = new MemoryStream();
			m_Writer = OptimizeContent(Doc, pageStream, ref m_Stream, resources, s_OperatorListOutputFlags);
		}

		/// <summary>
		/// Created once and cached in m_Writer. When the dictionary is already a stream, its
		/// existing content is run through OptimizeContent so that new operators follow it.
		/// Otherwise an empty writer starts from a copy of the shared state.
		/// </summary>
		internal ContentWriter GetContentWriter()
		{
			if (m_Writer == null)
			{
				var stream = m_PdfObject as PdfStreamObjectBase;
				if (stream != null)
				{
					m_Stream = new MemoryStream();
					using (var content = stream.GetStreamInfo())
						m_Writer = OptimizeContent(Doc, content.Stream, ref m_Stream, Resources, s_OperatorListOutputFlags);
				}
				else
				{
					m_Stream = new MemoryStream();
					m_Writer = new ContentWriter(Doc, m_Stream, null, false);
					m_Writer.State.CopyFrom(s_OperatorListOutputFlags);
				}
			}
			return m_Writer;
		}

		/// <summary>
		/// Uses the form's own resources, or the caller's resources when the form has none. A form
		/// without a stream reports None.
		/// </summary>
		internal TransparencyFeatures GetTransparencyFeatures(PageResources resources, bool ignoreErrors = true)
		{
			using (var ps = GetStream())
			{
				if (ps != null)
				{
					var r = Resources ?? resources;
					var parser = new ContentStreamParser2(Doc, ps, false, r);
					return TransparencyScanner.Scan(parser, r, ignoreErrors ? ErrorMode.Ignore : ErrorMode.Throw);
				}
				return TransparencyFeatures.None;
			}
		}

		internal void Render(
			GcGraphics g,
			RectangleF bounds,
			ViewState vs,
			Matrix3x2 matrix,
			PageResources resources,
			RenderingCache cache,
			ErrorMode errorMode)
		{
			using (var ps = GetStream())
			{
				var res = Resources ?? resources;
				var parser = new ContentStreamParser2(Doc, ps, true, res);

				var formMatrix = Matrix;
				var formBounds = Bounds;
				// tb is the BBox mapped through the form Matrix. If the BBox has no positive width
				// or height, the target bounds are used instead, which makes the fit a no-op scale
				// of 1.
				RectangleF tb = (formBounds.Width > 0 && formBounds.Height > 0) ?
					formMatrix.Transform(formBounds).ToRect() : bounds;

				// Fits tb onto bounds. Example: with tb = (0,0,100,50) and bounds =
				// (10,20,200,100), the scale is 2,2 and the offset is 10,20.
				var aggMatrix = new Matrix3x2(bounds.Width / tb.Width, 0, 0, bounds.Height / tb.Height, bounds.X - tb.X, bounds.Y - tb.Y);

				// System.Numerics multiplies row vectors, so points pass through the form Matrix
				// first, then the fit, then the caller's matrix.
				aggMatrix = Matrix3x2.Multiply(formMatrix, aggMatrix);
				aggMatrix = Matrix3x2.Multiply(aggMatrix, matrix);

				// The current graphics transform; hostMatrix adds it after the form's own mapping.
				var invPageMatrix = g.GetTransformInternal();
				var hostMatrix = Matrix3x2.Multiply(aggMatrix, invPageMatrix);

				var renderer = new PdfCanvasRenderer(
					parser,
					aggMatrix,
					res,
					g,
					cache,
					errorMode,
					hostMatrix.Transform(formBounds).ToRect(),
					true, vs);

				// The clip is pushed while hostMatrix is active, so formBounds are taken in form
				// space. The transform is then restored before rendering, because the renderer
				// applies aggMatrix itself. The clip is released when the using block ends.
				g.SetTransformInternal(hostMatrix);
				using (g.PushClip(formBounds))
				{
					g.SetTransformInternal(invPageMatrix);
					renderer.Initialize();
				}
			}
		}

		/// <summary>
		/// Serializes the operators into a new memory stream that replaces the form's content.
		/// </summary>
		internal void SetOperators(OperatorList operatorList)
		{
			var ms = new MemoryStream();
			OperatorList.WriteOperators(operatorList, ms, Doc);

			SetContent(ms, false);
		}

		internal PageResources Resources
		{
			// Resolves the Resources entry, directly or by reference, into a PageResources
			// wrapper. It yields null when the entry is missing, which callers such as Render
			// handle by falling back.
			get => PdfResolveHelpers.GetDictWrapperInline<PageResources, IPdfDict>(m_PdfObject, PdfName.Std.Resources, Doc, PageResources.Wrap);
			set => m_PdfObject.Set(PdfName.Std.Resources, value);
		}

		internal int? StructParentKey
		{
			get => m_PdfObject.GetInt(PdfName.Std.StructParent);
			set
			{
				// Skips the write when the value is unchanged, leaving the dictionary untouched.
				if (StructParentKey == value)
					return;
				m_PdfObject.SetInt(PdfName.Std.StructParent, value);
			}
		}

		internal int? StructParents
		{
			get => m_PdfObject.GetInt(PdfName.Std.StructParents);
			set
			{
				if (StructParents == value)
					return;
				m_PdfObject.SetInt(PdfName.Std.StructParents, value);
			}
		}

		internal TransparencyGroupWrapper GroupAttributes
		{
			get => PdfResolveHelpers.GetDictWrapperInline<TransparencyGroupWrapper, IPdfDict>(m_PdfObject, PdfName.Std.Group, Doc, TransparencyGroupWrapper.Create);
			set => m_PdfObject.Set(PdfName.Std.Group, value);
		}

		/// <summary>
		/// Gets or sets the Optional Content Group that controls visibility of the content.
		/// </summary>
		public OptionalContentIdentifier Layer
        {
			get => PdfResolveHelpers.GetDictWrapperInline<OptionalContentIdentifier, IPdfDict>(this, PdfName.Std.OC, Doc, OptionalContentIdentifier.CreateTyped);
			set
            {
				// Same unchanged-value check as the other setters, here comparing wrappers.
				if (Layer == value)
					return;
				m_PdfObject.Set(PdfName.Std.OC, value);
			}
        }

		public bool HasAssociatedFiles
		{
			// True only when the AF entry holds at least one item.
			get => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.AF, true) > 0;
		}

		/// <summary>
		/// Gets the files associated with the FormXObject.
		/// </summary>
		public AssociatedFiles AssociatedFiles
		{
			get => AssociatedFiles.FromDict(Doc, m_PdfObject, PdfName.Std.AF, true);
		}

		public EldeRaDocument Doc { get; }

		public RectangleF Bounds
		{
			// Returns RectangleF.Empty when BBox is missing, which Render treats as "use the
			// target bounds".
			get => m_PdfObject.GetRect(PdfName.Std.BBox, RectangleF.Empty);
			set
			{
				if (Bounds == value)
					return;
				m_PdfObject.SetRect(PdfName.Std.BBox, value);
			}
		}

		public Matrix3x2 Matrix
		{
			// A missing Matrix reads as identity.
			get => m_PdfObject.GetMatrix(PdfName.Std.Matrix, Matrix3x2.Identity);
			set
			{
				if (Matrix == value)
					return;
				m_PdfObject.SetMatrix(PdfName.Std.Matrix, value);
			}
		}

		/// <summary>
		/// Gets the <see cref="EldeRaGraphics"/> which can be used to draw directly on top of this FormXObject.
		/// </summary>
		public EldeRaGraphics Graphics
		{
			get
			{
				// Decryption is checked on every access. The graphics object is created only once.
				Doc.CheckDecryption();
				if (m_Graphics == null)
					m_Graphics = CreateAppearanceGraphics();
				return m_Graphics;
			}
		}

		/// <summary>
		/// Maps the interface's StructParent onto the StructParentKey property, so both share its
		/// unchanged-value check.
		/// </summary>
		int? IContentItem.StructParent
		{
			get => StructParentKey;
			set => StructParentKey = value;
		}

		int? IContentItem.StructParents
		{
			get => StructParents;
			set => StructParents = value;
		}

		/// <summary>
		/// A single instance shared by all forms. ContentWriter copies its values into its own
		/// state, while OptimizeContent receives the instance itself.
		/// </summary>
		readonly static GraphicsState s_OperatorListOutputFlags;
	}
}
