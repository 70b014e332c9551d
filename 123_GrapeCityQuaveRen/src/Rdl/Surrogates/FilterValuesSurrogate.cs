/*
 * Reads and writes a filter's list of value expressions as a FilterValues element, with one
 * FilterValue child per expression. When reading, a value that is nothing but a bare report
 * parameter reference gets ".Value" appended before it is parsed into an ExpressionInfo. Writing
 * skips the element entirely for a null or empty list.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Persistence;
using SPM = GrapeCity.QuaveRen.Rdl.Persistence.Metadata.StandardPropertyMetadata;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class FilterValuesSurrogate : SurrogateBase<ExpressionInfoCollection>
	{
		#region Fields

		/// <summary>
		/// Each of the three anchored patterns matches a whole value that is exactly one parameter
		/// reference. The forms are =Parameters!Name, =Parameters.Item("Name") and
		/// =Parameters("Name"), in any letter case and with spaces allowed around the punctuation.
		/// </summary>
		private static readonly Regex ShortParametersPattern = new Regex(@"^(=Parameters\s*!\s*[\w]+\s*){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex ParametersCollectionLongPattern = new Regex(@"^(=Parameters\s*\.\s*Item\s*\(\s*""\s*[\w ]+\s*""\)\s*){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex ParametersCollectionShortPattern = new Regex(@"^(=Parameters\s*\(\s*""\s*[\w ]+\s*""\s*\)\s*){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static Regex[] ParametersPatterns = new Regex[] { ShortParametersPattern, ParametersCollectionLongPattern, ParametersCollectionShortPattern };

		#endregion

		public FilterValuesSurrogate(Manager manager) : base(manager, "FilterValues")
		{
		}

		protected override void ReadElement(ManagedXmlReader reader, ExpressionInfoCollection list)
		{
			// Remembers the opening element's name, so the loop stops at its own end tag and not
			// at a child's.
			var name = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						string elementValue = reader.ReadString();
						// For example, "=Parameters!Region" matches the first pattern and becomes
						// "=Parameters!Region.Value". "=Parameters!Region.Value" matches no
						// pattern, because the dot falls outside \w and the patterns are anchored
						// at the end.
						foreach (Regex pattern in ParametersPatterns)
						{
							if (pattern.IsMatch(elementValue))
							{
								elementValue = $"{elementValue}.Value";
								break;
							}
						}
						list.Add(ExpressionInfo.Parse(elementValue));
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == name)
							return;
						break;
				}
			}
		}

		protected override void WriteElement(XmlWriter writer, ExpressionInfoCollection filterValues)
		{
			if ((filterValues == null) || (filterValues.Count == 0))
				return;

			writer.WriteStartElement(ElementName);
			foreach (ExpressionInfo value in filterValues)
				if (value != ExpressionInfo.EmptyString)
					writer.WriteElementString(SPM.FilterValue, value);
				else
					writer.WriteElementString(SPM.FilterValue, String.Empty);
			writer.WriteEndElement();
		}
	}
}
