using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page
{
	/// <summary>
	/// Provides methods for generating an html document with all the resources. 
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class EmailRendering
	{
		/// <summary>
		/// Initializes an instance of <see cref="EmailRendering"/> with the given text metrics provider and renderers factory.
		/// </summary>
		/// <param name="metricsProvider">The text metrics provider.</param>
		/// <param name="renderersFactory">The renderers factory.</param>
		public EmailRendering(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory)
		{
			_metricsProvider = metricsProvider;
			_renderersFactory = renderersFactory;
		}

		/// <summary>
		/// Generates an html document with all the resources.
		/// </summary>
		/// <param name="report">The report to render.</param>
		/// <param name="getStream">The method to get streams for writing. The method is called for each html page and for each resource.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream)
		{
			// The default settings leave MailMessageOutput false, so no mail message is produced.
			Render(report, getStream, new EmailSettings());
		}

		/// <summary>
		/// Generates an html document with all the resources.
		/// </summary>
		/// <param name="report">The report to render.</param>
		/// <param name="getStream">The method to get streams for writing. The method is called for each html page and for each resource.</param>
		/// <param name="settings">The settings as <see cref="NameValueCollection"/>.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, NameValueCollection settings)
		{
			// A null collection is replaced by an empty one, so the defaults apply.
			Render(report, getStream, new EmailSettings(settings ?? new NameValueCollection()));
		}

		/// <summary>
		/// Generates an html document with all the resources.
		/// </summary>
		/// <param name="report">The report to render.</param>
		/// <param name="getStream">The method to get streams for writing. The method is called for each html page and for each resource.</param>
		/// <param name="settings">The settings <see cref="EmailSettings"/></param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, EmailSettings settings)
		{
			Render(report, getStream, settings, CancellationToken.None);
		}

		/// <summary>
		/// Generates an html document with all the resources.
		/// </summary>
		/// <param name="report">The report to render.</param>
		/// <param name="getStream">The method to get streams for writing. The method is called for each html page and for each resource.</param>
		/// <param name="settings">The settings <see cref="EmailSettings"/></param>
		/// <param name="cancel">The cancellation token.</param>
		public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, EmailSettings settings, CancellationToken cancel)
		{
			if (report == null)
				throw new ArgumentNullException(nameof(report));
			if (getStream == null)
				throw new ArgumentNullException(nameof(getStream));
			// Every stream handed out is recorded in request order so the mail message can be
			// built from them after rendering ends.
			var allStreams = new List<HtmlStream>();
			Func<HtmlStreamInfo, HtmlStream> getStreamAndSave = info =>
			{
				var stream = getStream.Invoke(info);
				allStreams.Add(stream);
				return stream;
			};
			// The third argument turns on email mode in the HTML engine.
			var htmlEngine = new HtmlRendering(_metricsProvider, _renderersFactory, true);
			htmlEngine.Render(report, getStreamAndSave, null, cancel);
			// When MailMessageOutput is false, _mailMessage is not touched, so MailMessage keeps
			// whatever an earlier call on this instance produced, or null.
			if (settings.MailMessageOutput)
			{
				_mailMessage = GetMailMessageObject(allStreams);
			}
		}

		/// <summary>
		/// Gets the rendered mail message.
		/// </summary>
		public MailMessage MailMessage => _mailMessage;

		private static MailMessage GetMailMessageObject(List<HtmlStream> streams)
		{
			// The first stream requested is taken as the HTML body and every later one as an
			// embedded resource, so the order in which the HTML engine requests streams decides
			// the message layout. With no streams, or a first stream without data, no message is
			// built and null is returned.
			var mainStream = streams.FirstOrDefault();
			if (mainStream?.Stream == null)
				return null;
			var mailMessage = new MailMessage();
			// Each stream's bytes are copied into a new MemoryStream before the source is
			// disposed. The AlternateView and LinkedResource therefore keep readable content after
			// the using blocks close the streams they were built from.
			using (var stream = mainStream.Stream)
			{
				var mail = new AlternateView(new MemoryStream(stream.ToArray()), "text/html");
				mailMessage.AlternateViews.Add(mail);
				foreach (var otherStream in streams.Skip(1))
				{
					using (var embeddedStream = otherStream.Stream)
					{
						var linkedResource = new LinkedResource(new MemoryStream(embeddedStream.ToArray()))
						{
							// The content id must match how the HTML refers to the resource.
							// Absolute URIs are turned into a path relative to the main page's
							// URI; relative URIs are used as they are.
							ContentId = otherStream.Uri.IsAbsoluteUri ? mainStream.Uri.MakeRelativeUri(otherStream.Uri).ToString() : otherStream.Uri.ToString()
						};
						mail.LinkedResources.Add(linkedResource);
					}
				}
			}
			return mailMessage;
		}

		/// <summary>
		/// Set only by Render when MailMessageOutput is true. It holds the message from the most
		/// recent such call.
		/// </summary>
		private MailMessage _mailMessage;
		private readonly ITextMetricsProvider _metricsProvider;
		private readonly IRenderersFactory _renderersFactory;

	}

	/// <summary>
	/// The settings for email rendering.
	/// <see cref="EmailRendering"/>
	/// </summary>
	public sealed class EmailSettings : ISettings
	{
		/// <summary>
		/// Initializes an instance of <see cref="EmailSettings"/>.
		/// </summary>
		public EmailSettings()
		{
		}

		/// <summary>
		/// Initializes an instance of <see cref="EmailSettings"/> with the given settings.
		/// </summary>
		/// <param name="settings">The settings as <see cref="NameValueCollection"/>.</param>
		public EmailSettings(NameValueCollection settings) : this()
		{
			(this as ISettings).ApplySettings(settings);
		}

		NameValueCollection ISettings.GetSettings()
		{
			var settings = new NameValueCollection();
			settings.UpdateSettings(this);
			return settings;
		}

		void ISettings.ApplySettings(NameValueCollection settings)
		{
			// A null collection is treated as empty, so no property changes.
			settings = settings ?? new NameValueCollection();
			settings.ApplyTo(this, false, true);
		}

		/// <summary>
		/// Whether to create a mail message. If true, result mail message will be available by <see cref="EmailRendering.MailMessage"/> property.
		/// </summary>
		public bool MailMessageOutput { get; set; }
	}

}
