/*
 * Bundles an image's value, source and MIME type with a string key derived from the value, taken
 * from a raw value, an IImage or a style's background image. Each constructor computes the key
 * once through ComputeHash.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;

namespace GrapeCity.QuaveRen.Rendering.Image
{
	internal struct ImageLocator
	{
		private string mimeType;

		private readonly Report reportDef;

		private readonly object value;
 		private readonly ImageSource source;
		private string key;

		public ImageLocator(object value, ImageSource source)
		{
			this.MimeType = string.Empty;
			this.value = value;
			this.source = source;
			this.key = ComputeHash(value);
			this.reportDef = null;
		}

		public ImageLocator(IImage image)
		{
			this.value = image.Value;
			this.source = image.Source;
			this.key = ComputeHash(value);
			this.reportDef = null;
			this.MimeType = image.MimeType;
		}
		public string MimeType { 
			readonly get {
				return mimeType;
			}

			private set {
				mimeType = value;
			}
		}

		public static ImageLocator FromStyle(IStyle style, bool isNullImg, Report reportDef)
		{
			return new ImageLocator(style, isNullImg, reportDef);
		}

		public ImageLocator(IStyle evaluator, bool isNullImg, Report reportDef)
		{
			this.reportDef = reportDef;
			// A null style yields an empty locator: default source, no value and empty key and
			// MIME type.
			if (evaluator == null)
			{
				this.source = default(ImageSource);
				this.value = null;
				this.key = string.Empty;
				this.MimeType = string.Empty;
				return;
			}

			// With isNullImg the source and MIME type are still taken, but the value is dropped,
			// so the key is empty and HasValue is false.
			this.value = (isNullImg) ? null : evaluator.BackgroundImageValue;
			this.source = evaluator.BackgroundImageSource;
			this.key = ComputeHash(value);
			this.MimeType = evaluator.BackgroundImageMimeType;
		}

		public Report ReportDef { get { return reportDef; } }

		public object Value { get { return this.value; } }

		public bool HasValue {
			get
			{
				// An empty string counts as no value, same as null.
				if (Value is string)
					return (Value as string).Length > 0;
				return Value != null;
			}
		}

		public ImageSource Source { get{ return this.source; } }

		public string Key { get{ return this.key; } }

		/// <summary>
		/// Strings serve as their own key, DataVisualizerInfo supplies its own hash and byte arrays
		/// are hashed. Null or any other type gives an empty key, so all such values share one key.
		/// </summary>
		private static string ComputeHash(object value)
		{
			string h = string.Empty;			
			if (value == null)
				return h;

			if (value is string)
				h = value as string;
			else if(value is DataVisualizerInfo)
				return (value as DataVisualizerInfo).ComputeHash();
			else if (value is byte[])
				h = HashCalculator.ComputeSimpleStringHash((byte[]) value);
			else
				return h; 

			return h;
		}
	}
}
