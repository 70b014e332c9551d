/*
 * Presents a model ChartAxis as IAxis, forwarding every scale, unit, tick, crossing, display-unit
 * and visibility property to a model member. Child objects such as the title, tick labels,
 * gridlines and display-unit label, and the parent collection, are returned as wrappers obtained
 * with GetOrCreateExtension on the matching model object, so callers see interface types rather
 * than model classes. Reads and writes reach the model on every access, and the wrapper keeps no
 * values of its own.
 */
using System;
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class ChartAxis2 : ExtensionFactory, IAxis
	{
		/// <summary>
		/// owner is cast with as, so an owner of any other type makes every member below throw
		/// NullReferenceException.
		/// </summary>
		private ChartAxis Axis => owner as ChartAxis;

		public bool AxisBetweenCategories
		{
			get
			{
				return Axis.AxisBetweenCategories;
			}
			set
			{
				Axis.AxisBetweenCategories = value;
			}
		}

		/// <summary>
		/// Group and Type are read-only here, and the wrapper offers no way to move an axis to
		/// another group or change its kind.
		/// </summary>
		public AxisGroup AxisGroup => Axis.Group;

		public AxisType Type => Axis.Type;

		public CategoryType CategoryType
		{
			get
			{
				return Axis.AxisCategoryType;
			}
			set
			{
				Axis.AxisCategoryType = value;
			}
		}

		/// <summary>
		/// Callers outside the assembly can only read the effective category type, because the
		/// setter is internal.
		/// </summary>
		public CategoryType ActualCategoryType
		{
			get
			{
				return Axis.EffectiveCategoryType;
			}
			internal set
			{
				Axis.EffectiveCategoryType = value;
			}
		}

		public string[] CategoryNames
		{
			get
			{
				return Axis.CategoryNames;
			}
			set
			{
				Axis.CategoryNames = value;
			}
		}

		public ScaleType ScaleType
		{
			get
			{
				return Axis.AxisScaleType;
			}
			set
			{
				Axis.AxisScaleType = value;
			}
		}

		/// <summary>
		/// Each scale or unit value has its own IsAuto flag mapped to a separate model property.
		/// This wrapper does not clear the flag when a value is set, so any coupling between the
		/// two is left to ChartAxis.
		/// </summary>
		public double MaximumScale
		{
			get
			{
				return Axis.MaximumScale;
			}
			set
			{
				Axis.MaximumScale = value;
			}
		}

		public bool MaximumScaleIsAuto
		{
			get
			{
				return Axis.IsMaximumScaleAuto;
			}
			set
			{
				Axis.IsMaximumScaleAuto = value;
			}
		}

		public double MinimumScale
		{
			get
			{
				return Axis.MinimumScale;
			}
			set
			{
				Axis.MinimumScale = value;
			}
		}

		public bool MinimumScaleIsAuto
		{
			get
			{
				return Axis.IsMinimumScaleAuto;
			}
			set
			{
				Axis.IsMinimumScaleAuto = value;
			}
		}

		public double MajorUnit
		{
			get
			{
				return Axis.MajorUnit;
			}
			set
			{
				Axis.MajorUnit = value;
			}
		}

		public bool MajorUnitIsAuto
		{
			get
			{
				return Axis.IsMajorUnitAuto;
			}
			set
			{
				Axis.IsMajorUnitAuto = value;
			}
		}

		public double MinorUnit
		{
			get
			{
				return Axis.MinorUnit;
			}
			set
			{
				Axis.MinorUnit = value;
			}
		}

		public bool MinorUnitIsAuto
		{
			get
			{
				return Axis.IsMinorUnitAuto;
			}
			set
			{
				Axis.IsMinorUnitAuto = value;
			}
		}

		public TimeUnit BaseUnit
		{
			get
			{
				return Axis.BaseTimeUnit;
			}
			set
			{
				Axis.BaseTimeUnit = value;
			}
		}

		public bool BaseUnitIsAuto
		{
			get
			{
				return Axis.IsBaseTimeUnitAuto;
			}
			set
			{
				Axis.IsBaseTimeUnitAuto = value;
			}
		}

		/// <summary>
		/// These TimeUnit scales are kept in the model's MinorTimeUnit and MajorTimeUnit, apart
		/// from the numeric MinorUnit and MajorUnit.
		/// </summary>
		public TimeUnit MinorUnitScale
		{
			get
			{
				return Axis.MinorTimeUnit;
			}
			set
			{
				Axis.MinorTimeUnit = value;
			}
		}

		public TimeUnit MajorUnitScale
		{
			get
			{
				return Axis.MajorTimeUnit;
			}
			set
			{
				Axis.MajorTimeUnit = value;
			}
		}

		public IAxisTitle AxisTitle => GetOrCreateExtension<ChartAxisTitle>(Axis.Gridlines);

		public AxisCrosses Crosses
		{
			get
			{
				return Axis.CrossesPosition;
			}
			set
			{
				Axis.CrossesPosition = value;
			}
		}

		public double CrossesAt
		{
			get
			{
				return Axis.CrossesValue;
			}
			set
			{
				Axis.CrossesValue = value;
			}
		}

		public IChartFormat Format => Axis.Format;

		public DisplayUnit DisplayUnit
		{
			get
			{
				return Axis.DisplayUnitKind;
			}
			set
			{
				Axis.DisplayUnitKind = value;
			}
		}

		/// <summary>
		/// The custom divisor is held apart from DisplayUnit, and setting one here does not touch
		/// the other.
		/// </summary>
		public double DisplayUnitCustom
		{
			get
			{
				return Axis.CustomDisplayUnit;
			}
			set
			{
				Axis.CustomDisplayUnit = value;
			}
		}

		/// <summary>
		/// The label wrapper is returned whether or not HasDisplayUnitLabel is true; visibility is
		/// the separate ShowDisplayUnitLabel flag.
		/// </summary>
		public IDisplayUnitLabel DisplayUnitLabel => GetOrCreateExtension<AxisDisplayUnitLabel>(Axis.DisplayUnitLabel);

		public bool HasDisplayUnitLabel
		{
			get
			{
				return Axis.ShowDisplayUnitLabel;
			}
			set
			{
				Axis.ShowDisplayUnitLabel = value;
			}
		}

		public bool HasMajorGridlines
		{
			get
			{
				return Axis.HasMajorGridlines;
			}
			set
			{
				Axis.HasMajorGridlines = value;
			}
		}

		public bool HasMinorGridlines
		{
			get
			{
				return Axis.HasMinorGridlines;
			}
			set
			{
				Axis.HasMinorGridlines = value;
			}
		}

		public bool HasTitle
		{
			get
			{
				return Axis.HasGridlinesData;
			}
			set
			{
				Axis.HasGridlinesData = value;
			}
		}

		public double LogBase
		{
			get
			{
				return Axis.LogBase;
			}
			set
			{
				Axis.LogBase = value;
			}
		}

		/// <summary>
		/// Major and minor gridlines use the same wrapper type but wrap distinct model objects.
		/// </summary>
		public IGridlines MajorGridlines => GetOrCreateExtension<AxisGridlines>(Axis.MajorGridlines);

		public IGridlines MinorGridlines => GetOrCreateExtension<AxisGridlines>(Axis.MinorGridlines);

		/// <summary>
		/// Wraps Axis.Owner as an AxisCollection2, the same wrapper type that enumerates this axis.
		/// </summary>
		public IAxes Parent => GetOrCreateExtension<AxisCollection2>(Axis.Owner);

		public bool ReversePlotOrder
		{
			get
			{
				return Axis.IsReversed;
			}
			set
			{
				Axis.IsReversed = value;
			}
		}

		public TickLabelPosition TickLabelPosition
		{
			get
			{
				return Axis.LabelPosition;
			}
			set
			{
				Axis.LabelPosition = value;
			}
		}

		public ITickLabels TickLabels => GetOrCreateExtension<AxisTickLabels>(Axis.AxisTitle);

		public int TickLabelSpacing
		{
			get
			{
				return Axis.LabelInterval;
			}
			set
			{
				Axis.LabelInterval = value;
			}
		}

		public bool TickLabelSpacingIsAuto
		{
			get
			{
				return Axis.IsLabelIntervalAuto;
			}
			set
			{
				Axis.IsLabelIntervalAuto = value;
			}
		}

		public TickMark MajorTickMark
		{
			get
			{
				return Axis.MajorTickMark;
			}
			set
			{
				Axis.MajorTickMark = value;
			}
		}

		public TickMark MinorTickMark
		{
			get
			{
				return Axis.MinorTickMark;
			}
			set
			{
				Axis.MinorTickMark = value;
			}
		}

		public int TickMarkSpacing
		{
			get
			{
				return Axis.TickMarkSpacing;
			}
			set
			{
				Axis.TickMarkSpacing = value;
			}
		}

		public bool Visible
		{
			get
			{
				return Axis.IsVisible;
			}
			set
			{
				Axis.IsVisible = value;
			}
		}
	}
}
