/*
 * Three composite theme properties, for a font, a rectangle and a padding, each keep their
 * structured value split across named child properties created in InitChildren. GetValue rebuilds
 * the value from those children and throws ThemePropValueNotSpecifiedException as soon as one
 * child has no value. SetValue splits a value back into the children. When IsValueConst is true,
 * the whole value is written as one c_propValue entry and SerializeChildren returns false, so the
 * children are not also written one by one. On reading, that entry is assigned whole and every
 * other name is passed to the base class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using C1.Win.Themes.Serialization;

namespace C1.Win.Themes
{
	#region FontProp
	/// <summary>
	/// A font made of six children: a name, a size and four style flags. GetValue needs all six to
	/// hold values.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class FontProp : ThemeContainerProp
	{
		/// <summary>
		/// Returning false when IsValueConst is true keeps the children from being written next to
		/// the single whole-font entry that SerializeWrite emits in that case.
		/// </summary>
		protected override bool SerializeChildren()
		{
			if (IsValueConst)
				return false;
			return base.SerializeChildren();
		}

		/// <summary>
		/// A c_propValue entry holds a complete font and is assigned whole to Value. Any other
		/// name, such as a child's entry, goes to the base class.
		/// </summary>
		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadFont();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

		/// <summary>
		/// The whole-value entry, when written, comes before whatever the base class writes.
		/// </summary>
		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteFontProp(c_propValue, Value);
			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// These names are the keys the FontName, Size, Bold, Italic, Strikeout and Underline
		/// accessors look up through Children, so the two must stay in step.
		/// </summary>
		protected override void InitChildren()
		{
			Children.AddInt(new FontNameProp() { Name = "Name" });
			Children.AddInt(new FontSizeProp() { Name = "Size" });
			Children.AddInt(new BoolProp() { Name = "Bold" });
			Children.AddInt(new BoolProp() { Name = "Italic" });
			Children.AddInt(new BoolProp() { Name = "Strikeout" });
			Children.AddInt(new BoolProp() { Name = "Underline" });
		}

		/// <summary>
		/// Children are checked in turn, and the first one without a value aborts the whole read.
		/// The size is held as a double and narrowed to float, so 10.5 becomes 10.5f.
		/// </summary>
		protected override object GetValue()
		{
			string name;
			if (!FontName.TryGetValue(out name))
				throw new ThemePropValueNotSpecifiedException(this);
			double size;
			if (!Size.TryGetValue(out size))
				throw new ThemePropValueNotSpecifiedException(this);
			bool bold;
			if (!Bold.TryGetValue(out bold))
				throw new ThemePropValueNotSpecifiedException(this);
			bool italic;
			if (!Italic.TryGetValue(out italic))
				throw new ThemePropValueNotSpecifiedException(this);
			bool underline;
			if (!Underline.TryGetValue(out underline))
				throw new ThemePropValueNotSpecifiedException(this);
			bool strikeout;
			if (!Strikeout.TryGetValue(out strikeout))
				throw new ThemePropValueNotSpecifiedException(this);
			return new ThemeFont(name, (float)size, bold, italic, underline, strikeout);
		}

		/// <summary>
		/// Null is rejected with ArgumentException, and a value that is not a ThemeFont fails the
		/// cast. Style is taken apart flag by flag: Bold | Underline sets Bold and Underline to
		/// true and Italic and Strikeout to false.
		/// </summary>
		protected override void SetValue(object value)
		{
			if (value == null)
				throw new ArgumentException();
			ThemeFont v = (ThemeFont)value;
			FontName.Value = v.Name;
			Size.Value = v.Size;
			Bold.Value = (v.Style & FontStyle.Bold) != 0;
			Italic.Value = (v.Style & FontStyle.Italic) != 0;
			Strikeout.Value = (v.Style & FontStyle.Strikeout) != 0;
			Underline.Value = (v.Style & FontStyle.Underline) != 0;
		}

		#region Props

		public override ValueConverter Converter
		{
			get { return ValueConverter.Font; }
		}

		public ThemeFont Value
		{
			get { return (ThemeFont)base.Value; }
			set { base.Value = value; }
		}

		/// <summary>
		/// The child is created as a FontNameProp but is read here through the StringProp type.
		/// </summary>
		public StringProp FontName
		{
			get { return (StringProp)Children["Name"]; }
		}

		public FontSizeProp Size
		{
			get { return (FontSizeProp)Children["Size"]; }
		}

		public BoolProp Bold
		{
			get { return (BoolProp)Children["Bold"]; }
		}

		public BoolProp Italic
		{
			get { return (BoolProp)Children["Italic"]; }
		}

		public BoolProp Strikeout
		{
			get { return (BoolProp)Children["Strikeout"]; }
		}

		public BoolProp Underline
		{
			get { return (BoolProp)Children["Underline"]; }
		}

		#endregion
	}
	#endregion

	#region RectangleProp
	/// <summary>
	/// A Rectangle stored as integer children X, Y, Width and Height. Their accessors are private,
	/// so outside code reaches the rectangle only through Value.
	/// </summary>
	internal class RectangleProp : ThemeContainerProp
	{
		protected override bool SerializeChildren()
		{
			if (IsValueConst)
				return false;
			return base.SerializeChildren();
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadRectangle();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WriteRectangleProp(c_propValue, Value);
			base.SerializeWrite(serializer);
		}

		protected override void InitChildren()
		{
			Children.AddInt(new IntProp() { Name = "X" });
			Children.AddInt(new IntProp() { Name = "Y" });
			Children.AddInt(new IntProp() { Name = "Width" });
			Children.AddInt(new IntProp() { Name = "Height" });
		}

		/// <summary>
		/// All four children must be set. For example, X=5, Y=10, Width=100 and Height=20 give a
		/// Rectangle whose Right is 105 and Bottom is 30.
		/// </summary>
		protected override object GetValue()
		{
			int x;
			if (!X.TryGetValue(out x))
				throw new ThemePropValueNotSpecifiedException(this);
			int y;
			if (!Y.TryGetValue(out y))
				throw new ThemePropValueNotSpecifiedException(this);
			int width;
			if (!Width.TryGetValue(out width))
				throw new ThemePropValueNotSpecifiedException(this);
			int height;
			if (!Height.TryGetValue(out height))
				throw new ThemePropValueNotSpecifiedException(this);
			return new Rectangle(x, y, width, height);
		}

		protected override void SetValue(object value)
		{
			if (value == null)
				throw new ArgumentException();
			// The null check turns a null into ArgumentException before the unboxing cast. The
			// cast itself accepts only a boxed Rectangle.
			Rectangle v = (Rectangle)value;
			X.Value = v.X;
			Y.Value = v.Y;
			Width.Value = v.Width;
			Height.Value = v.Height;
		}

		#region Props

		public override ValueConverter Converter
		{
			get { return ValueConverter.Rectangle; }
		}

		public Rectangle Value
		{
			get { return (Rectangle)base.Value; }
			set { base.Value = value; }
		}

		private IntProp X
		{
			get { return (IntProp)Children["X"]; }
		}

		private IntProp Y
		{
			get { return (IntProp)Children["Y"]; }
		}

		private IntProp Width
		{
			get { return (IntProp)Children["Width"]; }
		}

		private IntProp Height
		{
			get { return (IntProp)Children["Height"]; }
		}

		#endregion
	}
	#endregion

	#region ThicknessProp
	/// <summary>
	/// A System.Windows.Forms.Padding kept as Left, Top, Right and Bottom children. The serializer
	/// reads and writes it with its padding methods.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ThicknessProp : ThemeContainerProp
	{
		protected override bool SerializeChildren()
		{
			if (IsValueConst)
				return false;
			return base.SerializeChildren();
		}

		protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			if (propName == c_propValue)
				Value = serializer.ReadPadding();
			else
				base.SerializeReadProp(serializer, propName, type, objectName);
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (IsValueConst)
				serializer.WritePaddingProp(c_propValue, Value);
			base.SerializeWrite(serializer);
		}

		protected override void InitChildren()
		{
			Children.AddInt(new IntProp() { Name = "Left" });
			Children.AddInt(new IntProp() { Name = "Top" });
			Children.AddInt(new IntProp() { Name = "Right" });
			Children.AddInt(new IntProp() { Name = "Bottom" });
		}

		/// <summary>
		/// The Padding constructor takes its sides in the same order as the children are declared:
		/// left, top, right, bottom.
		/// </summary>
		protected override object GetValue()
		{
			int left;
			if (!Left.TryGetValue(out left))
				throw new ThemePropValueNotSpecifiedException(this);
			int top;
			if (!Top.TryGetValue(out top))
				throw new ThemePropValueNotSpecifiedException(this);
			int right;
			if (!Right.TryGetValue(out right))
				throw new ThemePropValueNotSpecifiedException(this);
			int bottom;
			if (!Bottom.TryGetValue(out bottom))
				throw new ThemePropValueNotSpecifiedException(this);
			return new Padding(left, top, right, bottom);
		}

		protected override void SetValue(object value)
		{
			if (value == null)
				throw new ArgumentException();
			Padding v = (Padding)value;
			Left.Value = v.Left;
			Top.Value = v.Top;
			Right.Value = v.Right;
			Bottom.Value = v.Bottom;
		}

		#region Props

		public override ValueConverter Converter
		{
			get { return ValueConverter.Thickness; }
		}

		public Padding Value
		{
			get { return (Padding)base.Value; }
			set { base.Value = value; }
		}

		public IntProp Left
		{
			get { return (IntProp)Children["Left"]; }
		}

		public IntProp Top
		{
			get { return (IntProp)Children["Top"]; }
		}

		public IntProp Right
		{
			get { return (IntProp)Children["Right"]; }
		}

		public IntProp Bottom
		{
			get { return (IntProp)Children["Bottom"]; }
		}

		#endregion
	}
	#endregion
}
