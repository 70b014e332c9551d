using System;
using System.Security;
using System.Security.Permissions;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Specifies properties that settings of the highlighting style in the AutoComplete candidate list.
	/// </summary>
	[Serializable, TypeConverter(typeof(CellTypeExpandableObjectConverter))]
	public class AutoCompleteHighlightStyleInfo
	{
		/// <summary>
		/// An empty colour counts as unset for serialization in
		/// AutoCompleteInfo.ShouldSerializeHighlightStyle.
		/// </summary>
		private Color _backColor;
		private Font _font;
		private Color _foreColor;

		/// <summary>
		/// Create new <see cref="AutoCompleteHighlightStyleInfo"/> instance for highlight style.
		/// </summary>
		public AutoCompleteHighlightStyleInfo()
		{
		}

		/// <summary>
		/// Gets or sets the background color of highlighted text. 
		/// </summary>
		[SRDescription("AutoCompleteHighlightStyle.BackColor")]
		[DefaultValue(typeof(Color), "")]
		public Color BackColor
		{
			set
			{
				_backColor = value;
			}
			get
			{
				return _backColor;
			}
		}

		/// <summary>
		/// Gets or sets the font of highlighted text. 
		/// </summary>
		[SRDescription("AutoCompleteHighlightStyle.Font")]
		public Font Font
		{
			set
			{ 
				_font = value;  
			}
			get
			{ 
				// A null font means "not set"; the getter substitutes the control default font but
				// ShouldSerializeFont stays false.
				if( _font == null ) 
				{
					return Control.DefaultFont;
				}
				return _font;
			}
		}

		/// <summary>
		/// Gets or sets the text color of highlighted text. 
		/// </summary>
		[DefaultValue(typeof(Color), "")]
		[SRDescription("AutoCompleteHighlightStyle.ForeColor")]
		public Color ForeColor
		{
			set
			{
				_foreColor = value;
			}
			get
			{
				return _foreColor;
			}
		}

		internal bool ShouldSerializeFont() 
		{
			return _font != null;
		}
		
		internal void ResetFont() 
		{ 
			_font = null; 
		}

		/// <summary>
		/// Colours are always copied, even when empty; the font is reset instead when it was never
		/// set, so the control applies its own default.
		/// </summary>
		internal virtual void InitializeEditingControl(object autoCompleteHighlightStyleValue)
		{
			AutoCompleteHighlightStyle autoCompleteHighlightStyle = autoCompleteHighlightStyleValue as AutoCompleteHighlightStyle;
			autoCompleteHighlightStyle.BackColor = BackColor;
			if( ShouldSerializeFont() )
			{
				autoCompleteHighlightStyle.Font = _font;
			}
			else
			{
				autoCompleteHighlightStyle.ResetFont();
			}
			autoCompleteHighlightStyle.ForeColor = ForeColor;
		}

		/// <summary>
		/// A shallow copy is enough: colours are value types and the font reference is shared.
		/// </summary>
		internal AutoCompleteHighlightStyleInfo Clone()
		{
			return MemberwiseClone() as AutoCompleteHighlightStyleInfo;
		}
	}
}
