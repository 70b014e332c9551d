using System.Collections.Specialized;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Export.Html.Page
{
  /// <summary>
  /// EmailSettings stores the values of settings used to control email generation
  /// during conversion of the report to HTML format.
  /// </summary>
  public sealed class EmailSettings : ISettings
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="EmailSettings"/> class. 
    /// </summary>
    public EmailSettings()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="EmailSettings"/> class. 
    /// </summary>
    /// <param name="settings">The settings stored as NameValueCollection.</param>
    public EmailSettings(NameValueCollection settings) : this()
    {
      ((ISettings) this).ApplySettings(settings);
    }

    /// <summary>
    /// Produces a fresh collection from the current property values; changes to it do not flow back
    /// into this object.
    /// </summary>
    NameValueCollection ISettings.GetSettings()
    {
      var settings = new NameValueCollection();
      settings.UpdateSettings(this);
      return settings;
    }

    /// <summary>
    /// A null collection is treated as empty, so the properties keep their current values.
    /// </summary>
    void ISettings.ApplySettings(NameValueCollection settings)
    {
      settings = settings ?? new NameValueCollection();
      // The two flags are fixed here as false and true, while HtmlSettings passes true and true;
      // their meaning is defined by ApplyTo.
      settings.ApplyTo(this, false, true);
    }
    /// <summary>
    /// If set to true, mail messsage is composed which you can read through the MailMessage property
    /// </summary>
    /// <value><c>true</c> if mail message object is needed; otherwise, <c>false</c>.</value>
    public bool MailMessageOutput { get; set; }
  }
}
