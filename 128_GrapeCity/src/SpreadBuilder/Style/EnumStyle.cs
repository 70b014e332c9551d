using System;

#pragma warning disable 1574

#region File Description
//-----------------------------------------------------------------------------
//
//
//	Description	: Style structures enumerations
//
//-----------------------------------------------------------------------------
#endregion

namespace GrapeCity.SpreadBuilder.Style
{
	#region Underline

	/// <summary>
	/// The font script in relation to normal script formatting (Superscript/Subscript).
	/// </summary>
	internal enum BiffFont_ScriptStyles
	{
		/// <summary>
		/// Normal script weight.
		/// </summary>
		None = 0x00,
		/// <summary>
		/// Superscript script weight.
		/// </summary>
		Superscript = 0x01,
		/// <summary>
		/// Subscript script weight.
		/// </summary>
		Subscript = 0x02,
	}

	/// <summary>
	/// The underling setting for the font.
	/// </summary>
	internal enum BiffFont_UnderlineStyles
	{
		/// <summary>
		/// No underlining
		/// </summary>
		None = 0x00,
		/// <summary>
		/// Single underlining 
		/// </summary>
		Single = 0x01,
		/// <summary>
		/// Double underlining 
		/// </summary>
		Double = 0x02,
		/// <summary>
		/// Single accounting style underlining
		/// </summary>
		SingleAccounting = 0x21,
		/// <summary>
		/// Double accounting style underlining
		/// </summary>
		DoubleAccounting = 0x22,
	}
	#endregion underline
}
