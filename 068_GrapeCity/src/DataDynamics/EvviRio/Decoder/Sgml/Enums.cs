using System;

namespace DataDynamics.EvviRio.Decoder.Sgml
{
	// State of the parser
	enum State 
	{
		/// <summary>
		/// Initial is value 0, so a new parser starts in it.
		/// </summary>
		Initial,
		Markup,
		EndTag,
		Attr,
		AttrValue,
		Text,
		PartialTag,
		AutoClose,
		CData,
		PartialText,
		/// <summary>
		/// Eof is last; reading stops once this state is reached.
		/// </summary>
		Eof
	}

	// Attribute Default Value Keyword
	enum AttributePresence
	{
		/// <summary>
		/// Keywords allowed as an attribute's default in a DTD declaration.
		/// </summary>
		DEFAULT, FIXED, REQUIRED, IMPLIED 
	}

	// DTD Attribute Value Type
	enum AttributeType 
	{
		DEFAULT, CDATA, ENTITY, ENTITIES, ID, IDREF, IDREFS, 
		NAME, NAMES, NMTOKEN, NMTOKENS, NUMBER, NUMBERS, NUTOKEN, NUTOKENS, 
		NOTATION, ENUMERATION 
	}

	enum DeclaredContent
	{
		/// <summary>
		/// Declared content of an element; EMPTY elements have no end tag.
		/// </summary>
		Default, CDATA, RCDATA, EMPTY
	}

	// Content Model Group Connector
	enum GroupType
	{
		None, And, Or, Sequence
	}

	// Content Model Occurrence Indicator
	enum Occurrence
	{
		Required, Optional, ZeroOrMore, OneOrMore
	}

	// SGML Literal Type
	internal enum LiteralType 
	{
		CDATA, SDATA, PI
	}
}
