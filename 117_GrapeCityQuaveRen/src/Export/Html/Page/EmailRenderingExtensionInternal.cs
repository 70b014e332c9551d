using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
  /// <summary>
  /// Provides methods for rendering an HTML page and update the mail message settings during rendering.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class EmailRenderingExtensionInternal
  {
    private readonly ITextMetricsProvider _metricsProvider;
    private readonly IRenderersFactory _renderersFactory;
    private MailMessage _mailMessage;

    public EmailRenderingExtensionInternal(ITextMetricsProvider metricsProvider, IRenderersFactory renderersFactory)
    {
      _metricsProvider = metricsProvider;
      _renderersFactory = renderersFactory;
    }

    /// <summary>
    /// Render a report in HTML format. 
    /// Every HtmlStream will be reflected as an attachment of the mail message. 
    /// </summary>
    /// <param name="report">The report.</param>
    /// <param name="getStream">A method that receives HtmlStreamInfo and returns streams. New streams are added as attachments of the mail message.</param>
    public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream)
    {
      Render(report, getStream, new EmailSettings());
    }

    /// <summary>
    /// Render a report in HTML format. 
    /// Every HtmlStream will be reflected as an attachment of the mail message. 
    /// </summary>
    /// <param name="report">The report.</param>
    /// <param name="getStream">A method that receives HtmlStreamInfo and returns streams. New streams are added as attachments of the mail message.</param>
    /// <param name="settings">The settings stored as NameValueCollection.</param>
    public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, NameValueCollection settings)
    {
      Render(report, getStream, new EmailSettings(settings ?? new NameValueCollection()));
    }

    /// <summary>
    /// Render a report in HTML format. 
    /// Every HtmlStream will be reflected as an attachment of the mail message. 
    /// </summary>
    /// <param name="report">The report.</param>
    /// <param name="getStream">A method that receives HtmlStreamInfo and returns streams. New streams are added as attachments of the mail message.</param>
    /// <param name="settings">The settings.</param>
    public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, EmailSettings settings)
    {
      Render(report, getStream, settings, CancellationToken.None);
    }

    /// <summary>
    /// Render a report in HTML format. 
    /// Every HtmlStream will be reflected as an attachment of the mail message. 
    /// </summary>
    /// <param name="report">The report.</param>
    /// <param name="getStream">A method that receives HtmlStreamInfo and returns streams. New streams are added as attachments of the mail message.</param>
    /// <param name="settings">The settings.</param>
    /// <param name="cancel">Cancellation token.</param>
    public void Render(IReport report, Func<HtmlStreamInfo, HtmlStream> getStream, EmailSettings settings, CancellationToken cancel)
    {
      if (report == null)
      {
        throw new ArgumentNullException(nameof(report));
      }
      if (getStream == null)
      {
        throw new ArgumentNullException(nameof(getStream));
      }
      var allStreams = new List<HtmlStream>();
      // The third argument is passed as true and the callback argument after the stream factory as
      // null; what they control is decided inside HtmlRendering.
      var renderer = new HtmlRendering(_metricsProvider, _renderersFactory, true);
      // Each stream handed out is recorded here in creation order, so the first one recorded is
      // the page that later becomes the message body.
      renderer.Render(report, info =>
      {
        var stream = getStream(info);
        allStreams.Add(stream);
        return stream;
      },
      null,
      cancel);

      // update _mailMessage with saved streams
      if (settings.MailMessageOutput)
      {
        // The message is built only after rendering returns, so it holds every stream the renderer
        // asked for; with MailMessageOutput false the property keeps whatever an earlier call
        // left.
        _mailMessage = GetMailMessageObject(allStreams);
      }
    }

    /// <summary>
    /// Gets the MailMessage object.
    /// </summary>
    /// <value>The MailMessage object.</value>
    public MailMessage MailMessage
    {
      // Null until a Render call with MailMessageOutput set, and also null when no stream was
      // created or the first stream had no content.
      get { return _mailMessage; }
    }

    /// <summary>
    /// The first stream becomes the text/html view and every later stream a linked resource of that
    /// view; each source stream is disposed once its bytes are copied.
    /// </summary>
    private static MailMessage GetMailMessageObject(List<HtmlStream> streams)
    {
      // return a message with first html stream added with alternate views
      // while the remaining streams will be added as an attachment
      HtmlStream firstHtmlStream = streams.FirstOrDefault();
      // An empty list or a first stream without content yields no message at all rather than an
      // empty one.
      if (firstHtmlStream?.Stream == null)
        return null;
      var message = new MailMessage();
      using (Stream mailStream = firstHtmlStream.Stream)
      {
        // The bytes are copied into a new MemoryStream because the source stream is disposed when
        // the using block ends, while the view must stay readable until the message is sent.
        var altView = new AlternateView(new MemoryStream(mailStream.ToArray()), "text/html");
        message.AlternateViews.Add(altView);

        //resources may exist only in the attachments
        foreach (var nextStream in streams.Skip(1))
        {
          using (Stream nextMailStream = nextStream.Stream)
          {
            // Same copy-then-dispose pattern as the body, so the linked resource never depends on
            // the renderer's stream.
            var attachment = new LinkedResource(new MemoryStream(nextMailStream.ToArray()))
            {
              // The content id should match the reference the page uses for the resource; an
              // absolute URI is turned into a relative one against the first page's URI, a
              // relative one is used as is.
              ContentId = nextStream.Uri.IsAbsoluteUri ? firstHtmlStream.Uri.MakeRelativeUri(nextStream.Uri).ToString() : nextStream.Uri.ToString()
            };
            altView.LinkedResources.Add(attachment);
          };
        }
      }
      // The caller owns the message and its views, and disposing the message releases the copied
      // streams.
      return message;
    }
  }
}
