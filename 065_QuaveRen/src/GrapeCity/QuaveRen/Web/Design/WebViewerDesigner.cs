using System;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text;
using System.Web.UI;
using System.Web.UI.Design;
using System.Web.UI.WebControls;
using System.CodeDom;
using EnvDTE;

namespace GrapeCity.QuaveRen.Web.Design
{
	/// <summary>
	/// Implements report viewer designer.
	/// </summary>
	public sealed class WebViewerDesigner : ControlDesigner
	{
		private WebViewer _viewer;
		/// <summary>
		/// Initializes a new instance of the <see cref="WebViewerDesigner"/> class.
		/// </summary>
		public WebViewerDesigner()
		{
		}

		/// <summary>
		/// Raised when the associated control is changed.
		/// </summary>
		/// <param name="sender">An <see cref="T:System.Object"></see> that indicates the designer that raised the event.</param>
		/// <param name="ce">A <see cref="T:System.ComponentModel.Design.ComponentChangedEventArgs"></see> that contains data related to the event.</param>
		public override void OnComponentChanged(object sender, ComponentChangedEventArgs ce)
		{
			// Marks the designer dirty before redrawing, so the preview reflects the new property
			// values.
			IsDirty = true;
			UpdateDesignTimeHtml();
			base.OnComponentChanged(sender, ce);
		}
		
		/// <summary>
		/// Returns the HTML that the designer hosts to display a design-time view of the control.
		/// </summary>
		/// <returns>A <see cref="T:System.String"></see> that contains the HTML.</returns>
		public override string GetDesignTimeHtml()
		{
			// Any failure while building the preview, such as a missing Site, shows an error
			// placeholder instead.
			try
			{
				var sb = new StringBuilder();
				// add styles
				sb.Append("<div name=\"").Append(_viewer.ID).Append("\" ");
				sb.Append("id=\"").Append(_viewer.ClientID).Append("\" ");
				sb.Append("style=\"");
				sb.Append("width: ").Append(_viewer.Width.ToString()).Append("; ");
				sb.Append("height: ").Append(_viewer.Height.ToString()).Append("; ");
				sb.Append("overflow: hidden;");
				// User style entries are appended after the fixed width, height and overflow, so a
				// later entry with the same name wins in the browser.
				foreach (var o in _viewer.Style.Keys)
				{
					var s = o.ToString();
					string v = _viewer.Style[s];
					sb.Append(s + ": " + v + "; ");
				}
				sb.Append("\">");
				var hintSb = new StringBuilder();
				hintSb.Append(Resources.WebViewerDesigner_SpeicifyReport).Append("<br>");
				// Acrobat and Flash viewer types get their own hint; every other type, including
				// HTML, falls back to the HTML hint.
				switch (_viewer.ViewerType)
				{
					case ViewerType.AcrobatReader:
						hintSb.Append(Resources.WebViewerDesigner_HintAcrobatViewer);
						break;
					case ViewerType.FlashViewer:
						hintSb.Append(Resources.WebViewerDesigner_HintFlashViewer);
						break;
					default:
						hintSb.Append(Resources.WebViewerDesigner_HintHtmlViewer);
						break;
				}

				sb.AppendFormat("<table cellpadding=4 cellspacing=0 style=\"height:100%;width:100%;font:messagebox;color:buttontext;background-color:buttonface;\">\r\n" +
"<tr><td><span style=\"font-weight:bold\">{0}</span> - {1}</td></tr>\r\n" +
"<tr style=\"height: 100%;\"><td style=\"vertical-align: top;\">{2}</td></tr>\r\n" +
"</table>",
					_viewer.GetType().Name,
				    _viewer.Site.Name,
					hintSb);
				sb.Append("</div>");				
                return sb.ToString();
			}
			catch (Exception ex)
			{
				return GetErrorDesignTimeHtml(ex);
			}
		}

		/// <summary>
		/// Returns error HTML.
		/// </summary>
		/// <param name="exception">Exception to show details.</param>
		/// <returns>HTML string.</returns>
		protected override string GetErrorDesignTimeHtml(Exception exception)
		{			
			// The exception message is put into the markup without HTML encoding.
			return CreatePlaceHolderDesignTimeHtml("<b>" + exception.Message + "</b>");
		}

		/// <summary>
		/// Gets a value indicating whether this control can be resized.
		/// </summary>
		public override bool AllowResize
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Initializes the designer and loads the specified component.
		/// </summary>
		/// <param name="component">The <see cref="T:System.ComponentModel.IComponent"></see> to associate with the designer.</param>
		/// <exception cref="T:System.ArgumentException">The component is not a <see cref="T:GrapeCity.QuaveRen.Web.WebViewer"></see>.</exception>
		public override void Initialize(System.ComponentModel.IComponent component)
		{
			base.Initialize(component);

			// The viewer type is checked only after base.Initialize, so base initialization has
			// already run when the ArgumentException is thrown.
			if (!(component is WebViewer))
			{
				throw new ArgumentException(Resources.WebViewerDesigner_InvalidControl, "component");
			}

			_viewer = component as WebViewer;
			// Default size, 345px by 100px, keeps an empty control visible and resizable on the
			// design surface.
			if (_viewer.Width.IsEmpty)
				_viewer.Width = new Unit("345px");
			if (_viewer.Height.IsEmpty)
				_viewer.Height = new Unit("100px");

	        // Project setup runs only inside a project with a ProjectItem service; it adds
	        // references, edits configuration and licensing, and makes sure the service exists,
	        // every time the designer initializes.
	        var selectedProjItem = _viewer.Site.GetService(typeof (ProjectItem)) as ProjectItem;
	        if(selectedProjItem != null)
	        {
                Project selectedProj = selectedProjItem.ContainingProject;	           
                ReferencesEditor.AddReferences(selectedProj, null);
                WebConfigEditor.EditConfig(selectedProj);
	            LicensesLicxEditor.EditLicx(selectedProj);                
	            ServiceInjector.EnsureServiceExists(selectedProj);
	        }

			// Raised after the default size is set, so the design surface uses the new dimensions.
			RaiseResizeEvent();
		}
	}
}
