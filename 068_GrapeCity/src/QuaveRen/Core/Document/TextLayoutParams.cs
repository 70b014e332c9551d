/*
 * Groups the settings that control how a block of text is laid out: alignment, justification,
 * wrapping, spacing, direction, rotation and padding. It is a mutable struct, so changing a copy
 * leaves the original untouched.
 */
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Document
{
	public struct TextLayoutParams
	{
		/// <summary>
		/// The two alignments are plain public fields; the other settings go through properties
		/// backed by private fields.
		/// </summary>
		public TextAlignment HorizontalAlignment;

		public VerticalTextAlignment VerticalAlignment;

		/// <summary>The tab stops of the text (the section renderer sets them from its state).</summary>
		public TabStopsItem.TabStop[] TabStops;

		private PaddingEx _padding;

		private TextJustify _textJustify;

		private WrapMode _wrapMode;

		private bool _enableKinsoku;

		private float _characterSpacing;

		private float _lineSpacing;

		private bool _isRtl;

		private bool _multiLine;

		private float _textAngle;

		private bool _isVertical;

		public PaddingEx Padding
		{
			get
			{
				return _padding;
			}
			set
			{
				_padding = value;
			}
		}

		public TextJustify TextJustify
		{
			get
			{
				return _textJustify;
			}
			set
			{
				_textJustify = value;
			}
		}

		public WrapMode WrapMode
		{
			get
			{
				return _wrapMode;
			}
			set
			{
				_wrapMode = value;
			}
		}

		public bool EnableKinsoku
		{
			get
			{
				return _enableKinsoku;
			}
			set
			{
				_enableKinsoku = value;
			}
		}

		public float CharacterSpacing
		{
			get
			{
				return _characterSpacing;
			}
			set
			{
				_characterSpacing = value;
			}
		}

		public float LineSpacing
		{
			get
			{
				return _lineSpacing;
			}
			set
			{
				_lineSpacing = value;
			}
		}

		public bool IsRtl
		{
			get
			{
				return _isRtl;
			}
			set
			{
				_isRtl = value;
			}
		}

		public bool MultiLine
		{
			get
			{
				return _multiLine;
			}
			set
			{
				_multiLine = value;
			}
		}

		public float TextAngle
		{
			get
			{
				return _textAngle;
			}
			set
			{
				_textAngle = value;
			}
		}

		public bool IsVertical
		{
			get
			{
				return _isVertical;
			}
			set
			{
				_isVertical = value;
			}
		}

		/// <summary>
		/// Every parameter is optional, but default(TextLayoutParams) and zeroed array elements
		/// skip this constructor and leave every field zero. In those values EnableKinsoku and
		/// MultiLine are false rather than true. TabStops is never set here and stays null, while
		/// Padding starts as PaddingEx.Empty.
		/// </summary>
		public TextLayoutParams(TextAlignment horizontalAlignment = TextAlignment.Left, VerticalTextAlignment verticalAlignment = VerticalTextAlignment.Top, TextJustify textJustify = TextJustify.Auto, WrapMode wrapMode = WrapMode.WordWrap, bool enableKinsoku = true, float characterSpacing = default(float), float lineSpacing = default(float), bool isRtl = false, float textAngle = default(float), bool isVertical = false, bool multiLine = true)
		{
			HorizontalAlignment = horizontalAlignment;
			VerticalAlignment = verticalAlignment;
			TextJustify = textJustify;
			WrapMode = wrapMode;
			EnableKinsoku = enableKinsoku;
			CharacterSpacing = characterSpacing;
			LineSpacing = lineSpacing;
			IsRtl = isRtl;
			TextAngle = textAngle;
			IsVertical = isVertical;
			MultiLine = multiLine;
			Padding = PaddingEx.Empty;
		}
	}
}
