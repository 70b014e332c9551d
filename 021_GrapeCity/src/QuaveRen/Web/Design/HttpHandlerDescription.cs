using System;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Descibes Http Handler in Web.Config file
	/// </summary>
	internal class HttpHandlerDescription
	{
		/// <summary>
		/// Handler path (file extension)
		/// </summary>
		public readonly string Extension;
		/// <summary>
		/// Parent's assembly file name
		/// </summary>
		public readonly string TypeName;
		/// <summary>
		/// Handler name
		/// </summary>
		public readonly string HandlerName;
		/// <summary>
		/// Creates a new instance of HttpHandlerDescription class
		/// </summary>
		/// <param name="name">Handler name</param>
		/// <param name="extension">Handler path (file extension)</param>
		/// <param name="typeName">Parent's assembly file name</param>
		public HttpHandlerDescription(string name, string extension, string typeName)
		{
			// All three values are required, because each one becomes an attribute of the
			// generated add element.
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentException("handler name is null or empty");
			}
			if (String.IsNullOrEmpty(extension))
			{
				throw new ArgumentException("HTTP Handler Extension is null or empty");
			}
			if (String.IsNullOrEmpty(typeName))
			{
				throw new ArgumentException("HTTP Handler TypeName is null or empty");
			}
			Extension = extension;
			TypeName = typeName;
			HandlerName = name;
		}
	}
}
