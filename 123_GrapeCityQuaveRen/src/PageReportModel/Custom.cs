/*
 * Holds a block of raw XML text for a custom report element and guarantees that the InnerXML
 * string is never null.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='Custom']/*" />
	[Serializable]
	public sealed class Custom
	{
		private string _innerxml = "";

		/// <include file="Documentation/doc.xml" path="doc/Custom()/*" />
		public Custom()
		{
		}

		/// <include file="Documentation/doc.xml" path="doc/InnerXML2/*" />
		public string InnerXML
		{
			get { return _innerxml; }
			set 
			{
				// A null value is stored as an empty string.
				if (value == null)
					value = "";
				_innerxml = value; 
			}
		}
	}
}
