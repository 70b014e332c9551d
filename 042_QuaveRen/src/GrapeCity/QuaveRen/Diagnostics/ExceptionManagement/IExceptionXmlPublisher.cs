using System;
using System.Collections.Specialized;
using System.Xml;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Interface representing the additional XML exception publisher to be published by publication
	/// mechanism.
	/// </summary>
	internal interface IExceptionXmlPublisher
	{
		/// <summary>
		/// Publish a given XML exception description.
		/// </summary>
		/// <param name="exceptionInfo">Exception description to be published.</param>
		/// <param name="configSettings">The settings used to override the default publisher settings.</param>
		void Publish(XmlDocument exceptionInfo,  NameValueCollection configSettings);
	}
}
