using System;
using System.Xml;

namespace GrapeCity.Documents.Svg
{
  // exceptions thrown during the SVG processing

  internal class SvgException : Exception
  {
    // parsing unrecognized values

    internal static SvgException ParseValue(string value, string name)
    {
      return new SvgException($"Unable to parse {name} value: '{value}'.");
    }

    internal static SvgException PathArgument(int index, string command)
    {
      // The index is zero-based, so the message shows it counting from 1.
      return new SvgException($"Unable to parse SVG path argument {index + 1} of {command}.");
    }

    internal static SvgException PathArgumentOfCommand(int index, SvgPathCommand command)
    {
      return new SvgException($"Unable to parse SVG path argument {index + 1} of {command.GetType()}.");
    }

    // unable to resolve a unit value

    internal static SvgException UnresolvedAngle(SvgAngleUnits units)
    {
      return new SvgException($"Unable to resolve {units} angle value.");
    }

    internal static SvgException UnresolvedLength(SvgLengthUnits units)
    {
      return new SvgException($"Unable to resolve {units} length value.");
    }

    // unable to link an SVG element to its container in the document

    internal static SvgException SelfAsChild(SvgElement element)
    {
      return new SvgException($"An attempt to add {element.GetType()} as a child to itself.");
    }

    // circular reference

    internal static SvgException CircularReference(SvgElement element)
    {
      return new SvgException($"A circular reference occurs in the {element.GetType()}.");
    }

    // attempt to pass an empty string as font name

    internal static SvgException EmptyFontFamilyName()
    {
      return new SvgException($"Font name of a non-generic SvgFontFamily must not be an empty or whitespace string.");
    }

    // empty negative class selector

    internal static SvgException EmptyNegation(string selector)
    {
      return new SvgException($"Empty negation in CSS selector string: '{selector}'.");
    }

    // forbidden char in selector string

    internal static SvgException InvalidCssCharacter(string selector)
    {
      return new SvgException($"Invalid character in CSS selector: '{selector}'.");
    }

    // wrong hex number in escape char

    internal static SvgException InvalidCssEscape(string selector)
    {
      return new SvgException($"Invalid escape character in CSS selector string: '{selector}'.");
    }

    // two namespace prefixes refer to the same URI

    internal static SvgException MultiplePrefixes(string prefix1, string prefix2, string uri)
    {
      return new SvgException($"Multiple prefixes: '{prefix1}', '{prefix2}' for the same namespace: '{uri}' is not supported.");
    }

    // the SVG path command does not support other commands at the end of its argument mask

    internal static SvgException CommandChainUnsupported(string command)
    {
      return new SvgException($"The {command} does not support a command chain in SVG path data.");
    }

    // no SVG in the source data

    internal static SvgException NoSvgContent()
    {
      return new SvgException($"There is no SVG content in the source data.");
    }

    // the SVG path command stands in the sequence of commands without enough arguments for it

    internal static SvgException MissingPathArguments(SvgPathCommand command)
    {
      return new SvgException($"The {command.GetType()} requires more arguments in SVG path data.");
    }

    // odd number of values in a collection

    internal static SvgException OddCoordinateCount(SvgAttributeType attribute)
    {
      return new SvgException($"Odd number of coordinates in {attribute} attribute.");
    }

    // the element is already a child of another one

    internal static SvgException AlreadyChild(SvgElement element)
    {
      return new SvgException($"{element.GetType()} is already a child of another element.");
    }

    // the same prefix is specified for different namespaces

    internal static SvgException DuplicatePrefix(string prefix)
    {
      return new SvgException($"The same prefix: '{prefix}' is already registered for another namespace.");
    }

    // incorrect format of the binary data passed to a loading method

    internal static SvgException NotSvgzFormat(string method)
    {
      return new SvgException($"The binary data passed to the {method} method is not in SVGZ format.");
    }

    // too many namespaces are declared in the document

    internal static SvgException SuspiciousNamespaceCount(int count)
    {
      return new SvgException($"A number of namespaces in SVG is suspicious: {count}.");
    }

    // font family delimiter was found in unexpected position

    internal static SvgException UnexpectedFontComma(string font)
    {
      return new SvgException($"Unexpected comma in the font description: '{font}'.");
    }

    // divide character was found in unexpected position

    internal static SvgException UnexpectedFontDivide(string font)
    {
      return new SvgException($"Unexpected divide character in the font description: '{font}'.");
    }

