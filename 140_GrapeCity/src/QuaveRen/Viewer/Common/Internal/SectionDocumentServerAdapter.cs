/*
 * Adapts section-report data to the viewer's document model. RecordImageItem turns a resourced
 * canvas record into a page image item. Its bounds are clipped to the narrowest preceding
 * rectangle or clip, and each GetImage call renders a fresh bitmap at the requested DPI.
 * ReportParameterModel wraps a section-report parameter. It parses the parameter's default text
 * into a typed value, remembers how booleans and strings were written, and writes validated values
 * back to the parameter in that same style.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Drawing;
using System;
using System.Linq;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	using Rect = global::GrapeCity.Viewer.Common.Rect;

	internal partial class RecordImageItem : global::GrapeCity.Viewer.Common.Model.DocumentModel.IImageItem, global::GrapeCity.Viewer.Common.Model.DocumentModel.IPageItem
	{
		private readonly Rect _bounds;
		private readonly int _index;
		private readonly Func<float, float, Image> _imageGetter;
		public RecordImageItem(Document.Section.ResourcedCanvasItem record, int index)
		{
			if (record == null)
				throw new ArgumentNullException("record");
			if (!Acceptable(record))
				throw new ArgumentException("Unacceptable record type:" + record.GetType());
			_bounds = record.Bounds.ToRect();
			_index = index;
			// _index must be assigned before this call because GetBounds reads it through
			// ItemIndex; the result replaces the record's own bounds.
			_bounds = GetBounds(record, ItemIndex);
			// Each call loads the image again and returns a new bitmap sized to the clip bounds
			// scaled by the DPI, for example a 2 by 1 size at 96 DPI gives 192 by 96 pixels.
			_imageGetter = (dpiX, dpiY) =>
			{
				var size = _bounds.Size.Scale(dpiX, dpiY).ToSystemRound();
				var bmp = new Bitmap(size.Width, size.Height);
				using (var g = Graphics.FromImage(bmp))
				{
					var img = GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility.ImageUtils.LoadImage(record);
					// If no image can be loaded, a transparent bitmap of the same size is
					// returned.
					if (img == null)
					{
						g.Clear(Color.Transparent);
						return bmp;
					}

					var rImg = record.Bounds.ToRect();
					// A record wider than its clip is drawn at full size, offset by its origin
					// relative to the clip, so only the part inside the clip lands on the bitmap;
					// otherwise the image is stretched to fill the bitmap.
					if(rImg.Width > _bounds.Width)
					{
						var pt = new Point(
							(int)((rImg.X - _bounds.X) * dpiX), 
							(int)((rImg.Y - _bounds.Y) * dpiY)
							);
						g.DrawImageUnscaled(img, new Rectangle(pt, size));
					}
					else
						g.DrawImage(img, new Rectangle(Point.Empty, size));
					img.Dispose();
				}
				return bmp;
			};
		}

		/// <summary>
		/// Walks backward from itemIndex to the first ControlInfo and collects the bounds of Rect
		/// and IntersectClip items plus the record's own bounds, then returns the narrowest. For a
		/// 200-wide record after a 120-wide IntersectClip, the 120-wide rectangle wins. The list
		/// always holds the record's bounds, so First cannot throw.
		/// </summary>
		internal static Rect GetBounds(Document.Section.ResourcedCanvasItem record, int itemIndex)
		{
			var rects = new List<Rect>();
			var items = record.Page.CanvasItems;
			for (var i = itemIndex; i >= 0; i--)
			{
				var item = items[i];
				if(item is Document.Section.ControlInfo)
					break;

				var rect = item as Document.Section.Rect;
				var intersect = item as Document.Section.IntersectClip;

				if (rect != null)
					rects.Add(rect.Bounds.ToRect());

				if (intersect != null)
					rects.Add(intersect.Bounds.ToRect());
			}
			rects.Add(record.Bounds.ToRect());
			return rects.OrderBy(r=>r.Width).First();
		}

		public int ItemIndex { get { return _index; } }

		public Rect Bounds { get { return _bounds; } }

		/// <summary>
		/// The caller owns the returned bitmap and is responsible for disposing it.
		/// </summary>
		public IDisposable GetImage(float dpiX, float dpiY)
		{
			return _imageGetter(dpiX, dpiY);
		}
	}

	internal sealed class ReportParameterModel : ActiveModel, IReportParameter
	{
		/// <summary>
		/// Shared empty read-only lists, so the parameter offers no available values, value list or
		/// dependent parameters.
		/// </summary>
		private static readonly IList<IReportParameterValue> __valuesStub = new List<IReportParameterValue>().AsReadOnly();
		private static readonly IList<IReportParameterValue> __availValuesStub = new List<IReportParameterValue>().AsReadOnly();
		private static readonly IList<IReportParameter> __dependentParametersStub = new List<IReportParameter>().AsReadOnly();
		private readonly SectionReportModel.Parameter _param;
		private object _value;
		private ErrorState _state;
		private string _extendedInfo;
		private readonly ReportParameterType _type;
		/// <summary>
		/// Set when the Boolean default is written as 0 or 1, so ConvertValue writes back 0 or 1
		/// instead of false or true.
		/// </summary>
		private readonly bool _useNumForBool;
		private readonly string _strQuoteChar;

		public ReportParameterModel(SectionReportModel.Parameter param)
		{
			if(param == null)
				throw new ArgumentNullException("param");
			_param = param;
			_state = ErrorState.Ok;
			_extendedInfo = "";
			_value = null;

			var def = _param.DefaultValue;
			var defined = !string.IsNullOrEmpty(def);

			switch (_param.Type)
			{
				case SectionReportModel.Parameter.DataType.Boolean:
					_type = ReportParameterType.Bool;
					_value = false;
					if(defined)
					{
						_useNumForBool = def == "0" || def == "1";
						// Only "1" or text starting with t in any case counts as true. "True"
						// gives true, written back as "true"; "0" gives false, written back as
						// "0".
						_value = (def == "1" || def.ToLowerInvariant()[0] == 't');
					}
					return;
				case SectionReportModel.Parameter.DataType.String:
					_type = ReportParameterType.String;
					_strQuoteChar = string.Empty;
					_value = string.Empty;
					if(defined)
					{
						var s = def.Trim();
						// A leading quote of either kind is remembered and stripped, and a
						// trailing quote is stripped. For example, 'abc' gives abc with quote ',
						// written back as 'abc'.
						if(s.StartsWith("\"") || s.StartsWith("'"))
						{
							_strQuoteChar = s.Substring(0, 1);
							s = s.Substring(1);
							if(s.EndsWith("\"") || s.EndsWith("'"))
								s = s.Substring(0, s.Length - 1);
						}
						_value = s;
					}
					return;
				case SectionReportModel.Parameter.DataType.DateTime:
					_type = ReportParameterType.DateTime;
					_value = DateTime.Now;
					if(defined)
						try
						{
							_value = DateTime.Parse(def);
						}
						catch
						{
						}
					break;
				default:
					throw new InvalidEnumArgumentException();
			}

			// Boolean and String return early, so only DateTime parameters get an empty Value
			// filled here.
			if(string.IsNullOrEmpty(_param.Value))
				_param.Value = ConvertValue(_value);
		}

		public ReportParameterType ParameterType
		{
			get
			{
				return _type;
			}
		}

		public string Prompt
		{
			get
			{
				// Falls back to the key, then to an empty string.
				return string.IsNullOrEmpty(_param.Prompt) ? _param.Key ?? string.Empty : _param.Prompt;
			}
		}

		public bool DefinesValidValues
		{
			get
			{
				return false;
			}
		}

		public string Name
		{
			get
			{
				return _param.Key;
			}
		}

		public bool Nullable
		{
			get
			{
				return false;
			}
		}

		public bool MultiLine
		{
			get
			{
				return false;
			}
		}

		public bool MultiValue
		{
			get
			{
				return false;
			}
		}

		public bool AllowEmpty
		{
			get
			{
				return true;
			}
		}

		public bool DateOnly
		{
			get
			{
				return true;
			}
		}


		public string DisplayFormat
		{
			get
			{
				return _param.DisplayFormat;
			}
		}
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// On success the converted value is stored and written back to the parameter. If
				// Validate throws, for example Convert.ToDateTime on "abc", the raw value is kept
				// and the state becomes ValidationFailed with the exception message. In that case
				// the parameter's Value is not updated.
				try
				{
					SetProperty(() => Value, ref _value, Validate(value));
					_param.Value = ConvertValue(_value);
					State = ErrorState.Ok;
					ExtendedInfo = string.Empty;
				}
				catch (Exception exc)
				{
					SetProperty(() => Value, ref _value, value);
					State = ErrorState.ValidationFailed;
					ExtendedInfo = exc.Message;
				}
			}
		}

		private object Validate(object value)
		{
			switch (_type)
			{
				case ReportParameterType.Bool:
					return Convert.ToBoolean(value);
				case ReportParameterType.String:
					return Convert.ToString(value);
				case ReportParameterType.DateTime:
					return Convert.ToDateTime(value);
				default:
					throw new InvalidEnumArgumentException();
			}
		}

		public IList<IReportParameterValue> AvailableValues
		{
			get
			{
				return __availValuesStub;
			}
		}

		public IList<IReportParameterValue> Values
		{
			get
			{
				return __valuesStub;
			}
		}

		public ErrorState State
		{
			get { return _state; }
			private set
			{
				SetProperty(() => State, ref _state, value);
			}
		}

		public IList<IReportParameter> DependantParameters
		{
			get
			{
				return __dependentParametersStub;
			}
		}

		public string ExtendedInfo
		{
			get { return _extendedInfo; }
			private set
			{
				SetProperty(() => ExtendedInfo, ref _extendedInfo, value);
			}
		}

		public bool SelectAll { get; set; }

		public object SelectAllValue
		{
			get { return null; }
		}

		private string ConvertValue(object value)
		{
			switch (_type)
			{
				case ReportParameterType.Bool:
					var b = (bool)value;
					return (_useNumForBool ? (!b ? "0" : "1") : (!b ? "false" : "true"));
				case ReportParameterType.String:
					var s = (string)value ?? string.Empty;
					return _strQuoteChar + s + _strQuoteChar;
				case ReportParameterType.DateTime:
					// DateTime.ToString uses the current culture's format.
					return ((DateTime)value).ToString();
				default:
					throw new InvalidEnumArgumentException();
			}
		}

	}
}
