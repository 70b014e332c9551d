/*
 * Declares helper types nested in EldeRaDocument, plus public result and option classes for images
 * and form-data export. ContentProcessor sends a content stream through the renderer base with an
 * identity matrix, and hands text arrays to the current state's bl object when one is set. The
 * font-usage classes hold per-subset relation lists and merge results, and their property setters
 * are internal. PdfImageInfo groups one image with the places it is drawn and the widget
 * annotations that refer to it. ExportFormDataOptions carries a single flag and a shared default
 * instance.
 */
#nullable disable
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Numerics;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Graphics.Images;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.TextMap;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Operators;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf
{
    public partial class EldeRaDocument
    {
        public delegate void SaveAsImageDelegate(GcBitmap bitmap, int pageIndex, int index);

		/// <summary>
		/// Because this is a struct, copying it copies the references, so every copy shares the
		/// same two HashSet instances and the same document.
		/// </summary>
		private struct CollectedState
		{
			public HashSet<EmbeddedFont> Owners;

			public DocumentStats Stats;

			public EldeRaDocument Document;

			public HashSet<IXObject> XObjects;
		}

		private enum ExportPhase
		{
			First = 0,
			Second = 1,
			Third = 2,
			Fourth = 3,
		}

		private delegate void BitmapSaver(GcBitmap bitmap, Stream stream);

		private class ContentProcessor : ContentStreamRenderer
		{
			/// <summary>
			/// The identity matrix leaves content coordinates unchanged. ErrorMode.b and a null
			/// final argument are fixed for every processor.
			/// </summary>
			public ContentProcessor(ContentStreamParser parser, PageResources resources)
				: base(parser, Matrix3x2.Identity, resources, ErrorMode.b, null)
			{
			}

			/// <summary>
			/// A text array seen while the graphics state has no bl object is skipped. Otherwise bl
			/// lays it out with the flag true and an empty operator position.
			/// </summary>
			protected override void OnTextArray(PdfArray array)
			{
				if (graphicsState.bl == null)
					return;
				graphicsState.bl.Layout(this, array, true, PdfOperatorPosition.Empty);
			}

			/// <summary>
			/// Run returns nothing and keeps no reference to the processor, so any effect must come
			/// from Initialize acting on the parser, the resources, or objects they reach.
			/// </summary>
			public static void Run(ContentStreamParser parser, PageResources resources)
			{
				ContentProcessor processor = new ContentProcessor(parser, resources);
				processor.Initialize();
			}
		}

		#region font stats

		public partial class FontsUsageStats
		{
			public partial class FontInfo
			{
				private readonly List<FontSubsetInfo> subsets = new List<FontSubsetInfo>();
				private readonly List<MergeInfo> merges = new List<MergeInfo>();
			}

			public class MergeInfo
			{
				private byte[] newFont;
				public byte[] NewFont
				{
					get { return newFont; }
					internal set { newFont = value; }
				}

				/// <summary>
				/// Returns the live list rather than a copy, so callers can add or remove fonts
				/// directly.
				/// </summary>
				public List<Font> MergedFonts
				{
					get { return mergedFonts; }
				}

				private readonly List<Font> mergedFonts = new List<Font>();
			}

			public class FontSubsetInfo
			{
				private string subsetName;
				private Font font;
				public string SubsetName
				{
					get { return subsetName; }
					internal set { subsetName = value; }
				}

				public Font Font
				{
					get { return font; }
					internal set { font = value; }
				}

				/// <summary>
				/// Each relation list starts empty and is returned live. Code that classifies
				/// subsets fills them by adding to these lists, since none of them has a setter.
				/// </summary>
				public List<FontSubsetInfo> Same
				{
					get { return sameSubsets; }
				}

				public List<FontSubsetInfo> Contains
				{
					get { return containsSubsets; }
				}

				public List<FontSubsetInfo> ContainedIn
				{
					get { return containedInSubsets; }
				}

				public List<FontSubsetInfo> Intersects
				{
					get { return intersectsSubsets; }
				}

				public List<FontSubsetInfo> Conflicts
				{
					get { return conflictsSubsets; }
				}

				private readonly List<FontSubsetInfo> sameSubsets = new List<FontSubsetInfo>();
				private readonly List<FontSubsetInfo> containsSubsets = new List<FontSubsetInfo>();
				private readonly List<FontSubsetInfo> containedInSubsets = new List<FontSubsetInfo>();
				private readonly List<FontSubsetInfo> intersectsSubsets = new List<FontSubsetInfo>();
				private readonly List<FontSubsetInfo> conflictsSubsets = new List<FontSubsetInfo>();
			}
		}

		#endregion
	}

	#region PdfImageInfo

	public class PdfImageInfo
	{
		private PdfImageBase image;
		/// <summary>
		/// Both lists are created with the object, so Locations and WidgetReferences are never null
		/// and start empty until filled.
		/// </summary>
		private List<PdfImageLocation> locations = new List<PdfImageLocation>();
		private List<PdfImageWidgetAnnotationReference> widgetReferences = new List<PdfImageWidgetAnnotationReference>();

		public PdfImageInfo(PdfImageBase image)
		{
			this.image = image;
		}

		public PdfImageBase Image
		{
			get { return this.image; }
		}

		public List<PdfImageLocation> Locations
		{
			get { return this.locations; }
		}

		public List<PdfImageWidgetAnnotationReference> WidgetReferences
		{
			get { return this.widgetReferences; }
		}
	}

	public class PdfImageLocation
	{
		private readonly Page page;
		private readonly AnnotationBase annotation_;
		private readonly FormXObject xObject;
		/// <summary>
		/// Placement of the image in page space. It is exposed as PageBounds.
		/// </summary>
		private readonly Quadrilateral pageBounds;

		private readonly Quadrilateral imgBounds;

		internal PdfImageLocation(Page page, AnnotationBase annotation, FormXObject xObject,
			Quadrilateral pageBounds, Quadrilateral imgBounds)
		{
			this.page = page;
			this.annotation_ = annotation;
			this.xObject = xObject;
			this.pageBounds = pageBounds;
			this.imgBounds = imgBounds;
		}

		/// <summary>
		/// Returns imgBounds, the last constructor argument, not pageBounds.
		/// </summary>
		internal Quadrilateral AnnotationBounds
		{
			get { return imgBounds; }
		}

		public Page Page
		{
			get { return this.page; }
		}

		public AnnotationBase Annotation
		{
			get { return this.annotation_; }
		}

		public FormXObject FormXObject
		{
			get { return this.xObject; }
		}

		public Quadrilateral PageBounds
		{
			get { return this.pageBounds; }
		}
	}

	public class PdfImageWidgetAnnotationReference
	{
		private readonly WidgetAnnotation widgetAnnotation;
		/// <summary>
		/// Name of the widget property under which the image is referenced.
		/// </summary>
		private readonly PdfName propName;

		internal PdfImageWidgetAnnotationReference(WidgetAnnotation widgetAnnotation, PdfName propName)
		{
			this.widgetAnnotation = widgetAnnotation;
			this.propName = propName;
		}

		public WidgetAnnotation WidgetAnnotation
		{
			get { return this.widgetAnnotation; }
		}

		public PdfName PropName
		{
			get { return this.propName; }
		}
	}

	#endregion

	public class ExportFormDataOptions
	{
		public bool ExportPasswordFields
		{
			get { return this.exportPasswordFields; }
			set { this.exportPasswordFields = value; }
		}

		/// <summary>
		/// Left at the bool default of false in a new instance, so password fields are not exported
		/// unless this is set.
		/// </summary>
		private bool exportPasswordFields;

		/// <summary>
		/// A single shared instance created with the flag false. Because the public setter works on
		/// it too, changing ExportPasswordFields through Default changes it for every reader of
		/// Default.
		/// </summary>
		internal static ExportFormDataOptions Default = new ExportFormDataOptions()
		{
			exportPasswordFields = false,
		};
	}
}
