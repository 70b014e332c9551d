using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	///  Collection of settings for title.
	/// </summary>
	internal class DesignTitle
	{
		/// <summary>
		/// This is the axis title object from the model, shared with its axis, so all edits write
		/// through to it.
		/// </summary>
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
			// The notification is skipped when the owner is missing, unsited or lacks the change
			// service.
			if (_owner?.Site?.GetService(typeof(IComponentChangeService)) is IComponentChangeService ccs)
				ccs.OnComponentChanged(_owner, null, null, null);
		}

		/// <summary>Gets or sets a value that contains the title for an axis.</summary>
		/// <returns>An ExpressionInfo object that represents the title for an axis.</returns>
		[TypeConverter(typeof(FieldsListStringExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Caption
		{
			get => _realTitle.Caption;
			set
			{
				// An unchanged caption is neither written nor reported.
				var performAction = _realTitle.Caption != value;
				if (performAction)
				{
					_realTitle.Caption = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates the style of the axis title.</summary>
		/// <returns>A Style object that represents the style of the axis title.</returns>
		public Style Style
		{
			get => _realTitle.Style;
			set
			{
				var oldValue = _realTitle.Style;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realTitle.Style = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates where the title should be displayed: Left, Right, Top or Bottom.</summary>
		/// <returns>One of TitlePosition values.</returns>
		public TitlePosition Position
		{
			get => _realTitle.Position;
			set
			{
				TitlePosition oldValue = _realTitle.Position;
				TitlePosition newValue = value;
				if (oldValue != newValue)
				{
					_realTitle.Position = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates the text direction for axis title.</summary>
		/// <returns>One of AxisTextOrientation values.</returns>
		public AxisTextOrientation TextOrientation
		{
			get => _realTitle.TextOrientation;
			set
			{
				AxisTextOrientation oldValue = _realTitle.TextOrientation;
				AxisTextOrientation newValue = value;
				if (oldValue != newValue)
				{
					_realTitle.TextOrientation = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Adds explicit conversion from <see cref="DesignTitle" /> to <see cref="Title" />.</summary>
		/// <param name="title">Instance of <see cref="DesignTitle" />.</param>
		/// <returns><see cref="Title" /> instance.</returns>
		public static explicit operator Title(DesignTitle title)
		{
			// The conversion target is Title, while the field is a ChartAxisTitle. It returns the
			// wrapped instance, so direct edits on it go unreported.
			return title._realTitle;
		}
	}
}
