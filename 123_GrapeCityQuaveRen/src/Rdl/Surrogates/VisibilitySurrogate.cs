using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Globalization;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	internal sealed class VisibilitySurrogate : SurrogateBase<Visibility>
	{
		public VisibilitySurrogate(Manager manager) : base(manager, "Visibility") { }

		protected override void ReadElement(ManagedXmlReader reader, Visibility visibility)
		{
			ReadNode(reader, visibility, (v, r, s) =>
			{
				switch (r.LocalName)
				{
					case "Hidden":
						// Hidden is checked as a boolean expression. The line and position are
						// passed so that an error can point at the source.
						v.Hidden = SurrogateCommon.ValidateBooleanExpression(r.ReadString(), "Hidden", r.LineNumber, r.LinePosition);
						return true;
					case "ToggleItem":
						v.ToggleItem = r.ReadString();
						return true;
				}
				return false;
			});
		}

		protected override void WriteElement(XmlWriter writer, Visibility visibility)
		{
			var hiddenString = visibility.Hidden.ToString();
			// Hidden may be a boolean literal or an expression. When it is false or empty and
			// there is no ToggleItem, no Visibility element is written at all.
			if (string.Compare(hiddenString, Boolean.FalseString, true, CultureInfo.InvariantCulture) == 0 || visibility.Hidden == ExpressionInfo.EmptyString)
			{
				//Spec says Hidden is boolean. However existing code allows this value to be an expressioninfo. This code
				//tries to support both as well as other null epxressions.
				if (visibility.ToggleItem.Length == 0)
					return;//Do not write anything out since we have no toggle item
			}
			writer.WriteStartElement("Visibility");
			// A false Hidden is never written. Any casing of true is normalised, so "True" becomes
			// "true". Other expressions are written verbatim.
			if (string.Compare(hiddenString, bool.FalseString, true, CultureInfo.InvariantCulture) != 0
				&& visibility.Hidden != ExpressionInfo.EmptyString)
			{
				if (string.Compare(hiddenString, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
					writer.WriteElementString("Hidden", "true");
				else
					writer.WriteElementString("Hidden", (string)visibility.Hidden);
			}
			if (visibility.ToggleItem.Length > 0)
				writer.WriteElementString("ToggleItem", visibility.ToggleItem);

			writer.WriteEndElement();
		}
	}
}
