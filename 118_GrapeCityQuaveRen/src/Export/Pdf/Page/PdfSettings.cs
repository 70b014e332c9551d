using System.Collections.Specialized;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.QuaveRen.Core.Export.Pdf.Settings;
using GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using RenderingInfo = GrapeCity.QuaveRen.Export.Pdf.Settings.RenderingInfo;
using DocumentInfo = GrapeCity.QuaveRen.Export.Pdf.Settings.DocumentInfo;
using SecurityInfo = GrapeCity.QuaveRen.Export.Pdf.Settings.SecurityInfo;
using ViewerPreferences = GrapeCity.QuaveRen.Export.Pdf.Settings.ViewerPreferences;
using SigningInfo = GrapeCity.QuaveRen.Export.Pdf.Settings.SigningInfo;

namespace GrapeCity.QuaveRen.Export.Pdf.Page
{
	/// <summary>
	/// Represents PDF export settings.
	/// </summary>
	public sealed class PdfSettings : ISettings
	{
		/// <summary>
		/// Gets the additional metadata fields.
		/// </summary>
		/// <value>The additional metadata.</value>
		public List<AdditionalMetadataInfo> AdditionalMetadata { get; } = new List<AdditionalMetadataInfo>();

		/// <summary>
		/// Gets the list of document-level attachments.
		/// </summary>
		/// <value>The attachment list.</value>
		public List<AttachmentInfo> Attachments { get; } = new List<AttachmentInfo>();

		internal bool ForceLayoutInBackground { get; set; } = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSettings"/> class.
		/// </summary>
		public PdfSettings()
		{
			Target = TargetDeviceKind.Export;
			RenderingInfo = new RenderingInfo();
			DocumentInfo = new DocumentInfo();
			SecurityInfo = new SecurityInfo();
			ViewerPreferences = new ViewerPreferences();
			SigningInfo = new SigningInfo();

			PageSettings = new PageControllerSettings();
			Watermark = new WatermarkSettings();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfSettings"/> class.
		/// </summary>
		/// <param name="settings">source of settings</param>
		public PdfSettings(NameValueCollection settings) : this()
		{
			((ISettings)this).ApplySettings(settings);
		}

		/// <summary>
		/// Gets the RenderingInfo settings
		/// </summary>
		public RenderingInfo RenderingInfo { get; private set; }

		/// <summary>
		/// Gets the DocumentInfo settings
		/// </summary>
		public DocumentInfo DocumentInfo { get; private set; }

		/// <summary>
		/// Gets the SecurityInfo setting
		/// </summary>
		public SecurityInfo SecurityInfo { get; private set; }

		/// <summary>
		/// Gets the ViewerPreferences setting
		/// </summary>
		public ViewerPreferences ViewerPreferences { get; private set; }

		/// <summary>
		/// Gets the SigningInfo setting
		/// </summary>
		public SigningInfo SigningInfo { get; private set; }

		/// <summary>
		/// Gets or sets PageSettings setting
		/// </summary>
		public PageControllerSettings PageSettings { get; set; }

		/// <summary>
		/// Gets or sets value indicating set watermark text value, font size and colors settings.
		/// </summary>
		public WatermarkSettings Watermark { get; set; }

		/// <summary>
		/// Gets or sets value indicating whether pdf document is professional edition
		/// </summary>
		public bool ProfessionalEdition { get; set; }

		[DefaultValue(TargetDeviceKind.Export)]
		internal TargetDeviceKind Target { get; set; }

		#region ISettings

		NameValueCollection ISettings.GetSettings()
		{
			var settings = new NameValueCollection();
			settings.UpdateSettings(this);
			settings.UpdateSettings(RenderingInfo);
			settings.UpdateSettings(DocumentInfo);
			settings.UpdateSettings(SecurityInfo);
			settings.UpdateSettings(ViewerPreferences);
			settings.UpdateSettings(SigningInfo);
			settings.UpdateSettings(PageSettings);
			settings.UpdateSettings(Watermark);
			settings.UpdateSettings(SigningInfo);
			settings.UpdateSettings(SigningInfo.Stamp);
			settings.UpdateSettings(SigningInfo.TimeStamp);
			settings.UpdateSettings(AdditionalMetadata);
			settings.UpdateSettings(Attachments);
			return settings;
		}

		void ISettings.ApplySettings(NameValueCollection settings)
		{
			settings = settings ?? new NameValueCollection();
			settings.ApplyTo(this, true, true);
			settings.SetSettings(Watermark);
			settings.SetSettings(SigningInfo);
			settings.SetSettings(SigningInfo.Stamp);
			settings.SetSettings(AdditionalMetadata);
			settings.SetSettings(Attachments);
			SigningInfo.TimeStamp = settings.GetTimeStampSettings();
			SigningInfo.Certificate = settings.GetCertificate();
		}

		#endregion
	}
}
