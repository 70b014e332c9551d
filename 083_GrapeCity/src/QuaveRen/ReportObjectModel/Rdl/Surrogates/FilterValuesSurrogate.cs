/*
 * Reads and writes the FilterValues list of a filter as an ExpressionInfoCollection, one
 * expression per child element. While reading, a value that is nothing but a report parameter
 * reference is rewritten to select that parameter's Value before it is parsed. Writing emits each
 * expression back as it is.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	internal sealed class FilterValuesSurrogate : SurrogateBase
	{
		/// <summary>
		/// Each pattern matches, case-insensitively, a whole string that is only a parameter
		/// reference: =Parameters!Name, =Parameters.Item("Name") or =Parameters("Name"), with
		/// optional whitespace between the parts.
		/// </summary>
		private static readonly Regex ShortParametersPattern = new Regex(@"^(=Parameters\s*!\s*[\w]+\s*){1}$",
			RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex ParametersCollectionLongPattern = new Regex(@"^(=Parameters\s*\.\s*Item\s*\(\s*""\s*[\w ]+\s*""\)\s*){1}$",
			RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex ParametersCollectionShortPattern = new Regex(@"^(=Parameters\s*\(\s*""\s*[\w ]+\s*""\s*\)\s*){1}$",
			RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static Regex[] ParametersPatterns = new Regex[] { ShortParametersPattern, ParametersCollectionLongPattern, ParametersCollectionShortPattern };

		public FilterValuesSurrogate(Manager manager)
			: base(manager)
		{
		}

		public override string ElementName
		{
			get { return "FilterValues"; }
		}

		public override Type ObjectType
		{
			get { return typeof(ExpressionInfoCollection); }
		}

		protected override object OnRead(ManagedXmlReader reader)
		{
			Manager.RegisterVerbose("FilterValues surrogate OnRead begins");
			var elementName = reader.LocalName;
			var filterExpressions = new ExpressionInfoCollection();
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					var filterValue = reader.ReadString();
					// For example, =Parameters!Region becomes =Parameters!Region.Value. By
					// contrast, =Parameters!Region.Value and =Parameters!A + 1 match no pattern
					// and are parsed as written. The break stops at the first match, so the suffix
					// is added once.
					foreach (var regex in ParametersPatterns)
						if (regex.IsMatch(filterValue))
						{
							filterValue = string.Format(CultureInfo.InvariantCulture, "{0}.Value", filterValue);
							break;
						}
					filterExpressions.Add(ExpressionInfo.Parse(filterValue));
				}
				else if (reader.NodeType == XmlNodeType.EndElement)
				{
					// Stops at the end tag named like the element the reader started on.
					if (reader.LocalName == elementName)
						break;
				}
			}
			Manager.RegisterVerbose("FilterValues surrogate OnRead ends");
			return filterExpressions;
		}

		protected override void OnWrite(object filterValuesObject, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin FilterValues surrogate OnWrite");
			var filterValues = filterValuesObject as ExpressionInfoCollection;
			if (filterValues == null || filterValues.Count == 0)
			{
				Manager.RegisterVerbose("FilterValues is either null or empty");
				return;
			}
			writer.WriteStartElement("FilterValues");
			// Empty expressions are still written as empty FilterValue elements, so the number of
			// values written equals the collection's count.
			foreach (ExpressionInfo expressionInfo in filterValues)
				if (expressionInfo != ExpressionInfo.EmptyString)
					writer.WriteElementString("FilterValue", expressionInfo);
				else
					writer.WriteElementString("FilterValue", "");
			writer.WriteEndElement();
			Manager.RegisterVerbose("End FilterValues surrogate OnWrite");
		}

	}
}
