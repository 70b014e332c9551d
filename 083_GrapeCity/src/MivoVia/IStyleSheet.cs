using System;
using System.Collections.Generic;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Printing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Diagnostics.Eventing;

using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Export;
using GrapeCity.QuaveRen.Extensibility;
using _stylesheets = global::MivoVia;

namespace MivoVia
{
	#region List of Enumerations
	///
	/// Specifies the possible values for
	///
	/// Inherit		: Specifies that the value of the 'font-style' property for an element is the same as its parent element.
	///
	/// Italic		: Selects a font that is labeled 'italic', or, if that is not available, one labeled 'oblique'.
	///Normal		: Displays normal text.

	///Oblique		: Selects a font that is labeled 'oblique'.

	///
	public enum ddFontStyleTypes
	{
		/// <summary>
		/// The numeric values are fixed. Stored or COM-visible values depend on them, so append new
		/// members rather than renumber.
		/// </summary>
		Normal = 0,
		Italic = 1,
		Oblique = 2 ,
		Inherit = 3
	}

	///
	/// Specifies the value of property 'font-weight'
	///
	public enum ddFontWeightTypes
	{
		
		///
		/// Defines thinner characters than the undecorated text. The rating depends on the parent element font and the Cascading style sheets inherit rule.
		///
		Lighter,
		///
		/// Defines thicker characters than the undecorated text. The rating depends on the parent element font and the Cascading style sheets inherit rule.
		///
		Bolder,
		///
		/// Defines the character as bold.
		///		
		Bold,
		///
		/// Defines the character as normal.
		///		
		Normal,
		/// <summary>
		/// Lighter through Inherit take 0 to 4. The numeric weights start at 100 so they cannot
		/// collide with those, and the cast (int)dd700 == 700 gives the weight directly.
		/// </summary>
		Inherit,
		/// <summary>
		/// Weights run from 100 to 900 in steps of 100. Other integers are not named members.
		/// </summary>
		dd100 = 100,
		dd200 = 200,
		dd300 = 300,
		dd400 = 400,
		dd500 = 500,
		dd600 = 600,
		dd700 = 700,
		dd800 = 800,
		dd900 = 900
	}

	///
	/// Specifies the text decoration for the text within an
	/// this element.
	///
	[Flags]
	public enum ddTextDecorationTypes
	{
		///
		/// No decorations for the text within this element.
		///
		None = 0x00000000,
		///
		/// Makes the text underlined.
		///
		Underline = 0x00000001,
		///
		/// Makes the text have overline.
		///
		Overline = 0x00000002,
		///
		/// Makes the text have linethrough.
		///
		Linethrough = 0x00000004,
		///
		/// Makes the text have blink format.
		///
		Blink = 0x00000008,
		///
		/// Makes the element decoration inherit from its parent element.
		///
		Inherit = 0x00000010,
		///
		///Makes the text have blink format and overline.
		///
        Blink_Overline = Blink | Overline,
        ///
        ///Makes the text have blink format and linethrough.
		///
        Blink_Linethrough = Blink | Linethrough,
		///
        ///Makes the text have blink format and underline.
		///
        Blink_Underline = Blink | Underline,
        ///
        ///Makes the text have blink format, overline and linethrough.
		///        
        Blink_Overline_Linethrough = Blink | Overline | Linethrough,
        ///
		///Makes the text have blink format, overline and underline.
        /// 
        Blink_Overline_Underline = Blink | Overline | Underline,
		///
        ///Makes the text have blink format, overline, linethrough and underline.
        /// 
        Blink_Overline_Linethrough_Underline = Blink | Overline | Linethrough | Underline,
        ///
        ///Makes the text have blink format, linethrough and underline.
        /// 
        Blink_Linethrough_Underline = Blink | Linethrough | Underline,
        ///
		///Makes the text text have blink format, linethrough and overline.
        /// 
        Blink_Linethrough_Overline = Blink | Linethrough | Overline,
        /// <summary>
        /// Makes the text have linethrough and overline.
        /// </summary>
        Linethrough_Overline = Linethrough | Overline,
        ///
		///Makes the text have linethrough and underline.
        ///  
        Linethrough_Underline = Linethrough | Underline,
        ///
		///Makes the text have linethrough, overline and underline.
        /// 
        Linethrough_Overline_Underline = Linethrough | Overline | Underline,
        ///
		///Makes the text have overline and underline.
        /// 
        Overline_Underline = Overline | Underline
    }

