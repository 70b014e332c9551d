/*
 * Provides per-control-type layout metrics (font, left text padding, height, spacing info and
 * associated-controls info) and maps the Ex control types to them. ControlInfo creates its own
 * Arial 9 pt font plus default spacing and associated-controls info from the provider and
 * rendering it is given, and subclasses can override each virtual property. ControlInfoFactory
 * builds one info instance per known control type up front, keyed by Type, plus a
 * DefaultControlInfo fallback; GetControlInfo hands out those same instances on every call, so
 * callers share them.
 */
using System;
using System.Diagnostics;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
	/// <summary>
	/// Summary description for ControlInfo.
	/// </summary>
	public abstract class ControlInfo : UIInfoBase, IDisposable
	{
		#region Construction
		
		/// <summary>
		/// Font name and size feed the default font; padding and height are inches converted to
		/// pixels on each read.
		/// </summary>
		private const string _defaultFontName = "Arial";
		private const float _defaultFontSize = 9F;
		private const float _defaultTextPaddingLeft = 0.04167F;
		private const float _defaultHeight = 0.20833F;
		private readonly ControlSpacingInfo _controlSpacingInfo;
		private readonly AssociatedControlsInfo _associatedControlsInfo;
		private readonly Font _defaultFont;

		/// <inheritdoc/>
		protected ControlInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(controlRendering)
		{
			// GraphicsUnit.Point makes the 9 a point size; this font is owned by the instance and
			// released in Dispose.
			_defaultFont = new Font(_defaultFontName, _defaultFontSize, GraphicsUnit.Point);
			// Default spacing and associated-controls infos built from the same provider and
			// rendering; Dispose does not release them.
			_controlSpacingInfo = new DefaultControlSpacingInfo(serviceProvider, controlRendering);
			_associatedControlsInfo = new DefaultAssociatedControlsInfo(serviceProvider, controlRendering);
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Gets the font.
		/// </summary>
		public virtual Font Font
		{
			// Overrides may return another font, but Dispose still releases only this default one.
			get { return _defaultFont; }
		}

		/// <summary>
		/// Get the text padding left.
		/// </summary>
		public virtual int TextPadingLeft
		{
			// Converted along X, while Height below is converted along Y.
			get { return ControlRendering.InchesToPixelsX(_defaultTextPaddingLeft); }
		}

		/// <summary>
		/// Gets the height.
		/// </summary>
		public virtual int Height
		{
			get { return ControlRendering.InchesToPixelsY(_defaultHeight); }
		}

		/// <summary>
		/// Gets control spacing info.
		/// </summary>
		public virtual ControlSpacingInfo ControlSpacingInfo
		{
			get { return _controlSpacingInfo; }
		}

		/// <summary>
		/// Gets control associated control info.
		/// </summary>
		public virtual AssociatedControlsInfo AssociatedControlsInfo
		{
			get { return _associatedControlsInfo; }
		}
		#endregion

		#region IDisposable
		/// <summary>
		/// Releases only the default font created in the constructor; fonts returned by overridden
		/// Font properties are left to their owners.
		/// </summary>
		public void Dispose()
		{
			if (_defaultFont != null)
				_defaultFont.Dispose();
		}
		#endregion
	}

	/// <summary>
	/// Summary description for ServicedControlInfo.
	/// </summary>
	internal abstract class ServicedControlInfo :
		ControlInfo
	{
		#region Construction
		
		private readonly IServiceProvider _serviceProvider;
		
		/// <inheritdoc/>
		protected ServicedControlInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(serviceProvider, controlRendering)
		{
			// C# runs the base constructor first, so the font and child infos already exist when
			// this check runs.
			if(serviceProvider == null) throw new ArgumentNullException("serviceProvider");
			_serviceProvider = serviceProvider;
		}

		#endregion
		#region Protected Properties

		/// <summary>
		/// Gets service provider.
		/// </summary>
		protected IServiceProvider ServiceProvider
		{
			get { return _serviceProvider; }
		}

		#endregion
	}

	/// <summary>
	/// Summary description for DefaultControlInfo.
	/// </summary>
	internal sealed class DefaultControlInfo : ControlInfo
	{
		#region Construction
		
		/// <inheritdoc/>
		public DefaultControlInfo( IServiceProvider serviceProvider, IControlRendering controlRendering ) : base(serviceProvider, controlRendering)
		{}

		#endregion
	}

	/// <summary>
	/// Summary description for ControlInfoFactory.
	/// </summary>
	internal sealed class ControlInfoFactory
	{
		#region Construction
		
		/// <summary>
		/// Maps each control Type to its shared ControlInfo; Hashtable grows past the initial
		/// capacity as entries are added.
		/// </summary>
		private readonly System.Collections.Hashtable _controlInfoLookup;
		private readonly DefaultControlInfo _defaultControlInfo;

		/// <summary>
		/// Initializes a new instance of the <see cref="ControlInfoFactory"/> class.
		/// </summary>
		/// <param name="serviceProvider"></param>
		/// <param name="controlRendering"></param>
		internal ControlInfoFactory( IServiceProvider serviceProvider, IControlRendering controlRendering )
		{
			// Both arguments are required; a null throws before any info object is built.
			if(serviceProvider == null)
				throw new ArgumentNullException("serviceProvider");
			if(controlRendering == null)
				throw new ArgumentNullException("controlRendering");

			_controlInfoLookup = new System.Collections.Hashtable(6);
			// Each info is created once here, so every lookup of the same Type returns this same
			// instance.
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TextBoxEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TextBoxInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListBoxEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListBoxInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListViewEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ListViewInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ComboBoxEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ComboBoxInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.CheckBoxEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.CheckBoxInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.RadioButtonEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.RadioButtonInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.LabelInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.NumericUpDownEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.NumericUpDownInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TrackBarEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.TrackBarInfo(serviceProvider, controlRendering);
			_controlInfoLookup[typeof(GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonEx)] = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.ButtonInfo(serviceProvider, controlRendering);

			// Fallback returned for a null type or any type with no entry.
			_defaultControlInfo = new DefaultControlInfo(serviceProvider, controlRendering);
		}

		/// <summary>
		/// Returns the registered info for the exact Type given; a subclass of a registered control
		/// is a different key, so it gets the default with a warning.
		/// </summary>
		public ControlInfo GetControlInfo(Type control, IServiceProvider serviceProvider, IControlRendering controlRendering)
		{
			// A null type cannot be a Hashtable key, so it is handled first and gets the default
			// after a trace warning.
			if (control == null)
			{
				Trace.TraceWarning("Control type was null. Using DefaultControlInfo");
				return _defaultControlInfo;
			}

			// Hashtable's indexer yields null for a missing key, and the as cast yields null for a
			// non-ControlInfo value, so both fall through to the fallback.
			ControlInfo controlInfo = _controlInfoLookup[control] as ControlInfo;

			if (controlInfo != null)
				return controlInfo;

			// The warning names the type so a missing registration can be spotted in the trace
			// output.
			Trace.TraceWarning("ControlInfoFactory was not able to locate a ControlInfo for control type {0}.", control.Name);
			return _defaultControlInfo;
		}

		#endregion
	}
}
