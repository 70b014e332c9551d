/*
 * Holds a raw XML fragment as a string.
 */
using System;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class Custom
	{
		private string _innerxml = "";

		public Custom() 
		{ }
		
		public string InnerXML
		{
			get 
			{ 
				return _innerxml; 
			}
			set
			{
				// Null is stored as "", so InnerXML never returns null.
				_innerxml = value ?? "";
			}
		}
	}
}
