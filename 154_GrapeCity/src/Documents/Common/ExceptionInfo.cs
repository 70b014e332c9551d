/*
 * Snapshots an exception as a small XML-serializable tree and compares two snapshots by walking
 * both inner-exception chains together. Each snapshot holds the short runtime type name, the
 * message and a snapshot of the inner exception.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace GrapeCity.Documents.Common
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ExceptionInfo
	{
		[XmlAttribute("Type")]
		[DefaultValue(null)]
		public readonly string Type;

		[XmlAttribute("Message")]
		[DefaultValue(null)]
		public readonly string Message;

		[XmlElement("InnerException")]
		[DefaultValue(null)]
		public readonly ExceptionInfo InnerException;

		internal ExceptionInfo() { }

		public ExceptionInfo(Exception exception)
		{
			Type = exception.GetType().Name;
			Message = exception.Message;
			InnerException = exception.InnerException == null ? null : new ExceptionInfo(exception.InnerException);
		}

		public bool IsSame(ExceptionInfo other)
		{
			return other != null && Type == other.Type && Message == other.Message && IsSame(InnerException, other.InnerException);
		}

		public static bool IsSame(ExceptionInfo v1, ExceptionInfo v2)
		{
			// Two absent snapshots count as the same; one absent and one present never do.
			if (v1 == null)
				return v2 == null;
			else if (v2 == null)
				return false;
			return v1.IsSame(v2);
		}
	}
}