	///
	/// Specifies the text alignment format for the text within
	/// this property.
	///
	public enum ddTextAlignTypes
	{
		///
		///Aligns the text to the left.
		///
		Left = 1, 
		///
		///Aligns the text to the right.
		///
		Right, 
		///
		///Centers the text.
		///
		Center, 
		///
		///Justifies the text.
		///
		Justify,
		///
		///Inherits the alignment from the parent element.
		///
		Inherit
		
	}

	///
	///
	/// Determines the kinsoku (Japanese line breaking) for the current element.
	///
	public enum ddKinsokuTypes
	{
		/// <summary>
		/// Numbering starts at 1, so default(ddKinsokuTypes) is 0 and matches no named member. Code
		/// that reads an uninitialised value must handle 0.
		/// </summary>
		Auto = 1,
		None ,
		True
	}

	///
	/// Specifies the possible values for
	/// ShrinkToFit 
	///    1. None = 0  Specifies the default . When text size exceeds over the height or width of textbox. Textbox is automatically resized. 
	///	  2. True = 1  Specifies to resize small over the height or width of textbox. Contents will be automatically shrunk
	///
	public enum ddShrinkToFitTypes
	{
		///
		///		Specifies the default . When text size exceeds over the height or width of textbox. Textbox is automatically resized. 
		///
		None,
		///
		///		Specifies to resize small over the height or width of textbox. Contents will be automatically shrunk
		///
		True
	}

	///
	/// Specifies the Unknown property of the css property
	/// this property.
	///
	internal struct UnknownProp
	{
	    /// <summary>
	    /// Holds one style property that is not in the known set, kept as a raw name and value so
	    /// it is not lost.
	    /// </summary>
	    public string sPropName;
	    public string sPropValue;
	    /// <summary>
	    /// Key number for the property, kept alongside the name. Its meaning is set by the code
	    /// that fills this structure.
	    /// </summary>
	    public int iPropKey;
	}
	#endregion





	///
	/// IStyleSheetRule DDcustomized stylesheet rule. 
	///
	
