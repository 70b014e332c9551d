/*
 * Wraps a chart's grid-line settings and an axis title in design-time proxies for the smart panel.
 * Each proxy forwards every property to the wrapped model object. When a setter actually changes
 * the value, the proxy tells the owner's component change service so the designer registers the
 * edit. The explicit casts hand back that same wrapped instance, so edits made through the proxy
 * are already in the model.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using System.Drawing.Design;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	internal sealed class DesignGridLines
	{
		private GridLines _realGridLines;
		private ReportItem _owner;

		/// <summary>
		/// An instance built this way has no owner, so its setters update the new GridLines but
		/// never raise a change notification.
		/// </summary>
		public DesignGridLines()
		{
			_realGridLines = new GridLines();
		}

		public DesignGridLines(GridLines gridLines, ReportItem owner)
		{
			Initialize(gridLines, owner);
		}

		public void Initialize(GridLines realGridLines, ReportItem owner)
		{
			_realGridLines = realGridLines;
			_owner = owner;
		}

		/// <summary>
		/// Notification is skipped silently when there is no owner, the owner has no site, or the
		/// site offers no change service. Passing null for the member and old and new values
		/// reports the whole owner as changed.
		/// </summary>
		private void RaiseComponentChanged()
		{
			if(_owner != null && _owner.Site != null)
			{
				IComponentChangeService changeService = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
					return;

				changeService.OnComponentChanged(_owner, null, null, null);
			}
		}

		public bool ShowGridLines
		{
			get
			{
				return _realGridLines.ShowGridLines;
			}
			set
			{
				// The equality check keeps a repeated assignment of the same value from raising
				// another change notification.
				if (_realGridLines.ShowGridLines != value)
				{
					_realGridLines.ShowGridLines = value;
					RaiseComponentChanged();
				}
			}
		}

		public Style Style
		{
			get
			{
				return _realGridLines.Style;
			}
			set
			{
				// Style is compared by reference, so assigning a different Style object with equal
				// contents still counts as a change.
				if (!object.ReferenceEquals(_realGridLines.Style, value))
				{
					_realGridLines.Style = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Returns the wrapped object itself, which reflects every change made through the proxy.
		/// </summary>
		public static explicit operator GridLines(DesignGridLines gridLines)
		{
			return gridLines._realGridLines;
		}
	}

	internal class DesignTitle
	{
		private ChartAxisTitle _realTitle;
		private ReportItem _owner;

		public DesignTitle(ChartAxisTitle title, ReportItem owner)
		{
			Initialize(title, owner);
		}

		public void Initialize(ChartAxisTitle realTitle, ReportItem owner)
		{
			_realTitle = realTitle;
			_owner = owner;
		}

		private void RaiseComponentChanged()
		{
			if (_owner != null && _owner.Site != null)
			{
				IComponentChangeService changeService = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
				if (changeService == null)
					return;

				changeService.OnComponentChanged(_owner, null, null, null);
			}
		}

		/// <summary>
		/// These attributes choose the editor and string converter that the property grid uses for
		/// Caption.
		/// </summary>
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		[TypeConverterAttribute(typeof(FieldsListStringExpressionInfoConverter))]
		public ExpressionInfo Caption
		{
			get { return _realTitle.Caption; }
			set 
			{
				if (_realTitle.Caption != value)
				{
					_realTitle.Caption = value;
					RaiseComponentChanged();
				}
			}
		}

		public Style Style
		{
			get { return _realTitle.Style; }
			set
			{
				if (!object.ReferenceEquals(_realTitle.Style, value))
				{
					_realTitle.Style = value;
					RaiseComponentChanged();
				}
			}
		}

		public TitlePosition Position
		{
			get { return _realTitle.Position; }
			set
			{
				if (_realTitle.Position != value)
				{
					_realTitle.Position = value;
					RaiseComponentChanged();
				}
			}
		}

		public AxisTextOrientation TextOrientation
		{
			get { return _realTitle.TextOrientation; }
			set
			{
				if (_realTitle.TextOrientation != value)
				{
					_realTitle.TextOrientation = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>
		/// Returns the wrapped ChartAxisTitle typed as a Title, which is the same live object the
		/// setters modified.
		/// </summary>
		public static explicit operator Title(DesignTitle title)
		{
			return title._realTitle;
		}
	}
}