    // crop at the end of a CSS selector string

    internal static SvgException UnexpectedCssEnd(string selector)
    {
      return new SvgException($"Unexpected end of CSS selector string: '{selector}'.");
    }

    // a quote was found in unexpected location

    internal static SvgException UnexpectedFontQuotes(string font)
    {
      return new SvgException($"Unexpected quotes in the font description: '{font}'.");
    }

    // unexpected token

    internal static SvgException UnexpectedCssToken(string selector)
    {
      return new SvgException($"Unexpected token in CSS selector string: '{selector}'.");
    }

    // forbidden escape sequence

    internal static SvgException UnsupportedFontEscape(string font)
    {
      return new SvgException($"Unsupported escape sequence in the font description: '{font}'.");
    }

    // unfinished string

    internal static SvgException UnterminatedCssString(string selector)
    {
      return new SvgException($"Unterminated string in CSS selector: '{selector}'.");
    }

    // an unrecognized character was encountered in a SVG path string

    internal static SvgException UnrecognizedPathCharacter(int character)
    {
      // The character code is shown in hexadecimal, so control and invisible characters can still
      // be identified.
      return new SvgException($"Unrecognized character 0x{character:X} encountered in SVG path data.");
    }

    // wrong number of arguments given for a CSS function

    internal static SvgException WrongArgumentCount(string text, string function)
    {
      return new SvgException($"Wrong number of arguments for {function} in '{text}'.");
    }

    // wrong count of values which can be used to set the SvgEnumeration value

    internal static SvgException WrongEnumerationCount(int count, string[] values)
    {
      // count is the number of values supplied; the expected number is the length of the values
      // array.
      return new SvgException($"Wrong number of enumeration item values: {count} ({values.Length} expected).");
    }

    // forbidden value for the method

    internal static SvgException LengthUnitNotAllowed(SvgLengthUnits units, string method)
    {
      return new SvgException($"The {units} value cannot be passed to the {method} method.");
    }

    // forbidden value for the attribute

    internal static SvgException LengthNotAllowed(SvgLength length, string attribute)
    {
      return new SvgException($"The {length.Units} value cannot be specified for the {attribute} attribute.");
    }

    internal static SvgException AngleNotAllowed(SvgAngle angle, string attribute)
    {
      return new SvgException($"The {angle.Units} value cannot be specified for the {attribute} attribute.");
    }

    // Converting to string error

    internal static SvgException NumberToStringFloat(float value)
    {
      return new SvgException($"Unable to convert a numeric value to string representation: {value}");
    }

    internal static SvgException NumberToStringDouble(double value)
    {
      return new SvgException($"Unable to convert a numeric value to string representation: {value}");
    }

    internal static SvgException ValueToString<T>(T value, string typeName)
    {
      return new SvgException($"Unable to convert {typeName} value '{value}' to string.");
    }

    // unprocessed XML node type

    internal static SvgException UnsupportedNodeType(XmlNodeType nodeType, string context)
    {
      return new SvgException($"{nodeType} node type is not supported in {context}.");
    }

    // unclosed tags at the end of source text

    internal static SvgException UnclosedTags()
    {
      return new SvgException($"The source document contains unclosed tags.");
    }

    // incorrectly recognized length unit

    internal static SvgException UnknownLengthUnit(string unit)
    {
      return new SvgException($"Unknown length unit: {unit}.");
    }

    // incorrectly recognized spacing unit

    internal static SvgException UnknownSpacingUnit(string unit)
    {
      return new SvgException($"Unknown spacing unit: {unit}.");
    }

    // unsupported format of a data URI

    internal static SvgException UnsupportedDataUri(string uri)
    {
      // Long data URIs are cut to 80 characters plus "..." so the message stays readable.
      if (uri.Length > 80)
      {
        uri = uri.Substring(0, 80) + "...";
      }
      return new SvgException($"Unsupported format of data URI:\n{uri}");
    }

    // unsupported references

    internal static SvgException UnsupportedReferenceType(SvgReferenceType referenceType, string context)
    {
      return new SvgException($"Unsupported type of reference: '{referenceType}' in {context}.");
    }

    internal SvgException(string message) : base(message)
    {
    }
    internal SvgException(string message, Exception innerException) : base(message, innerException)
    {
    }
  }
}
