namespace C1.Framework
{
    using System.Windows.Forms;
	using C1.Win.Util;

	#region ValueElement

	/// <summary>
	/// Represents a content element that displays an arbitrary value.
	/// </summary>
	internal class ValueElement : ContentElement
	{
		#region Fields

		/// <summary>
		/// The value of the element.
		/// </summary>
		[System.CLSCompliant(false)]
		protected object _value;

		#endregion

		#region Constructors and initializers

		/// <summary>
		/// Creates a new instance of the <see cref="ValueElement" /> class with the specified style
		/// and value.
		/// </summary>
		/// <param name="style">The element's style.</param>
		/// <param name="value">The value of the element.</param>
		public ValueElement(Style style, object value)
		{
			Style = style;
			Value = value;
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ValueElement" /> class with the specified value
		/// and default style.
		/// </summary>
		/// <param name="value">The value of the element.</param>
		public ValueElement(object value) : this(null, value)
		{
		}

		/// <summary>
		/// Creates a new instance of the <see cref="ValueElement" /> class with a null value
		/// and default style.
		/// </summary>
		public ValueElement() : this(null, null)
		{
		}

		#endregion

		#region Instance members

		/// <summary>
		/// Gets or sets the value of the element.
		/// </summary>
		public object Value
		{
			get
			{
				return _value;
			}
			set
			{
				// Reference comparison: boxed values that are equal but separate objects still
				// count as a change.
				if (_value != value)
				{
					_value = value;
					// Unlike TextElement, a non-AutoSize element is invalidated even when not
					// visible.
					if (AutoSize)
					{
						SetDirty();
					}
					else
					{
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Gets the value of the element.
		/// </summary>
		public override object GetValue()
		{
			return Value;
		}

		#endregion

	}
	#endregion

}
