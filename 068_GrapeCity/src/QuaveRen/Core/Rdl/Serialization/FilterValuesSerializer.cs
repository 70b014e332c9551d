/*
 * Reads and writes a FilterValues element as a list of expressions, one per child element. When
 * reading, text that is nothing but a single parameter reference gets ".Value" appended before
 * parsing. A null or empty list writes nothing.
 */
using System.Xml;
using System.Text.RegularExpressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Validation;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class FilterValuesSerializer : ElementSerializer<ExpressionInfoCollection>
	{
		/// <summary>
		/// Together with the next two patterns, this matches a whole string that is only a
		/// parameter reference in one of three forms: =Parameters!Name, =Parameters.Item("Name") or
		/// =Parameters("Name"). Case and surrounding spaces are ignored.
		/// </summary>
		static readonly Regex BasicStaticRegexParams = new Regex(@"^(=Parameters\s*!\s*[\w]+\s*){1}$",
		RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
		static readonly Regex BasicStaticRegexParams2 = new Regex(@"^(=Parameters\s*\.\s*Item\s*\(\s*""\s*[\w ]+\s*""\)\s*){1}$",
			RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);
		static readonly Regex BasicStaticRegexParams3 = new Regex(@"^(=Parameters\s*\(\s*""\s*[\w ]+\s*""\s*\)\s*){1}$",
			RegexOptions.Compiled | RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase);

		public FilterValuesSerializer(SerializationContext manager) : base(manager, "FilterValues") { }

		protected override void ReadElement(XmlElementReader reader, ExpressionInfoCollection list)
		{
			var localName = reader.LocalName;
		
			while(reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element :
						string text = reader.ReadString();
						foreach (var regex in regexArray) {
							if (regex.IsMatch(text)) {
								// Only the first matching pattern applies; for example
								// "=Parameters!Region" becomes "=Parameters!Region.Value".
								text = string.Format(CultureInfo.InvariantCulture,"{0}.Value", text);
								break;
							}
						}
						list.Add(ExpressionInfo.Parse(text));
						break;

					case XmlNodeType.EndElement :
						// Reading stops at the end tag whose name matches the element the reader
						// started on.
						if(reader.LocalName == localName) return; // reach "FilterValues" end element
						break;
				}
			}
		}

		protected override void __n1add800a5124b47273590edf(XmlWriter writer, ExpressionInfoCollection filterValues)
		{
			if (filterValues == null || filterValues.Count == 0)
			{
				NamespaceHelper.RegisterVerbose("FilterValues is either null or empty");
				return;
			}
			writer.WriteStartElement("FilterValues");
			foreach(var filterValue in filterValues)
			{
				if(filterValue == ExpressionInfo.EmptyString )
					writer.WriteElementString("FilterValue", "");
				else
					writer.WriteElementString("FilterValue", filterValue);
			}
			writer.WriteEndElement();
		}
	/// <summary>
	/// Static fields initialise in textual order, so this array must stay below the three patterns,
	/// or it would hold nulls.
	/// </summary>
	private static Regex[] regexArray = new[]
	{
		BasicStaticRegexParams, BasicStaticRegexParams2, BasicStaticRegexParams3,
	};
	}
}
