/*
 * Holds the AutoComplete settings for a cell type and copies them onto an AutoComplete editing
 * object. Unset values are kept as null and stand for defaults: a null list font reads as
 * Control.DefaultFont, and a null highlight style is created the first time the property is read.
 * The MatchAll, AmbiguousMatchAll and ExactMatchAll matching modes may not be combined with the
 * Append or SuggestAppend modes, and both setters enforce this, so the order of assignment
 * matters. InitializeEditingControl pushes the settings to the control, resetting what is unset,
 * and Clone produces an independent copy.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Security;
using System.Security.Permissions;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Specifies properties that settings of the AutoComplete features.
	/// </summary>
	[Serializable,TypeConverter(typeof(CellTypeExpandableObjectConverter))]
	public class AutoCompleteInfo
	{
		/// <summary>
		/// Null means unset; ShouldSerialize and InitializeEditingControl test this field, not the
		/// property, because the getter never returns null.
		/// </summary>
		private Font _candidateListItemFont;
		private bool _highlightMatchedText;
		private AutoCompleteHighlightStyleInfo _highlightStyle;
		private AutoCompleteMatchingMode _matchingMode;
		private AutoCompleteMode _autoCompleteMode;

		/// <summary>
		/// Create new AutoCompleteInfo instance.
		/// </summary>
		public AutoCompleteInfo()
		{
		}

		/// <summary>
		/// Gets or sets the font used for candidate list items.
		/// </summary>
		[SRDescription("AutoComplete.CandidateListItemFont")]
		public Font CandidateListItemFont
		{
			set
			{
				_candidateListItemFont = value;
			}
			get
			{
				if ( _candidateListItemFont == null )
				{
					return Control.DefaultFont;
				}
				return _candidateListItemFont;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether search keywords will be highlighted with <see cref="HighlightStyle"/> in candidate list.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription("AutoComplete.HighlightMatchedText")]
		public bool HighlightMatchedText
		{
			set
			{
				_highlightMatchedText = value;
			}
			get
			{
				return _highlightMatchedText;
			}
		}

		/// <summary>
		/// Gets or sets the highlighting style of search keywords in candidate list when true with <see cref="HighlightMatchedText"/>.
		/// </summary>
		[SRDescription("AutoComplete.HighlightStyle")]
		public AutoCompleteHighlightStyleInfo HighlightStyle
		{
			set
			{
				_highlightStyle = value;
			}
			get
			{
				// Reading the property allocates a default style, so after any read the field is
				// no longer null; ShouldSerializeHighlightStyle therefore checks the style's
				// content rather than only its presence.
				if ( _highlightStyle == null )
				{
					_highlightStyle = new AutoCompleteHighlightStyleInfo();
				}
				return _highlightStyle;
			}
		}

		/// <summary>
		/// Gets or sets search method of searching candidates list.
		/// </summary>
		[DefaultValue(AutoCompleteMatchingMode.MatchStartWith)]
		[SRDescription("AutoComplete.MatchingMode")]
		public AutoCompleteMatchingMode MatchingMode
		{
			set
			{
				// For example, with AutoCompleteMode set to Append, assigning MatchAll throws and
				// the old matching mode stays; to get a match-all mode, first change
				// AutoCompleteMode to a mode other than Append or SuggestAppend.
				switch( value )
				{
					case AutoCompleteMatchingMode.MatchAll:
					case AutoCompleteMatchingMode.AmbiguousMatchAll:
					case AutoCompleteMatchingMode.ExactMatchAll:
						if( AutoCompleteMode == AutoCompleteMode.Append ||
							AutoCompleteMode == AutoCompleteMode.SuggestAppend )
						{
							throw new NotSupportedException(SR.GetString("Edit.MatchAllOnlySupportSuggestMode") );
						}
						break;
				}

				_matchingMode = value;
			}
			get
			{
				return _matchingMode;
			}
		}

		/// <summary>
		/// Gets or sets the main mode for the AutoComplete feature.
		/// </summary>
		internal AutoCompleteMode AutoCompleteMode
		{
			set
			{
				// Mirror of the MatchingMode check, so neither property can be set to complete a
				// forbidden pair.
				if( value == AutoCompleteMode.Append || value == AutoCompleteMode.SuggestAppend )
				{
					switch( MatchingMode )
					{
						case AutoCompleteMatchingMode.MatchAll:
						case AutoCompleteMatchingMode.AmbiguousMatchAll:
						case AutoCompleteMatchingMode.ExactMatchAll:
							throw new NotSupportedException(SR.GetString("Edit.MatchAllOnlySupportSuggestMode") );
					}
				}

				_autoCompleteMode = value;
			}
			get
			{
				return _autoCompleteMode;
			}
		}

		internal bool ShouldSerializeCandidateListItemFont() 
		{
			return _candidateListItemFont != null;
		}

		internal void ResetCandidateListItemFont() 
		{ 
			_candidateListItemFont = null; 
		}

		/// <summary>
		/// True only when the style differs from a fresh one: a font was set, or either color is
		/// not Color.Empty; a style created by merely reading HighlightStyle counts as default.
		/// </summary>
		internal bool ShouldSerializeHighlightStyle()
		{
			if( _highlightStyle == null )
			{
				return false;
			}
			else 
			{
				return _highlightStyle.ShouldSerializeFont() ||
					_highlightStyle.ForeColor != Color.Empty ||
					_highlightStyle.BackColor != Color.Empty;
			}
		}

		internal void ResetHighlightStyle()
		{
			_highlightStyle = null;
		}


		/// <summary>
		/// The argument must be an AutoComplete; any other object yields null from the cast and the
		/// first assignment fails. Unset values call the Reset methods so the control returns to
		/// its own defaults.
		/// </summary>
		internal virtual void InitializeEditingControl(object autoCompleteValue)
		{
			AutoComplete autoComplete = autoCompleteValue as AutoComplete;
			if( ShouldSerializeCandidateListItemFont() )
			{
				autoComplete.CandidateListItemFont = _candidateListItemFont;
			}
			else
			{
				autoComplete.ResetCandidateListItemFont();
			}
			autoComplete.HighlightMatchedText = _highlightMatchedText;
			if( ShouldSerializeHighlightStyle() )
			{
				// The control's own HighlightStyle is passed and filled in place instead of being
				// replaced.
				HighlightStyle.InitializeEditingControl( autoComplete.HighlightStyle );
			}
			else
			{
				autoComplete.ResetHighlightStyle();
			}
			autoComplete.MatchingMode = _matchingMode;
		}

		/// <summary>
		/// Fields are assigned directly, skipping the setter checks, so the mode pair is copied
		/// as-is. The font reference is shared, while the highlight style is cloned so edits to the
		/// copy leave this instance alone; a null style stays null and is still created lazily.
		/// </summary>
		internal object Clone()
		{
			AutoCompleteInfo newAutoCompleteInfo = new AutoCompleteInfo();
			newAutoCompleteInfo._autoCompleteMode = _autoCompleteMode;
			newAutoCompleteInfo._candidateListItemFont = _candidateListItemFont;
			newAutoCompleteInfo._highlightMatchedText = _highlightMatchedText;
			if( _highlightStyle != null )
			{
				newAutoCompleteInfo._highlightStyle = _highlightStyle.Clone();
			}
			newAutoCompleteInfo._matchingMode = _matchingMode;
			return newAutoCompleteInfo;
		}
	}
}
