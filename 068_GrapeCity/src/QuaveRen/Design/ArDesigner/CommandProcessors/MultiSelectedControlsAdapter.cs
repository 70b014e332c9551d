/*
 * Presents the current designer selection as one object whose alignment, font, color and
 * class-name properties read and write across all selected report controls at once. Most accessors
 * first call EnsureControlsHasProperty, which needs a non-empty selection in which every control
 * exposes the named property through TypeDescriptor without being marked non-browsable. Reads go
 * through GetControlsValue, which converts each control's value and returns it only when every
 * control agrees, otherwise the type's default. Writes go through SetControlsValue, which passes
 * each control's old value through a converter and sets the result by property descriptor. The
 * selection is re-read from the ISelectionService each time Controls is enumerated, so nothing is
 * cached between calls.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class MultiSelectedControlsAdapter
	{
		private readonly ISelectionService _selectionService;

		public MultiSelectedControlsAdapter(ISelectionService selectionService)
		{
			if (selectionService == null)
			{
				throw new ArgumentNullException("selectionService");
			}
			_selectionService = selectionService;
		}

		public TextAlignment? Alignment
		{
			get
			{
				if (!EnsureControlsHasProperty(AlignmentPropertyName))
					return null;

				// Maps both kinds of alignment property onto one TextAlignment: the section enum
				// is unboxed as int and narrowed to byte, and StringAlignment Near/Center/Far
				// become Left/Center/Right, so a mix of control types can still agree.
				Converter<object, TextAlignment?> converter = (o) =>
				{
					if (o == null)
						return null;
					if (o is Document.Section.TextAlignment)
						return (TextAlignment)(byte)(int)o;
					if (o is StringAlignment)
					{
						switch ((StringAlignment)o)
						{
							case StringAlignment.Center:
								return TextAlignment.Center;
							case StringAlignment.Far:
								return TextAlignment.Right;
							case StringAlignment.Near:
								return TextAlignment.Left;
						}
					}

					return null;
				};

				// If two controls differ, say Left and Center, the result is null, the default of
				// the nullable type.
				return GetControlsValue(AlignmentPropertyName, converter);
			}
			set
			{
				if (!EnsureControlsHasProperty(AlignmentPropertyName))
					return;

				foreach (ARControl c in Controls)
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(c)[AlignmentPropertyName];
					// Each control is handled by its own property type, so one selection can hold
					// both kinds of alignment property.
					if (pd.PropertyType.Equals(typeof(Document.Section.TextAlignment)))
					{
						pd.SetValue(c, (Document.Section.TextAlignment)value);
					}
					else if (pd.PropertyType.Equals(typeof(StringAlignment)) && value.HasValue)
					{
						switch (value.Value)
						{
							case TextAlignment.Left:
								pd.SetValue(c, StringAlignment.Near);
								break;
							case TextAlignment.Right:
								pd.SetValue(c, StringAlignment.Far);
								break;
							case TextAlignment.Center:
								pd.SetValue(c, StringAlignment.Center);
								break;
						}
					}
				}
			}
		}

		public VerticalTextAlignment? VerticalAlignment
		{
			get
			{
				if (!EnsureControlsHasProperty(VerticalAlignmentPropertyName))
					return null;

				// Same scheme as Alignment, with Near/Center/Far read as Top/Middle/Bottom.
				Converter<object, VerticalTextAlignment?> converter = (o) =>
				{
					if (o == null)
						return null;
					if (o is Document.Section.VerticalTextAlignment)
						return (VerticalTextAlignment)(byte)(int)o;
					if (o is StringAlignment)
					{
						switch ((StringAlignment)o)
						{
							case StringAlignment.Center:
								return VerticalTextAlignment.Middle;
							case StringAlignment.Far:
								return VerticalTextAlignment.Bottom;
							case StringAlignment.Near:
								return VerticalTextAlignment.Top;
						}
					}

					return null;
				};

				return GetControlsValue(VerticalAlignmentPropertyName, converter);
			}
			set
			{
				if (!EnsureControlsHasProperty(VerticalAlignmentPropertyName))
					return;
				foreach (ARControl c in Controls)
				{
					PropertyDescriptor pd = TypeDescriptor.GetProperties(c)[VerticalAlignmentPropertyName];
					if (pd.PropertyType.Equals(typeof(Document.Section.VerticalTextAlignment)))
					{
						pd.SetValue(c, (Document.Section.VerticalTextAlignment)value);
					}
					else if (pd.PropertyType.Equals(typeof(StringAlignment)) && value.HasValue)
					{
						switch (value.Value)
						{
							case VerticalTextAlignment.Top:
								pd.SetValue(c, StringAlignment.Near);
								break;
							case VerticalTextAlignment.Bottom:
								pd.SetValue(c, StringAlignment.Far);
								break;
							case VerticalTextAlignment.Middle:
								pd.SetValue(c, StringAlignment.Center);
								break;
						}
					}
				}
			}
		}

		public string FontSize
		{
			get
			{
				// Compares sizes as strings, so controls at 10 and 12 give null, not a blended
				// size.
				return GetControlsValue<Font, string>(FontPropertyName, f => f.Size.ToString());
			}
			set
			{
				float fSize;
				//TDC-1161 Report designer hangs with empty font-size property in the Properties window
				if (!float.TryParse(value, out fSize))
				{
					return;
				}
				//TDC-1161 Report designer hangs with greate than 1000000 of font-size property in the Properties window
				if (fSize <= 0f || fSize >= 1000000f)
				{
					return;
				}
				
				// Font is rebuilt per control, keeping each control's own name and style and
				// changing only the size.
				SetControlsValue<Font>(FontPropertyName, (f) => new Font(f.Name, fSize, f.Style));
			}
		}

		public string FontName
		{
			get
			{
				return GetControlsValue<Font, string>(FontPropertyName, f => f.Name);
			}
			set
			{
				// Fonts.ValidateStyle is given the new name so each control's style is checked
				// against the new face.
				SetControlsValue<Font>(FontPropertyName, f => new Font(value, f.Size, Fonts.ValidateStyle(value, f.Style)));
			}
		}

		public FontStyle FontStyle
		{
			get
			{
				if (!EnsureControlsHasProperty(FontPropertyName))
					return FontStyle.Regular;
				// Distinct styles only, so the AND below runs once per style rather than once per
				// control.
				IList<FontStyle> styles = new List<FontStyle>();

				foreach (ARControl c in Controls)
				{
					Font font = GetPropertyValue(c, FontPropertyName) as Font;
					if (font != null && !styles.Contains(font.Style))
						styles.Add(font.Style);
				}
				if (styles.Count == 0)
					return FontStyle.Regular;
				// The result is the bits every control shares: Bold|Italic and Bold give Bold,
				// while Bold and Italic give Regular (zero).
				FontStyle fontStyle = styles[0];
				foreach (FontStyle fs in styles)
				{
					fontStyle &= fs;
				}
				return fontStyle;
			}
			set
			{
				// The shared style is read before any change so every control is judged against
				// the same starting point.
				FontStyle old = this.FontStyle;
				Converter<Font, Font> cv = f =>
				{
					// The value acts as a toggle: with no bit in common, e.g. shared Regular and
					// value Bold, Bold is added to each control; with shared Bold and value Bold,
					// Bold is removed from each.
					FontStyle currnet = (old & value) == FontStyle.Regular ? f.Style | value : f.Style & ~value;
					return new Font(f.Name, f.Size, Fonts.ValidateStyle(f.Name, currnet));
				};
				SetControlsValue(FontPropertyName, cv);
			}
		}

		public Color ForeColor
		{
			get
			{
				return GetControlsValue<Color>(ForeColorPropertyName);
			}
			set
			{
				SetControlsValue(ForeColorPropertyName, value);
			}
		}

		public Color BackColor
		{
			get
			{
				return GetControlsValue<Color>(BackColorPropertyName);
			}
			set
			{
				SetControlsValue(BackColorPropertyName, value);
			}
		}
		public string ClassName
		{
			get
			{
				return GetControlsValue<string>(ClassNamePropertyName);
			}
			set
			{
				SetControlsValue(ClassNamePropertyName, value);
			}
		}
		private IEnumerable<ARControl> Controls
		{
			get
			{
				// Components that are not ARControl are skipped, so they neither block nor receive
				// property changes.
				ICollection controls = _selectionService.GetSelectedComponents();
				foreach (object o in controls)
				{
					ARControl c = o as ARControl;
					if (c != null)
						yield return c;
				}
			}
		}


		/// <summary>
		/// Returns null when the control or the property is missing, leaving callers to treat a
		/// missing value like an empty one.
		/// </summary>
		private static object GetPropertyValue(ARControl c, string property)
		{
			if (c == null)
				return null;

			PropertyDescriptor pd = TypeDescriptor.GetProperties(c)[property];
			if (pd == null)
				return null;

			return pd.GetValue(c);
		}

		/// <summary>
		/// A missing property is skipped without error, unlike a null control.
		/// </summary>
		private static void SetPropertyValue(ARControl c, string property, object value)
		{
			if (c == null)
				throw new ArgumentNullException("c");

			PropertyDescriptor pd = TypeDescriptor.GetProperties(c)[property];
			if (pd != null)
				pd.SetValue(c, value);
		}

		internal const string AlignmentPropertyName = "Alignment";
		internal const string VerticalAlignmentPropertyName = "VerticalAlignment";
		internal const string FontPropertyName = "Font";
		internal const string ForeColorPropertyName = "ForeColor";
		internal const string BackColorPropertyName = "BackColor";
		internal const string ClassNamePropertyName = "ClassName";




		/// <summary>
		/// Identity converter, so the value is compared and returned as stored.
		/// </summary>
		private TProperty GetControlsValue<TProperty>(string property)
		{
			return GetControlsValue<TProperty, TProperty>(property, value => value);
		}

		private TSubProp GetControlsValue<TProp, TSubProp>(string property, Converter<TProp, TSubProp> converter)
		{
			if (!EnsureControlsHasProperty(property))
				return default(TSubProp);
			IList<TSubProp> ar = new List<TSubProp>();
			foreach (ARControl c in Controls)
			{
				// Distinct values use default equality; exactly one distinct value means the whole
				// selection agrees.
				TProp value = (TProp)GetPropertyValue(c, property);
				TSubProp converted = converter(value);
				if (!ar.Contains(converted))
					ar.Add(converted);
			}

			// Two controls at Red and Blue give default(Color), which is Color.Empty; an empty
			// selection also gives the default.
			return (ar.Count == 1) ? ar[0] : default(TSubProp);
		}

		private void SetControlsValue<TProperty>(string property, TProperty value)
		{
			// The converter ignores the old value, so each control gets the same value.
			SetControlsValue<TProperty>(property, a => value);
		}

		private void SetControlsValue<TProperty>(string property, Converter<TProperty, TProperty> converter)
		{
			if (!EnsureControlsHasProperty(property))
				return;

			foreach (ARControl c in Controls)
			{
				// The old value is read per control so converters such as the font ones can keep
				// the parts they do not change.
				TProperty oldValue = (TProperty)GetPropertyValue(c, property);
				SetPropertyValue(c, property, converter(oldValue));
			}
		}

		internal bool EnsureControlsHasProperty(string property)
		{
			// Copies the selection once so the count and the loop see the same controls.
			IList<ARControl> controls = new List<ARControl>(Controls);
			if (controls.Count == 0)
				return false;

			foreach (ARControl c in controls)
			{
				PropertyDescriptor pd = TypeDescriptor.GetProperties(c)[property];
				if (pd == null)
				{
					return false;
				}
				// A property hidden with Browsable(false) on any one control disables the property
				// for the whole selection.
				BrowsableAttribute ba = (BrowsableAttribute)pd.Attributes[typeof(BrowsableAttribute)];
				if (ba != null && !ba.Browsable)
				{
					return false;
				}
			}
			return true;
		}
	}
}
