namespace GrapeCity.QuaveRen.Chart
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Drawing;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.Windows.Forms;

	using GrapeCity.QuaveRen.Chart.Graphics;
	using GrapeCity.QuaveRen.Chart.Internal;

	public sealed partial class SharpGraph : Control, ISupportInitialize
	{
		#region Properties for ISupportInitialize implementation
		ICustomBorderDrawer chartCustomBorderDrawer = null;
		ICustomBorderDrawer areaCustomBorderDrawer = null;

		object dataSource = null;
		bool isDesignMode = false;

		IChartDesigner designer = null;

		private Func<CultureInfo> _cultureProvider;

		/// <summary>
		/// A culture provider, when set, takes precedence over the thread's current culture.
		/// </summary>
		internal CultureInfo GetCultureInfo()
		{
			if (_cultureProvider != null)
				return _cultureProvider();
			return CultureInfo.CurrentCulture;
		}

		[Browsable(false)]
		public void SetCultureProvider(Func<CultureInfo> provider)
		{
			_cultureProvider = provider;
		}

		#endregion Properties for ISupportInitialize implementation

		private readonly IDictionary<object, string> _registeredComponents;

		private ToolTip systemTooltip;

		// buffer for painting the chart without flicker
		private Bitmap _paintBuffer;

		// areas of drawn items used for hit testing and mouse handling
		private ImageMap _imageMap;

		private bool _isInsideWizardOrDesigner;

		/// <summary>
		/// GetDesignerHost falls back to this object's site when the control has no designer host
		/// of its own.
		/// </summary>
		public object ParentHost;

		private System.Windows.Forms.Timer hoverTimer = new System.Windows.Forms.Timer();

		// engine for 2D graphics
		GraphEngine coreEngine = new GraphEngine();

		// properties of control
		GraphProperties props = null;

		// drawing generation: increases whenever re-binding of control occurs
		// used for measuring target.
		int generation = 1;
	}
}
