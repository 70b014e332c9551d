using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.Controls
{ 
	/// <summary>
	/// Represents a title of a WizardStepButton
	/// </summary>
	[TypeConverter(typeof(Converter))]
	[global::System.Serializable()]
	internal class StepTitle
	{
		#region Converter

		internal sealed class Converter : ExpandableObjectConverter
		{
			#region Wrapper

			private abstract class WrapperBase
			{
				/// <summary>
				/// Reads a property by the name taken from the lambda, looking it up on the runtime
				/// type of the component rather than on TSource. A null component, a lambda that is
				/// not a property access, or a runtime type without that property all give
				/// default(TProperty).
				/// </summary>
				public static TProperty GetPropertyValue<TSource, TProperty>(object component, System.Linq.Expressions.Expression<Func<TSource, TProperty>> propertyLambda)
				{
					if (component != null)
					{
						var property = GetPropertyInfo(component, propertyLambda);
						if (property != null)
						{
							return (TProperty)property.GetValue(component);
						}
					}
					return default(TProperty);
				}

				private static System.Reflection.PropertyInfo GetPropertyInfo<TSource, TProperty>(object component, System.Linq.Expressions.Expression<Func<TSource, TProperty>> propertyLambda)
				{
					var member = propertyLambda.Body as System.Linq.Expressions.MemberExpression;
					if (member == null)
					{
						return null;
					}

					var propertyInfo = member.Member as System.Reflection.PropertyInfo;
					if (propertyInfo == null)
					{
						return null;
					}

					// The lookup is by name only, so an object of another type that has a property
					// with the same name is read as well.
					return component.GetType().GetProperty(propertyInfo.Name);
				}

			}

			private class StepTitleWrapper : WrapperBase
			{
				readonly object _wrapper;

				public StepTitleWrapper(object wrapper)
				{
					_wrapper = wrapper;
				}

				public string Text => GetPropertyValue(_wrapper, (StepTitle st) => st.Text);

				public Color Color => GetPropertyValue(_wrapper, (StepTitle st) => st.Color);

				public Font Font => GetPropertyValue(_wrapper, (StepTitle st) => st.Font);
			}

			#endregion Wrapper

			/// <summary>
			/// Declaring InstanceDescriptor support lets the forms designer serialize a StepTitle
			/// as a constructor call.
			/// </summary>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
					return true;

				return base.CanConvertTo(context, destinationType);
			}
			public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}

				if (destinationType == typeof(System.ComponentModel.Design.Serialization.InstanceDescriptor))
				{
					if (value != null)
					{
						// The value is read through reflection instead of a cast to StepTitle, so
						// the descriptor is built from whatever Text, Color and Font properties
						// the object exposes.
						var wrapper = new StepTitleWrapper(value);

						System.Reflection.ConstructorInfo constructor = typeof(StepTitle).GetConstructor(
							new Type[] { typeof(String), typeof(Color), typeof(Font) });

						if (constructor != null)
						{
							// Designer code recreates the title through the three-argument
							// constructor. The constructor's parameter order must match this
							// argument order.
							return new InstanceDescriptor(constructor, new object[] { wrapper.Text, wrapper.Color, wrapper.Font });
						}
					}
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		#endregion Converter

		private string text;
		private Color color;
		private Font font;
		private Control parent;

		/// <summary>
		/// Constructs a new <see cref="StepTitle"/> instance
		/// </summary>
		public StepTitle()
			: this(string.Empty, Color.Black, new Font(FontFamily.GenericSansSerif, 8))
		{
		}

		/// <summary>
		/// Constructs a new <see cref="StepTitle"/> instance
		/// </summary>
		public StepTitle(string text, Color color, Font font)
		{
			Text = text;
			Color = color;
			Font = font;
		}

		internal void SetParent(Control newParent)
		{
			this.parent = newParent;
		}

		/// <summary>
		/// A title without a parent changes silently; the owning button calls SetParent when the
		/// title is assigned.
		/// </summary>
		void invalidate()
		{
			if (parent != null)
				parent.Invalidate();
		}

		/// <summary>
		/// Gets or sets the text of the <see cref="StepTitle"/> instance
		/// </summary>
		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				// Text is never null, because drawText compares it against string.Empty and draws
				// it.
				if (value == null)
					throw new ArgumentNullException("Text");

				if (text != value)
				{
					text = value;

					invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the color of the <see cref="StepTitle"/> instance
		/// </summary>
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

					invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the <see cref="StepTitle"/> instance
		/// </summary>
		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				// Font is never null, because drawText measures and draws with it.
				if (value == null)
					throw new ArgumentNullException("Font");

				if (font != value)
				{
					font = value;

					invalidate();
				}
			}
		}

	}


	/// <summary>
	/// A single button in Wizard, consisting of two lines of text and an image
	/// </summary>

	[global::System.Serializable()]
	internal class WizardStepButton : System.Windows.Forms.Control
	{
		#region Public interface

		/// <summary>
		/// Constructs a new <see cref="WizardStepButton"/> instance
		/// </summary>
		public WizardStepButton()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// The control paints itself fully and double-buffered, and resizing repaints it so the
			// gradient and centring are recalculated.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw
				| ControlStyles.DoubleBuffer, true);

			// Both titles must be set before the first paint, because drawText dereferences every
			// entry of the titles array.
			Title = new StepTitle();
			SubTitle = new StepTitle();
		}

		/// <summary>
		/// Color of the border. Makes sense only when IsAutoColors == false..	
		/// </summary>
		[global::System.ComponentModel.DefaultValue("Black")]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				if (borderColor != value)
				{
					borderColor = value;

					// Only repaints when custom colors are in use, since auto colors ignore this
					// value.
					if (!isAutoColors)
						Invalidate();
				}
			}
		}

		/// <summary>
		/// Secondary chromint color. Makes sense only when IsAutoColors == false.
		/// </summary>
		[global::System.ComponentModel.DefaultValue("White")]
		public Color BackColor2
		{
			get
			{
				return backColor2;
			}
			set
			{
				if (backColor2 != value)
				{
					backColor2 = value;

					if (!isAutoColors)
						Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value determining whether the button should have its colors managed automatically, 
		/// or if the BackColor and BordersColor seize meaning 
		/// </summary>
		[global::System.ComponentModel.DefaultValue(true)]
		public bool IsAutoColors
		{
			get
			{
				return isAutoColors;
			}
			set
			{
				if (isAutoColors != value)
				{
					isAutoColors = value;

					Invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value determining if the button is selected.
		/// </summary>
		[DefaultValue(false)]
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				if (isSelected != value)
				{
					isSelected = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// specify if borders of all types shoud be drawn around the button
		/// </summary>
		[DefaultValue(BordersSet.All)]
		public BordersSet BordersSet
		{
			get
			{
				return bordersSet;
			}
			set
			{
				if (bordersSet != value)
				{
					bordersSet = value;					
					Invalidate();
				}
			}
		}

		#region Button contents

		/// <summary>
		/// Gets or sets the image inside the button. can be <see langword="null"/>
		/// </summary>
		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				if (image != value)
				{
					image = value;

					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a textual title of the button
		/// </summary>
		public StepTitle Title
		{
			get
		{
				return titles[0];
		}
		set
		{
				// The assigned title is re-parented so its later changes repaint this button. A
				// null value fails at SetParent.
				titles[0] = value;
				titles[0].SetParent(this);
		}
		}

		/// <summary>
		/// Gets or sets a secondary textual title of the button
		/// </summary>
		public StepTitle SubTitle
		{
			get
			{
				return titles[1];
			}
			set
			{
				titles[1] = value;
				titles[1].SetParent(this);
			}
		}

		#endregion Button contents
		#endregion Public interface

		/// <summary>
		/// Redefures default Dispose() to dispose of internal resources
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Internal implementation

		private const int IMG_DX = 2; // left margin for the imaage

		private System.ComponentModel.Container components = null;

		private Image image;
		private bool isSelected = false;
		private bool isHovering = false;
		private StepTitle[] titles = new StepTitle[2];	// internal array of titles
		private BordersSet bordersSet = BordersSet.All;
		private bool isAutoColors = true;
		private Color borderColor = Color.Black;
		private Color backColor2 = Color.White;

		// required by windows designer
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#region events handling (used only internally)

		// when mouse enters the button (and the button is not selected), its appearance will change
		// here we store the state of the button
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			// Repaints only on the first move after entering, not on every mouse move.
			if (!isHovering)
			{
				isHovering = true;
				Invalidate();
			}
		}

		// when mouse leaves the button, it's returned back to its default appearance
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (isHovering)
			{
				isHovering = false;
				Invalidate();
			}
		}

		#endregion events handling (used only internally)

		// does all drawing
		protected override void OnPaint(PaintEventArgs pe)
		{
			// calculate colors
			Color c1 = this.IsSelected
				? (this.isHovering ? QuaveRen.Chart.Win.Support.ChartPalette2.HighlightColor : QuaveRen.Chart.Win.Support.ChartPalette2.WarmHighlightColor)
				: (this.isHovering ? QuaveRen.Chart.Win.Support.ChartPalette2.WarmHighlightColor : QuaveRen.Chart.Win.Support.ChartPalette2.MidBlue);
			Color c2 = this.IsSelected
				? (this.isHovering ? QuaveRen.Chart.Win.Support.ChartPalette2.WarmHighlightColor : QuaveRen.Chart.Win.Support.ChartPalette2.HighlightColor)
				: (this.isHovering ? QuaveRen.Chart.Win.Support.ChartPalette2.HighlightColor : QuaveRen.Chart.Win.Support.ChartPalette2.LightBlue);
			Color c3 = QuaveRen.Chart.Win.Support.ChartPalette2.BorderColor;

			if (!isAutoColors)
			{	// use custom colors
				c1 = BackColor;
				c2 = BackColor2;
				c3 = BorderColor;
			}

			// create gradient brush
			using (Brush br = new LinearGradientBrush(ClientRectangle, c2, c1, LinearGradientMode.Vertical))
			{	//  paint the background using the gradient brush
				pe.Graphics.FillRectangle(br, ClientRectangle);
			}

			// draw image, advance left offset
			int leftOffset = 0;
			drawImage(pe, ref leftOffset);
			// The text starts IMG_DX to the right of the image area, or at IMG_DX when no image is
			// drawn.
			leftOffset += IMG_DX;

			// draw text with proper offset
			drawText(pe, leftOffset);

			// draw border around the button		
			if (this.BordersSet != BordersSet.None)
			using (Pen p = new Pen(c3))
			{
					// Shrinking the rectangle by 1 keeps the right and bottom edges of the pen
					// inside the client area.
					Rectangle rc = ClientRectangle; rc.Width--; rc.Height--;
					if (this.BordersSet == BordersSet.All)
						pe.Graphics.DrawRectangle(p, rc);
				else
					pe.Graphics.DrawLine(p, rc.Location, new Point(rc.Right, rc.Top));					
			}

			base.OnPaint(pe);
		}

		// draws the image on the button
		void drawImage(PaintEventArgs pe, ref int leftOffset)
		{
			if (image != null && image.Width > 0)
			{
				// if image does not fit into the button, it is not drawn
				if (Bounds.Width < 4 + image.Width || image.Height <= 0 || Bounds.Height < 4 + image.Height)
					return;

				// image is smaller than button, make the image be in the middle
				Rectangle rectImg =
					new Rectangle(IMG_DX,
					(Bounds.Height - image.Height) / 2,
					image.Width,
					image.Height);

				// advance the left offset
				leftOffset += image.Width + IMG_DX * 2 - 2;

				ImageAttributes attr = null;

				pe.Graphics.DrawImage(
					image, rectImg, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attr);
			}
		}

		// paint all text on the button, as specified by the Titles collection
		void drawText(PaintEventArgs pe, int leftOffset)
		{
			// calculate height of text
			int height = 0;
			// Stays -1 when every title is empty or the first one does not fit, so the drawing
			// loop below never runs.
			int index = -1;	// redefined later if 
			for (int i = 0; i < titles.Length; i++)
			{
				StepTitle title = titles[i];
				// Empty titles take no space and are not drawn. Both loops skip them the same way,
				// so the measured height and the drawn rows stay in step.
				if (title.Text == string.Empty)
					continue;

				// Each title row is its font height rounded up plus 2 px of spacing. Titles are
				// stacked until the total would exceed the button height plus 4. The first title
				// that would overflow stops the loop, and later titles are skipped too. Example:
				// for a 40 px button and 14 px rows, two titles give 28 (at most 44), so both are
				// drawn.
				int newHeight = 2 + (int)Math.Ceiling(title.Font.GetHeight(pe.Graphics));
				if (height + newHeight <= (this.Bounds.Height + 4))
				{
					height += newHeight;
					index = i;
				}
				else
					break;
			}

			StringFormat sf = new StringFormat();
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Near;
			sf.Trimming = StringTrimming.EllipsisCharacter;

			if (this.RightToLeft == RightToLeft.Yes)
			{
				sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
			}

			// Vertically centres the block of rows that fit. Example: for a 40 px button with 28
			// px of text, Y = (40 - 28 + 2) / 2 = 7. Height starts at 0 because each row sets its
			// own height before drawing.
			Rectangle rcText = new Rectangle(leftOffset, (Bounds.Height - height + 2) / 2, Bounds.Width - leftOffset - 2, 0);
			for (int i = 0; i <= index; i++)
			{
				StepTitle title = titles[i];
				if (title.Text == string.Empty)
					continue;

				// The height is truncated here but rounded up in the measuring pass, so the rows
				// drawn can take slightly less space than was measured.
				rcText.Height = 2 + (int)title.Font.GetHeight(pe.Graphics);

				using (Brush br = new SolidBrush(title.Color))
				{
					pe.Graphics.DrawString(title.Text, title.Font, br, rcText, sf);
				}

				rcText.Y += rcText.Height;
			}
		}

		#endregion
	}

}
