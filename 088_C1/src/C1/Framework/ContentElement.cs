using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;


namespace C1.Framework
{
	/// <summary>
	/// Represents a <see cref="Element"/> which has some content inside it.
	/// </summary>
	public abstract class ContentElement : Element
	{
		/// <summary>
		/// Gets the content within the <see cref="ContentElement"/>.
		/// </summary>
		/// <returns>The content that resides in the <see cref="ContentElement"/>.</returns>
		public abstract object GetValue();

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentElement"/> class using a <see cref="Style"/> to define its appearance.
		/// </summary>
		/// <param name="style">The <b>Style</b> to assign to the element.</param>
		public ContentElement(Style style) : base(style)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ContentElement"/> class.
		/// </summary>
		public ContentElement() : this((Style)null)
		{
		}

		/// <summary>
		/// Communicates the state of rendering for the given object within the <see cref="Graphics"/> object.
		/// </summary>
		/// <param name="g">Surface object ot render an object within.</param>
		/// <param name="r">Totoal region that is allowed for rendering.</param>
		public override void RenderContent(Graphics g, Rectangle r)
		{
			// The value is fetched again on every render, so changes show up without a layout
			// pass. A size change still needs SetDirty.
			RenderContent(RenderStyle, g, GetValue(), r);
		}

		/// <summary>
		/// Performs the layout of the <see cref="Element"/> and its <see cref="Element.Children"/>.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> object used for layout.</param>
		/// <remarks>
		/// Note that this method does nothing if the <see cref="Element.IsDirty"/> property is <b>false</b>,
		/// which is the default.  To force layout, call the <see cref="Element.SetDirty()"/> method before
		/// calling this method.
		/// </remarks>
		public override void Layout(Graphics g)
		{
			if (IsDirty)
			{
				if (AutoSize)
				{
					Style s = RenderStyle;
					Rectangle r = ContentBounds;
					// A width of -1 lets the value take its natural width. Otherwise the value is
					// measured to fit within the current content width.
					r.Size = Measure(s, g, GetValue(), AutoWidth ? -1 : r.Width);
					// The measured size covers only the content, so the style's decorations are
					// added before the size is stored.
					r = s.Inflate(r);
					SetSize(r.Size);
				}
				// The element is marked clean even when it is not auto-sized, so repeated Layout
				// calls do nothing until something sets it dirty again.
				SetDirty(false);
			}
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current <see cref="Object"/>.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current <see cref="Object"/>.</returns>
		public override string ToString()
		{
			return string.Format("{0}: [{1}]", GetType(), GetValue());
		}
	}
}
