using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Core
{
	#region class CoreUtil
	/// <summary>
	/// Different utilites
	/// </summary>
	internal static class CoreUtil
	{
		#region Work with values
		/// <summary>
		/// Return true if first value >= min and first value < max
		/// </summary>
		/// <param name="val">source value</param>
		/// <param name="min">range minimal value</param>
		/// <param name="max">range maximal value</param>
		/// <returns>true if first value >= min and first value < max</returns>
		public static bool IsValueBetween(double value, double min, double max)
		{
			// Bounds are ordered first, so a reversed range works too: (5, 10, 2) is true. The
			// lower bound is inclusive and the upper exclusive, so (10, 2, 10) is false, and equal
			// bounds never match. A NaN value or bound always gives false.
			return (Math.Min(min, max) <= value && value < Math.Max(min, max));
		}
		#endregion

		#region Derivable value
		internal struct DerivableDouble
		{
			public bool IsDerived;
			public double Value;
			public DerivableDouble(bool isDerived, double val)
			{
				IsDerived = isDerived;
				Value = val;
			}
		}
		#endregion

		#region Array of string

		internal sealed class StringArray : System.Collections.CollectionBase
		{
			#region Constructor

			public StringArray() { }

			public StringArray(string[] initialValues)
			{
				CopyFrom(initialValues);
			}

			#endregion

			#region Methods

			public int Add(string value)
			{
				return List.Add(value);
			}

			public void CopyFrom(string[] initialValues)
			{
				this.Clear();
				foreach (string val in initialValues)
				{
					// Null entries are stored as empty strings, so the getter's cast never meets
					// null from this path. A null array throws from the foreach after the list has
					// already been cleared.
					List.Add((val != null) ? val : string.Empty);
				}
			}

			#endregion

			#region Indexer

			public new string this[int index]
			{
				get
				{
					// Out-of-range reads return an empty string instead of throwing.
					if (index < 0 || index >= List.Count)
					{
						return string.Empty;
					}
					return (string)List[index];
				}
				set
				{
					// Writing past the end pads with empty strings, so setting index 3 on an empty
					// list gives Count 4. A negative index is not padded, and the list's own
					// indexer rejects it.
					while (List.Count <= index)
					{
						List.Add(string.Empty);
					}
					List[index] = value;
				}
			}

			public int IndexOf(string val)
			{
				return List.IndexOf(val);
			}

			#endregion

		}

		#endregion

		#region Formatter
		/// <summary>
		/// Summary description for LabelFormatter.
		/// </summary>
		internal sealed class LabelFormatter : IFormatProvider, ICustomFormatter
		{
			private readonly SharpGraphPropertyHolder _propertyHolder;

			#region Constructor

			public LabelFormatter(SharpGraphPropertyHolder caller)
			{
				_propertyHolder = caller;
			}

			#endregion

			System.Globalization.CultureInfo Culture
			{
				// Without a property holder, formatting follows the current thread culture.
				get { return _propertyHolder != null ? _propertyHolder.Culture : System.Globalization.CultureInfo.CurrentCulture; }
			}

			#region IFormatProvider and ICustomFormatter

			public object GetFormat(Type service)
			{
				// Returning this only for ICustomFormatter makes string.Format send each argument
				// to Format below.
				if (service == typeof(ICustomFormatter))
					return this;
				else
					return null;
			}

			public string Format(string format, object arg, IFormatProvider provider)
			{
				// A null format skips every rule below and just prints the value in Culture.
				if (format == null)
					return string.Format(Culture, "{0}", arg);
				// A format without the '!' prefix goes to IFormattable first. Only non-formattable
				// values, such as strings, are tried as dates.
				if (!format.StartsWith("!"))
				{
					if (arg is IFormattable)
					{
						return ((IFormattable)arg).ToString(format, Culture);
					}
					else if (arg != null)
					{
						DateTime dt;
						if (DateTime.TryParse(arg.ToString(), Culture, System.Globalization.DateTimeStyles.None, out dt))
							return dt.ToString(format, Culture);
						return arg.ToString();
					}
					else
						return string.Empty;
				}
				format = format.Substring(1);
				// A doubled prefix lets a format go the date path while keeping a literal leading
				// '!', as in "!!!yy" giving "!yy".
				if (format.StartsWith("!")) format = format.Substring(1);	// "escape" exclamation mark
				if (arg != null)
				{
					double d;
					// Numbers are read as OLE Automation dates, so 0 formats as 30 Dec 1899 and
					// 1.5 as noon on 31 Dec 1899. This parse uses the current culture rather than
					// Culture, and out-of-range values make FromOADate throw.
					if (double.TryParse(arg.ToString(), out d))
					{
						DateTime dt = DateTime.FromOADate(d);
						return dt.ToString(format, Culture);
					}
					DateTime dateTime;
					if (DateTime.TryParse(arg.ToString(), Culture, System.Globalization.DateTimeStyles.None, out dateTime))
						return dateTime.ToString(format, Culture);
					return arg.ToString();
				}
				return string.Empty;
			}
			#endregion
		}

		#endregion

		#region Drawing related utilities

		/// <summary>
		/// Disposable helper class which calls RegisteredDrawStart on the given device when it's created 
		/// and RegisteredDrawEnd on it when it's disposed.
		/// </summary>
		internal sealed class RegisteredDrawHelper : IDisposable
		{
			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="handler">The object which handles mouse events of the drawn object.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			public RegisteredDrawHelper(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler handler, GrapeCity.QuaveRen.Chart.Graphics.Device device)
			{
				_handler = handler;
				_device = device;
				// Registration starts only when both are present. Dispose checks the same pair, so
				// every start is matched by exactly one end.
				if (_handler != null && _device != null)
					device.RegisteredDrawStart();
			}

			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="handler">The object which handles mouse events of the drawn object.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			/// <param name="itemIndex">The index of the item corresponding to the drawn object.</param>
			public RegisteredDrawHelper(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler handler, GrapeCity.QuaveRen.Chart.Graphics.Device device, int itemIndex)
				: this(handler, device)
			{
				_itemIndex = itemIndex;
				_isItemIndexSpecified = true;
			}

			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="handler">The object which handles mouse events of the drawn object.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			/// <param name="drawParams">Draw parameters of the drawn object. This object is returned when mouse events
			/// of the mouse handler are fired.</param>
			public RegisteredDrawHelper(GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler handler, GrapeCity.QuaveRen.Chart.Graphics.Device device, GrapeCity.QuaveRen.Chart.Graphics.DrawParams drawParams)
				: this(handler, device)
			{
				_drawParams = drawParams;
			}

			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="drawnObject">Drawn object with a mouse handler.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			public RegisteredDrawHelper(Objects.ControlDrawAndMouseCallback drawnObject, Graphics.Device device)
				: this(drawnObject != null ? drawnObject.ControlMouseHandler : null, device)
			{}

			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="drawnObject">Drawn object with a mouse handler.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			/// <param name="drawParams">Draw parameters of the drawn object. This object is returned when mouse events
			/// of the mouse handler are fired.</param>
			public RegisteredDrawHelper(Objects.ControlDrawAndMouseCallback drawnObject, Graphics.Device device, Graphics.DrawParams drawParams)
				: this(drawnObject, device)
			{
				_drawParams = drawParams;
			}

			/// <summary>
			/// Calls RegisteredDrawStart with the given parameters.
			/// </summary>
			/// <param name="drawnObject">Drawn object with a mouse handler.</param>
			/// <param name="device">The device on which the drawn object is drawn.</param>
			/// <param name="itemIndex">The index of the item corresponding to the drawn object.</param>
			public RegisteredDrawHelper(Objects.ControlDrawAndMouseCallback drawnObject, Graphics.Device device, int itemIndex) 
				: this(drawnObject, device)
			{
				_itemIndex = itemIndex;
				_isItemIndexSpecified = true;
			}

			/// <summary>
			/// Calls RegisteredDrawEnd on the device specified in the constructor.
			/// </summary>
			public void Dispose()
			{
 				if (_handler != null && _device != null)
				{
					// Draw parameters take priority over an item index. The two-argument end is
					// used only when neither was given.
					if (_drawParams != null)
						_device.RegisteredDrawEnd(_handler, _drawParams);
					else if (_isItemIndexSpecified)
						_device.RegisteredDrawEnd(_handler, _itemIndex);
					else
						_device.RegisteredDrawEnd(_handler);
				}
			}

			private GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler _handler;
			private GrapeCity.QuaveRen.Chart.Graphics.Device _device;
			private GrapeCity.QuaveRen.Chart.Graphics.DrawParams _drawParams;
			private int _itemIndex;
			private bool _isItemIndexSpecified;
		}

		/// <summary>
		/// Converts a vector from polar CS to decart.
		/// </summary>
		/// <param name="r">The polar radius.</param>
		/// <param name="a">The polar angle.</param>
		/// <returns></returns>
		public static SizeF PolarToDec(double r, double a)
		{
			// The angle is in radians, and the Y offset grows with Sin(a) in screen space. For
			// example, r=10, a=π/2 gives about (0, 10).
			return new SizeF((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
		}

		#endregion

		/// <summary>
		/// Invokes the given action on each element of the collection.
		/// </summary>
		/// <typeparam name="T">The type of the elements</typeparam>
		/// <param name="source">Collection of elements</param>
		/// <param name="action">The action to be performed</param>
		public static void ForEach<T>(this IEnumerable<T> source, Action<T> action) 
		{ 
			// Only the action is checked here. A null source fails when the foreach starts.
			if (action == null)
				throw new ArgumentNullException("action");

			foreach (T item in source)
				action(item);
		}
	}

	#endregion
}
