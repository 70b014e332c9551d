/*
 * Reads and writes a filter's FilterValues list as an ExpressionInfoCollection, with one
 * FilterValue child per expression. On read, each value's text is checked against three
 * parameter-reference patterns, and on a match it gets .Value appended before parsing; an empty
 * text becomes ExpressionInfo.EmptyString. On write, a null or empty collection produces no
 * element at all, only a verbose message to the manager.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	using System.Xml;
	using System.Globalization;
	using GrapeCity.Data;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Rdl.Tools;
	using GrapeCity.Enterprise.Data.DataEngine.Expressions;
	
	internal sealed class FilterValuesSerializer : ElementSurrogate<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfoCollection>
	{
		public FilterValuesSerializer(RdlManager manager) : base(manager, "FilterValues")
		{
		}
		
		protected override void ReadContent(ReportXmlReader reader, ExpressionInfoCollection list)
		{
			// The start element's local name is kept so the loop stops at its own end tag rather
			// than at an inner FilterValue end tag.
			var name = reader.LocalName;
			// Scans forward until the end tag with the starting element's name; each FilterValue
			// element is read whole, so an empty one still yields a value.
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
					case XmlNodeType.Text:
					{
						// Text placed directly inside the list is also taken as a value. An
						// element other than FilterValue is not read as a value itself.
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName != "FilterValue")
						{
							break;
						}
						
						var value = reader.ReadString();
						// For example, "=Parameters!Region", "=Parameters.Item("Region")" and
						// "=Parameters("Region")" each match one pattern and become that text
						// followed by ".Value", such as "=Parameters!Region.Value". Other text,
						// like "10", is left unchanged. Only the first matching pattern is
						// applied.
						foreach (var regex in s_allowedValueForms)
						{
							if (regex.IsMatch(value))
							{
								value = string.Format(CultureInfo.InvariantCulture, "{0}.Value", value);
								break;
							}
						}
						
						list.Add(value.Length == 0 ? ExpressionInfo.EmptyString : ExpressionInfo.Parse(value));
					}
					break;
					case XmlNodeType.EndElement:
					{
						if (reader.LocalName == name)
						{
							return;
						}
					}
					break;
				}
			}
		}
		
		protected override void WriteContent(XmlWriter writer, ExpressionInfoCollection filterValues)
		{
			if (filterValues == null)
			{
				Manager.RegisterVerbose("FilterValues is either null or empty");
				return;
			}
			
			if (filterValues.Count == 0)
			{
				Manager.RegisterVerbose("FilterValues is either null or empty");
				return;
			}
			
			writer.WriteStartElement("FilterValues");
			foreach (ExpressionInfo value in filterValues)
			{
				// An empty value is written as an empty FilterValue element, which the reader
				// turns back into ExpressionInfo.EmptyString.
				if (value != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("FilterValue", (string)value);
				}
				else
				{
					writer.WriteElementString("FilterValue", string.Empty);
				}
			}
			
			writer.WriteEndElement();
		}
		
		/// <summary>
		/// The patterns are anchored at both ends, case-insensitive and culture-invariant. A
		/// reference followed by anything else, such as "=Parameters!A + 1", therefore does not
		/// match.
		/// </summary>
		private static readonly System.Text.RegularExpressions.Regex s_parameterBangForm = new System.Text.RegularExpressions.Regex("^(=Parameters\\s*!\\s*[\\w]+\\s*){1}$", (System.Text.RegularExpressions.RegexOptions.IgnoreCase | (System.Text.RegularExpressions.RegexOptions.ExplicitCapture | (System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant))));
		private static readonly System.Text.RegularExpressions.Regex s_parameterItemForm = new System.Text.RegularExpressions.Regex("^(=Parameters\\s*\\.\\s*Item\\s*\\(\\s*\"\\s*[\\w ]+\\s*\"\\)\\s*){1}$", (System.Text.RegularExpressions.RegexOptions.IgnoreCase | (System.Text.RegularExpressions.RegexOptions.ExplicitCapture | (System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant))));
		private static readonly System.Text.RegularExpressions.Regex s_parameterCallForm = new System.Text.RegularExpressions.Regex("^(=Parameters\\s*\\(\\s*\"\\s*[\\w ]+\\s*\"\\s*\\)\\s*){1}$", (System.Text.RegularExpressions.RegexOptions.IgnoreCase | (System.Text.RegularExpressions.RegexOptions.ExplicitCapture | (System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.CultureInvariant))));
		private static System.Text.RegularExpressions.Regex[] s_allowedValueForms = new System.Text.RegularExpressions.Regex[] {s_parameterBangForm, s_parameterItemForm, s_parameterCallForm};
	}
}
