/*
 * Carries text padding, spacing, font, colors, wrapping, angle, alignment, justification,
 * direction flags and a size as plain settable properties with no validation or logic.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal class TextSettings
	{
		public float PaddingLeft { get; set; }
		public float PaddingRight { get; set; }
		public float PaddingBottom { get; set; }
		public float PaddingTop { get; set; }
		public float CharacterSpacing { get; set; }
		public float LineSpacing { get; set; }
		public FontInfo FontInfo { get; set; }
		public Color ForeColor { get; set; }
		public WrapMode WrapMode { get; set; }
		public float Angle { get; set; }
		public ComponentAlignment HorizontalAlignment { get; set; }
		public ComponentVerticalAlignment VerticalAlignment { get; set; }
		public TextJustify Justify { get; set; }
		/// <summary>
		/// Independent flags, so both may be set together; nothing here reconciles them with the
		/// alignment values.
		/// </summary>
		public bool IsVertical { get; set; }
		public bool IsRightToLeft { get; set; }
		public float Width { get; set; }
		public float Height { get; set; }
		public Color Background { get; set; }
	}
}
