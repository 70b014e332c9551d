using System;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Represents title of step
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(Converter))]
	internal class StepTitle
	{
		private string	text;
		private Color	color;
		private Font	font;

		private Control parent;

		internal void SetParent(Control parent)
		{
			this.parent = parent;
		}

		private void parentInvalidate()
		{
			if (parent != null) parent.Invalidate();
		}

		/// <summary>
		/// Gets or sets the text of title.
		/// </summary>
		/// <value>
		/// The string value that represents the text of title.
		/// </value>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Null is rejected so the text is always a string; an empty string means this
				// title is skipped when the button paints its lines.
				if (value == null) throw new ArgumentNullException(nameof(Text));

				// Assigning an equal value does not repaint the parent.
				if (text != value)
				{
					text = value;
					parentInvalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of title text.
		/// </summary>
		/// <value>
		/// The Color that represents the color of title text.
		/// </value>
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				if (color != value)
				{
					color = value;
					parentInvalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of title text.
		/// </summary>
		/// <value>
		/// The Font that represents the font of title text.
		/// </value>
		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				// Null is rejected because painting reads the font height for every non-empty
				// title.
				if (value == null) throw new ArgumentNullException(nameof(Font));

				if (font != value)
				{
					font = value;
					parentInvalidate();
				}
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="StepTitle"/> class with default values
		/// </summary>
		public StepTitle() : this(string.Empty, Color.Black, new Font(FontFamily.GenericSansSerif, 8.0f))
		{
		}

		/// <summary>
		/// Initializes a new instance of the StepTitle class with given parameters
		/// </summary>
		/// <param name="text">Title text</param>
		/// <param name="color">Text color</param>
		/// <param name="font">Font</param>
		public StepTitle(string text, Color color, Font font)
		{
			// Values go through the property setters, so a null text or font here throws just as
			// it would on assignment.
			Text = text;
			Color = color;
			Font = font;
		}

		/// <summary>
		/// Lets the designer write a title into generated code as a call to the three-argument
		/// constructor.
		/// </summary>
		internal sealed class Converter : ExpandableObjectConverter
		{
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
					return true;
				// Always call the base to see if it can perform the conversion.
				return base.CanConvertTo(context, destinationType);
			}

			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
					throw new ArgumentNullException(nameof(destinationType));
				// Values are read through the wrapper rather than a direct cast of value to
				// StepTitle.
				if (destinationType == typeof(InstanceDescriptor) && value != null)
				{
					StepTitleWrapper st = new StepTitleWrapper(value);
					System.Reflection.ConstructorInfo ctor2 = typeof(StepTitle).GetConstructor(new Type[] { typeof(string), typeof(Color), typeof(Font) });
					// If the constructor cannot be found, conversion falls through to the base
					// converter.
					if (ctor2 != null)
						return new InstanceDescriptor(ctor2, new object[] { st.Text, st.Color, st.Font });
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			private class StepTitleWrapper : PropertyAccessor
			{
				private readonly object _wrapper;

				public StepTitleWrapper(object wrapper)
				{
					_wrapper = wrapper;
				}

				public string Text
				{
					// The lambda only names the property to read from the wrapped object; st
					// itself is never dereferenced here.
					get { StepTitle st = null; return GetPropertyValue<StepTitle, string>(_wrapper, _ => st.Text); }
				}

				public Color Color
				{
					get { StepTitle st = null; return GetPropertyValue<StepTitle, Color>(_wrapper, _ => st.Color); }
				}

				public Font Font
				{
					get { StepTitle st = null; return GetPropertyValue<StepTitle, Font>(_wrapper, _ => st.Font); }
				}
			}
		}
	}
}
