using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using Axis = GrapeCity.QuaveRen.PageReportModel.Axis;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	///  Collection of settings for axis.
	/// </summary>
	internal sealed class DesignAxis : INotifyPropertyChanged
	{
		/// <summary>
		/// This is the model object being edited. Every setter writes through to it, so other
		/// holders of the same Axis see the edits.
		/// </summary>
		private Axis _realAxis;
		/// <summary>
		/// The report item that is reported as changed to the design surface. It may be null, and
		/// then no notification is sent.
		/// </summary>
		private ReportItem _owner;

		/// <summary>
		/// Initializes a new instance of the class and is empty.
		/// </summary>
		public DesignAxis()
		{
			// With no owner, edits made on this detached axis are never reported.
			_realAxis = new Axis();
		}

		public DesignAxis(Axis axis, ReportItem owner)
		{
			Initialize(axis, owner);
		}

		/// <summary>
		/// This rebinds the wrapper to another axis and owner without creating a new wrapper.
		/// </summary>
		public void Initialize(Axis realAxis, ReportItem owner)
		{
			_realAxis = realAxis;
			_owner = owner;
		}

		private void RaiseComponentChanged()
		{
			// The owner has no site before it is placed on a design surface, and the service may
			// be absent. Either way the notification is skipped while the model still changes. The
			// null arguments report the owner as a whole rather than a single member.
			if (_owner?.Site?.GetService(typeof(IComponentChangeService)) is IComponentChangeService ccs)
				ccs.OnComponentChanged(_owner, null, null, null);
		}

		/// <summary>Gets or sets a value indicating the position on a category axis (horizontal axis for vertical bar charts, vertical axis for horizontal bar charts) at which a normal value axis crosses.</summary>
		/// <returns>An ExpressionInfo object that contains the position on a category axis at which a normal value axis crosses.</returns>
		[TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo CrossAt
		{
			get => _realAxis.CrossAt;
			set
			{
				// The reference comparison uses the operator defined for ExpressionInfo, if any. A
				// change is reported only when the value differs, so setting the same value leaves
				// the undo history and dirty state unchanged.
				var performAction = _realAxis.CrossAt != value;
				if (performAction)
				{
					_realAxis.CrossAt = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates whether the chart grid is interlaced.</summary>
		/// <returns>true if chart grid is interlaced; otherwise, false.</returns>
		public bool Interlaced
		{
			get => _realAxis.Interlaced;
			set
			{
				var oldValue = _realAxis.Interlaced;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Interlaced = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates whether a logarithmic scale is used.</summary>
		/// <returns>true if a logarithmic scale is used; false if an arithmetic scale is used.</returns>
		public bool LogScale
		{
			get => _realAxis.LogScale;
			set
			{
				var oldValue = _realAxis.LogScale;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.LogScale = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets a <see cref="DesignGridLines" /> object that contains the information about major grid lines.</summary>
		/// <returns>A <see cref="DesignGridLines" /> object that contains the information about major grid lines.</returns>
		public DesignGridLines MajorGridLines => new DesignGridLines(_realAxis.MajorGridLines, _owner);

		/// <summary>Gets or sets a value indicating an interval at which axis labels should appear.</summary>
		/// <returns>An ExpressionInfo object that represents an interval at which axis labels should appear.</returns>
		[TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo MajorInterval
		{
			get => _realAxis.MajorInterval;
			set
			{
				var performAction = _realAxis.MajorInterval != value;
				if (performAction)
				{
					_realAxis.MajorInterval = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates whether major tick mark should be visible. </summary>
		/// <returns>A TickMark object that indicates whether major tick mark should be visible.</returns>
		public TickMark MajorTickMarks
		{
			get => _realAxis.MajorTickMarks;
			set
			{
				var oldValue = _realAxis.MajorTickMarks;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.MajorTickMarks = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates whether there is space between the axis labels and the axis.</summary>
		/// <returns>true if there is space between the axis labels and the axis; otherwise, <see langword="false" />.</returns>
		public bool Margin
		{
			get => _realAxis.Margin;
			set
			{
				var oldValue = _realAxis.Margin;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Margin = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets a value that indicates the maximum numeric axis value.</summary>
		/// <returns>An ExpressionInfo object that contains the maximum value to display on the axis.</returns>
		[TypeConverter(typeof(FieldsListDoubleExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Max
		{
			get => _realAxis.Max;
			set
			{
				var performAction = _realAxis.Max != value;
				if (performAction)
				{
					_realAxis.Max = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates the numeric axis minimum.</summary>
		/// <returns>An ExpressionInfo object that indicates the minimum value to display on the axis.</returns>
		[TypeConverter(typeof(FieldsListDoubleExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo Min
		{
			get => _realAxis.Min;
			set
			{
				var performAction = _realAxis.Min != value;
				if (performAction)
				{
					_realAxis.Min = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets a <see cref="DesignGridLines" /> object that contains the information about minor grid lines.</summary>
		/// <returns>A <see cref="DesignGridLines" /> object that contains the information about minor grid lines.</returns>
		public DesignGridLines MinorGridLines => new DesignGridLines(_realAxis.MinorGridLines, _owner);
		/// <summary>Gets or sets a value that indicates how often the minor tick marks should be drawn.</summary>
		/// <returns>An ExpressionInfo that indicates how often the minor tick marks should be drawn.</returns>
		[TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public ExpressionInfo MinorInterval
		{
			get => _realAxis.MinorInterval;
			set
			{
				var performAction = _realAxis.MinorInterval != value;
				if (performAction)
				{
					_realAxis.MinorInterval = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets a TickMark value that indicates whether minor tick mark should be visible. </summary>
		/// <returns>A TickMark object that indicates whether minor tick mark should be visible.</returns>
		public TickMark MinorTickMarks
		{
			get => _realAxis.MinorTickMarks;
			set
			{
				var oldValue = _realAxis.MinorTickMarks;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.MinorTickMarks = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value that indicates whether minimum-to-maximum axis values should be in descending order.</summary>
		/// <returns>true if minimum-to-maximum axis values should be arranged in descending order; otherwise, false.</returns>
		public bool Reverse
		{
			get => _realAxis.Reverse;
			set
			{
				var oldValue = _realAxis.Reverse;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Reverse = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets or sets a value indicating that all data points are plotted as having a common value on the axis.</summary>
		/// <returns>true if all data points are plotted as having a common value on the axis; otherwise, false.</returns>
		public bool Scalar
		{
			get => _realAxis.Scalar;
			set
			{
				var oldValue = _realAxis.Scalar;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Scalar = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets a value that indicates the style of the axis.</summary>
		/// <returns>A Style object that represents the style of the axis.</returns>
		public Style Style
		{
			get => _realAxis.Style;
			set
			{
				var oldValue = _realAxis.Style;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Style = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>Gets a <see cref="DesignTitle" /> object that contains the information about axis title.</summary>
		/// <returns>A <see cref="DesignTitle" /> object that contains the information about axis title.</returns>
		public DesignTitle Title => new DesignTitle(_realAxis.Title, _owner);

		/// <summary>Gets or sets a value that indicates whether axis should be visible.</summary>
		/// <returns>true if the axis should be visible; otherwise, <see langword="false" />.</returns>
		public bool Visible
		{
			get => _realAxis.Visible;
			set
			{
				var oldValue = _realAxis.Visible;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.Visible = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets a value that specifies how end points of the axis are rendered.</summary>
		/// <returns>An ExpressionInfo object that represents how end points of the axis are rendered.</returns>
		[Browsable(false)]
		[ExpressionBaseType(typeof(AxisEndCap))]
		[TypeConverter(typeof(EnumExpressionInfoConverter))]
		public ExpressionInfo AxisEndCap
		{
			get => _realAxis.EndCap;
			set
			{
				var performAction = _realAxis.EndCap != value;
				if (performAction)
				{
					_realAxis.EndCap = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets a value that indicates the way the label appears.</summary>
		/// <returns>An AxisLabelOrientation value that represents the way the label appears.</returns>
		public AxisLabelOrientation LabelsTextOrientation
		{
			get => _realAxis.LabelsTextOrientation;
			set
			{
				// The old value is read through the property getter, which gives the same result
				// as reading the axis directly.
				var oldValue = LabelsTextOrientation;
				var newValue = value;
				if (oldValue != newValue)
				{
					_realAxis.LabelsTextOrientation = value;
					RaiseComponentChanged();
				}
			}
		}

		/// <summary>Gets or sets the name of the chart axis.</summary>
		/// <returns>A string that represents the name of the chart axis.</returns>
		public string Name
		{
			get => _realAxis.Name;
			set
			{
				// Equal names return early, so the series are not touched and no change is
				// reported.
				var performAction = Name != value;
				if (performAction)
				{
					// Series are relinked before the axis takes the new name, because the filter
					// compares against the current Name; after the assignment no series would
					// match the old name any more.
					if (_owner is PageReportModel.Chart chart)
						foreach (var series in chart.ChartData.Where(s => s.ValueAxisName == Name))
							series.ValueAxisName = value;
					_realAxis.Name = value;
					RaiseComponentChanged();
					// Notifies binding clients by name; the name is read from the lambda's member,
					// so a rename of the property keeps the event text in step.
					RaisePropertyChanged(() => Name);
				}
			}
		}

		/// <summary>Gets or sets a value that indicates where the axis should be displayed.</summary>
		/// <returns>One of <see cref="Axis.AxisLocation" /> values.</returns>
		public Axis.AxisLocation Location
		{
			get => _realAxis.Location;
			set
			{
				var performAction = Location != value;
				if (performAction)
				{
					_realAxis.Location = value;
					RaiseComponentChanged();
					// Location and Name are the only properties that raise PropertyChanged; the
					// other setters only report to the design surface.
					RaisePropertyChanged(() => Location);
				}
			}
		}

		/// <summary>Gets or sets a value that offsets the axis line and labels from the chart area edge (margin).</summary>
		/// <returns>If the value is a percentage such as "10%" it represents the percentage of chart image size by which to move the axis. If the value is a length such as "10pt","5in" or "20cm" then the value represents the absolute distance by which to move the axis. If the <see cref="Offset" /> is not specified or set to null the default value is 2 pt.</returns>
		[TypeConverter(typeof(LengthConverter))]
		public Length Offset
		{
			get => _realAxis.Offset;
			set
			{
				var performAction = Offset != value;
				if (performAction)
				{
					_realAxis.Offset = value;
					RaiseComponentChanged();
				}
			}
		}
		/// <summary>
		/// Gets the reference line that is drawn on the chart
		/// </summary>
		public ReferenceLine ReferenceLine => _realAxis.ReferenceLine;

		/// <summary>Adds explicit conversion from <see cref="DesignAxis" /> to <see cref="Axis" />.</summary>
		/// <param name="axis">Instance of <see cref="DesignAxis" />.</param>
		/// <returns><see cref="Axis" /> instance.</returns>
		public static explicit operator Axis(DesignAxis axis)
		{
			// This exposes the wrapped instance itself, not a copy, so changes made to it bypass
			// the change notification. A null argument throws NullReferenceException.
			return axis._realAxis;
		}

		/// <summary>
		/// Occurs when a property value changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		private void RaisePropertyChanged<T>(Expression<Func<T>> changedProperty)
		{
			// Only a plain property access such as () => Name works here; any other lambda body
			// fails the cast and throws InvalidCastException.
			var name = ((MemberExpression)changedProperty.Body).Member.Name;
			OnPropertyChanged(new PropertyChangedEventArgs(name));
		}

		private void OnPropertyChanged(PropertyChangedEventArgs e)
		{
			PropertyChanged?.Invoke(this, e);
		}
	}
}