    [Guid("59DDDA8D-6297-48bd-8555-59DA03ACF203")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
	public interface IStyleSheetRule
	{

		#region Font style rule 'font-family'
        ///
        /// Specifies the font name or specific font values.
        ///
		string FontFamily
		{
            // The value is free text, so a font that does not exist here is not rejected at this
            // level.
            get;set;
		}
		#endregion
	
		#region Font style rule 'font-size'
        ///
        /// Specifies the font size. This can be a fixed size, or it can be relative (in proportion to the size of this element's parent font/display size).
        ///
        float FontSize
		{
            // The number alone is not a size. It is read together with FontUnit.
            get;set;
		}
		#endregion

        #region Font style rule 'font-size-unit'
        ///
        /// Specifies the unit of the font.
        ///
        System.Drawing.GraphicsUnit FontUnit
        {
            // Pairs with FontSize. For example, 12 with GraphicsUnit.Point and 12 with
            // GraphicsUnit.Pixel give different rendered sizes.
            get; set;
        }

        #endregion


		#region Font style rule 'font-style'
        ///
        /// Specifies if the font should be italic.
        ///
        ddFontStyleTypes FontStyle
        {
            get; set;
        }
		#endregion
		
		 
		#region Font style rule 'font-weight'
        ///
        /// Specifies if the font should be bold or not.
        ///
        ddFontWeightTypes FontWeight
        {
            // Values can be keywords (0 to 4) or numeric weights (100 to 900). A consumer must
            // handle both ranges.
            get; set;
        }
		#endregion
		  
		#region Font style rule ''text-decoration',
        ///
        /// Specifies the text decoration effects. This property is the same as the kind of effect that is already in the Ddr style.
        ///
        ddTextDecorationTypes TextDecoration
        {
            // This is a flags type, so values combine. Test single decorations with HasFlag or a
            // bit mask rather than equality, since Underline | Overline equals the member
            // Overline_Underline.
            get; set;
        }
		#endregion

		#region Text style rule 'Font'



        ///
        /// Specifies the font of this element.
        ///
	    Font Font
		{
            // Font overlaps FontFamily, FontSize, FontUnit, FontStyle and FontWeight. How the two
            // views are kept consistent is left to the implementer.
            get;set;
		}
	    #endregion

        #region Text style rule 'shrink-to-fit',
        ///
        /// Specifies to resize small over the height or width of textbox. Contents will be automatically shrunk .
        /// 
        ddShrinkToFitTypes ShrinkToFit
        {
            get; set;
        }
        #endregion

		#region Background style rule 'background-color'
        ///
        /// Specifies the background color for this element.
        ///
		Color BackColor
		{
            get;set;
		}
		#endregion
	
		#region Font style rule 'font-size'
        ///
        /// Specifies the font color for this element.
        ///
		Color ForeColor
		{
            get;set;
		}
		#endregion

		#region Text style rule 'text-align' 
        ///
        /// Specifies the horizontal alignment of text in a table or text box cell. 
        ///
		ddTextAlignTypes TextAlign
		{
            get;set;

		}
		#endregion

		#region Text style rule 'vertical-align' which customized alignment in DDR
        ///
        /// Specifies the vertical alignment of text in text box in a row. 
        /// 
        ddVerticalAlignTypes VerticalAlign
        {
            get;
            // The member types for the vertical alignment, justification, wrapping and vertical
            // font properties are declared elsewhere in this namespace.
            set;
        }
		#endregion

		#region Text style rule 'text-justify'
        ///
        /// Specifies an alignment method when 'text-align' is set to 'justify'.
        /// 
        ddTextJustifyTypes TextJustify
        {
            get; set;
        }
		#endregion
        
        #region Text style rule 'white-space'
        ///
        /// Specifies whether or not lines are automatically wrapped within element. 
        /// 
        ddWhiteSpaceTypes WhiteSpace
        {
            get; set;
        }
        #endregion

        #region Text style rule 'wrap-mode'
        ///
        /// Specifies whether or not lines are automatically wrapped within element. 
        /// 
        ddWrapModeTypes WrapMode
        {
            get; set;
        }
        #endregion

        #region Text style rule 'kinsoku', for JapanVision
        ///
        /// Kinsoku determines whether full-width punctuations should be permitted to be placed at the start of a line or not.
        /// 
        ddKinsokuTypes Kinsoku
        {
            get; set;
        }
        #endregion

		#region Get or Set Text of CSS Rule
        ///
        /// Returns the css rule text.
        ///		
        string CSSText
		{
            set;
            // The declaration in text form. Changing it and changing the typed properties describe
            // the same rule, so an implementer should keep the two in step.
            get;
		}
		#endregion

		#region property type StyleSheet 
        ///
        ///  parent StyleSheet.
        ///
        IStyleSheetRule ParentStyleSheetRule
		{
            get;
            // Settable parent link. An implementer should avoid cycles, since resolving an
            // inherited value walks this chain.
            set;
		}
		#endregion
    
        #region Implementation od Interface IStyleSheetRule
        ///
        /// Returns StyleSheet object.
        ///
        StyleSheet ParentStyleSheet
        {
            // Read-only, so a rule cannot be moved to another sheet through this interface.
            get;
        }
        #endregion	
            
        #region Get, Set Class Name of CSS Rule
        ///
        /// Returns the class name text.
        ///
        string ClassName
        {
            set;
            get;
        }
        #endregion

		#region Implementation of Interface IStyleSheetRule
        ///
        /// Returns a CSSDeclaration object.
        ///		
        CSSDeclaration Declaration
		{
			// Read-only accessor for the parsed declaration object.
			get ;
		}
		#endregion

        #region Text converter from simplified chinese to traditional chinese
        ///
        /// Returns property that if supports simplified chinese to traditional chinese.
        /// 
        string DdCharset
        {
            get;
            set;
        }
        #endregion


        #region  Text style rule 'Text direction'
        ///
        /// Specifies to the Text direction of the draw object.
        /// 
        ddVerticalFontStyles DdVerticalFont
        {
            get; set;
        }
        #endregion
    }
}
