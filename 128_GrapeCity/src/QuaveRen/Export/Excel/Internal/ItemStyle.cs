/*
 * Immutable snapshot of a page item's text and background formatting, copied from a RenderContext,
 * from another ItemStyle, or from explicit values. HasStyle separates a real style from Empty. It
 * is true from the RenderContext and explicit constructors, carried over by the copy constructor,
 * and false for Empty and for default(ItemStyle).
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	using Font = System.Drawing.Font;

	internal struct ItemStyle
	{
		private bool _hasStyle;

		public ItemStyle(RenderContext context)
		{
			this.BackColor = context.BackColor;
			this.BackStyleTransparent = context.BackStyleTransparent;
			this.TextAlignment = context.TextAlignment;
			this.VerticalTextAlignment = context.VerticalTextAlignment;
			this.TextAngle = context.TextAngle;
			this.ForeColor = context.ForeColor;
			// Font is a reference type, so the snapshot shares the context's Font object rather
			// than copying it.
			this.Font = context.Font;
			this.CharacterSpacing = context.CharacterSpacing;
			this.Padding = context.Padding;

			_hasStyle = true;
		}

		public ItemStyle(ItemStyle context)
		{
			this.BackColor = context.BackColor;
			this.BackStyleTransparent = context.BackStyleTransparent;
			this.TextAlignment = context.TextAlignment;
			this.VerticalTextAlignment = context.VerticalTextAlignment;
			this.TextAngle = context.TextAngle;
			this.ForeColor = context.ForeColor;
			this.Font = context.Font;
			this.CharacterSpacing = context.CharacterSpacing;
			this.Padding = context.Padding;

			// Copies HasStyle from the source, so a copy of Empty stays unstyled.
			_hasStyle = context.HasStyle;
		}

		public ItemStyle(
			Color backColor,
			bool backStyleTransparent,
			TextAlignment textAlignment,
			VerticalTextAlignment verticalTextAlignment,
			int textAngle,
			Color foreColor,
			Font font,
			float characterSpacing,
			PaddingEx padding)
		{
			this.BackColor = backColor;
			this.BackStyleTransparent = backStyleTransparent;
			this.TextAlignment = textAlignment;
			this.VerticalTextAlignment = verticalTextAlignment;
			this.TextAngle = textAngle;
			this.ForeColor = foreColor;
			this.Font = font;
			this.CharacterSpacing = characterSpacing;
			this.Padding = padding;

			_hasStyle = true;
		}

		public readonly Color BackColor;
		public readonly bool BackStyleTransparent;
		public readonly TextAlignment TextAlignment;
		public readonly VerticalTextAlignment VerticalTextAlignment;
		public readonly int TextAngle;
		public readonly Color ForeColor;
		public readonly Font Font;
		public readonly float CharacterSpacing;
		public readonly PaddingEx Padding;

		/// <summary>
		/// Gets a value indicating whether the style properties of this object
		/// are explicitly defined.
		/// </summary>
		public bool HasStyle { get { return _hasStyle; } }

		/// <summary>
		/// Built through the explicit constructor, which sets _hasStyle to true; the initializer
		/// then sets it back to false.
		/// </summary>
		public static readonly ItemStyle Empty = new ItemStyle(
			Color.Empty, false, default(global::GrapeCity.QuaveRen.Drawing.TextAlignment),
			global::GrapeCity.QuaveRen.Drawing.VerticalTextAlignment.Top, 0,
			Color.Empty, null, 0.0f, PaddingEx.Empty)
			{
				_hasStyle = false
			};
	}
}
