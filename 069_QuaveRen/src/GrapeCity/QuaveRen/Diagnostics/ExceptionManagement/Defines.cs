using System;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Determines whether a application exception should be reported (enabled) or not (disabled).
	/// </summary>
	internal enum PublisherMode
	{
		/// <summary>
		/// Denotes the 'disabled' or 'off' state for an exception publisher.
		/// </summary>
		Off = 0,

		/// <summary>
		/// Denotes the 'enabled' or 'on' state for an exception publisher.
		/// </summary>
		On = 1
	}

	/// <summary>
	/// Switch for the exception management as a whole, kept apart from each publisher's own mode.
	/// </summary>
	internal enum ExceptionManagementMode
	{
		Off = 0,
		On = 1
	}

	/// <summary>
	/// IExceptionPublisher interface defines the capability to handle 
	/// the publishing of application exceptions
	/// </summary>
	internal interface IExceptionPublisher
	{
		/// <summary>
		/// configSettings carries the publisher's own settings, separate from the additionalInfo
		/// describing this exception.
		/// </summary>
		void Publish(Exception exception, NameValueCollection additionalInfo, NameValueCollection configSettings);
	}

	/// <summary>
	/// Determines the policy format to be used when exception details are published.
	/// </summary>
	internal enum PublisherFormat
	{
		/// <summary>
		/// Indicates the format as a <see cref="System.Exception"/> instance.
		/// </summary>
		Exception = 0,
		/// <summary>
		/// Indicated the format as an XML document.
		/// </summary>
		Xml = 1
	}

	/// <summary>
	/// IExceptionXmlPublisher interface defines the capability to handle 
	/// the publishing of application exceptions in XML format
	/// </summary>
	internal interface IExceptionXmlPublisher
	{
		/// <summary>
		/// Receives the exception already turned into an XML document rather than the Exception
		/// object.
		/// </summary>
		void Publish(System.Xml.XmlDocument exceptionInfo, NameValueCollection configSettings);
	}
}
