/*
 * An XmlException that can also carry a context string, taken once at construction from an
 * optional error-context object.
 */
using System;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class EntityXmlException : XmlException
	{
		public EntityXmlException()
		{
		}
		public EntityXmlException(string message)
			: base(message)
		{
		}
		public EntityXmlException(string message, IEntityErrorContext e)
			: base(message)
		{
			// A null context is accepted and leaves EntityContext null.
			if (e != null)
				EntityContext = e.Context();
		}
		public EntityXmlException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
		public string EntityContext { get; private set; }
	}
}
