/*
 * Bundles an image's value, its source and an optional report definition, and derives a string key
 * from the value to identify the image. The constructors take these from a raw value, an IImage or
 * a style's background image.
 */
using ImageSource = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ImageSource;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal struct ImageLocator2
	{
		private readonly Report _reportDef;
		private readonly object _value;
		private readonly ImageSource _source;
		private string _key;

		public ImageLocator2(object value, ImageSource source)
		{
			_reportDef = null;
			_value = value;
			_source = source;
			_key = GetValueKey(value);
		}
		public ImageLocator2(IImage image)
		{
			_reportDef = null;
			_value = image.Value;
			_source = image.Source;
			_key = GetValueKey(_value);
		}

		/// <summary>
		/// A null evaluator leaves no value, an empty key and the default source; isNullImg drops
		/// the background value but keeps its source, so the key is empty.
		/// </summary>
		public ImageLocator2(IStyle evaluator, bool isNullImg, Report reportDef)
		{
			_key = string.Empty;
			_reportDef = reportDef;
			_value = null;
			_source = default(ImageSource);
			if (evaluator == null)
				return;

			object v = isNullImg ? null : evaluator.BackgroundImageValue;
			_value = v;
			_source = evaluator.BackgroundImageSource;
			_key = GetValueKey(_value);
		}

		public Report ReportDef { get { return _reportDef; } }
		public object Value { get { return _value; } }

		public bool HasValue
		{
			get
			{
				// An empty string counts as no value, so a blank name or path is treated like a
				// missing image.
				if (Value is string)
					return (Value as string).Length > 0;
				else
					return Value != null;
			}
		}
		public ImageSource Source { get { return _source; } }
		public string Key { get { return _key; } }

		private static string GetValueKey(object value)
		{
			// A string is its own key, data visualizer info and byte arrays are hashed, and any
			// other type keeps the empty key.
			string result = string.Empty;
			switch (value)
			{
				case string _:
					result = value as string;
					break;
				case DataVisualizerInfo _:
					return (value as DataVisualizerInfo).ComputeHash();
				case byte[] _:
					result = HashCalculator.ComputeSimpleStringHash(value as byte[]);
					break;
			}
			return result;
		}
	}
}
