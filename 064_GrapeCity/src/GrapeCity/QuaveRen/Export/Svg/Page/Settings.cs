using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.ImageRenderers.PageControl;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.Tools;


namespace GrapeCity.QuaveRen.Export.Svg.Page
{
	/// <summary>Option for SVG rendering extension.</summary>
	public sealed class Settings : ISettings
	{

		/// <summary>
		/// The defaults here must agree with the DefaultValue attributes below, because the
		/// settings are read from and written to name/value collections.
		/// </summary>
		public Settings()
		{
			CompressAttributes = true;
			EmbedImages = true;
			InteractivitySupport = Rendering.Export.InteractivityType.InteractivityAreas;
			Target = TargetDeviceKind.Screen;
			PageSettings = new PageControllerSettings();
		}

		/// <summary>
		/// Defaults are set first, then any values present in the collection override them.
		/// </summary>
		public Settings(NameValueCollection settings): this()
		{
			((ISettings)this).ApplySettings(settings);
		}

		/// <summary>Gets or sets a parameter that determines whether SVG attributes are compressed.</summary>
		/// <remarks>Compressed attributes reduce the size of the SVG output.</remarks>
		/// <value>True if the compressed attributes are produced for the SVG document; otherwise false.</value>
		[DefaultValue(true)]
		public bool CompressAttributes { get; set; }

		/// <summary>Gets or sets a parameter that determines whether SVG attributes are embedded.</summary>
		/// <remarks>Embedded images prevent you from separate extraction, but reduce the size of the file.</remarks>
		/// <value>True if the embedded images are produced for the SVG document; otherwise false.</value>
		[DefaultValue(true)]
		public bool EmbedImages { get; set; }

		/// <summary>
		/// Gets or sets value of the title attribute of the root SVG element.
		/// </summary>
		[DefaultValue(null)]
		public string Title { get; set; }

		/// <summary>Gets or sets whether the text is drawn as path elements.</summary>
		[DefaultValue(false)]
		public bool DrawTextAsPath { get; set; }

		/// <summary>
		/// Gets or sets the value of whether the page margins are included in the rendering.
		/// </summary>
		[DefaultValue(false)]
		public bool IncludePageMargins { get; set; }

		/// <summary>Gets or sets a parameter that determines whether interactive features are supported in output file.</summary>
		/// <value>True if the document has interactive features like bookmark, drill through etc.; otherwise false.</value>
		[DefaultValue(InteractivityType.InteractivityAreas)]
		public InteractivityType InteractivitySupport { get; set; }

		/// <summary>
		/// Gets or sets parameter that determine page controlling settings
		/// </summary>
		public PageControllerSettings PageSettings { get; set; }

		/// <summary>
		/// This setting is internal, so callers cannot set it through the public API; Render uses
		/// it as the target device.
		/// </summary>
		[DefaultValue(TargetDeviceKind.Screen)]
		internal TargetDeviceKind Target { get; set; }

		/// <summary>
		/// Values are gathered from both this object and PageSettings into one collection. If a key
		/// appears in both, the later call decides its value.
		/// </summary>
		NameValueCollection ISettings.GetSettings()
		{
			var result = new NameValueCollection();
			result.UpdateSettings(this);
			result.UpdateSettings(PageSettings);
			return result;
		}

		/// <summary>Sets configurable options.</summary>
		/// <param name="settings">Options to set. See remarks for details.</param>
		/// <remarks>
		/// <para>The following options are supported:</para>
		/// <list type="bullet">
		/// <item>
		/// <term>EmbedImages</term>
		/// <description>Enables or disables embedding images to SVG document directly (<b>True</b> by default).</description>
		/// </item>
		/// <item>
		/// <term>MultiPage</term>
		/// <description>Enables or disables the pagination. Default value is false.</description>
		/// </item>
		/// <item>
		/// <term>Title</term>
		/// <description>Gets or sets value of the title attribute of the root. Default value is empty.</description>
		/// </item>
		/// <item>
		/// <term>CompressAttributes</term>
		/// <description>Enables or disables compression of attributes (<b>True</b> by default).</description>
		/// </item>
		/// <item>
		/// <term>InteractivitySupport</term>
		/// <description>Enables or disables interactivity features (<b>True</b> by default).</description>
		/// </item>
		/// <item>
		/// <term>Pages</term>
		/// <description>Sets list of <see cref="PageController"/> object to consider only in render
		/// (<b>Empty</b> by default).</description>
		/// </item>
		/// </list>
		/// </remarks>
		void ISettings.ApplySettings(NameValueCollection settings)
		{
			// A null collection becomes empty and leaves all current values unchanged.
			settings = settings ?? new NameValueCollection();

			settings.ApplyTo(this, true, true);
		}
	}
}
