/*
 * Wraps internal chart model objects behind the public chart interfaces. Each class keeps its
 * model in the owner field inherited from ExtensionFactory, reads it back through an as-cast Model
 * property, and forwards property reads and writes to it. Related objects such as parents, points,
 * labels, legend entries and error bars are reached through GetOrCreateExtension, which turns a
 * model object into the matching wrapper. Chart state therefore lives in the models; only
 * DataLabel2 also keeps a workbook context of its own. Text rotation is exposed as an Orientation
 * and Direction pair that read the same two model values. Deleting series and legend entries adds
 * chart-type rules on top of the model's own Delete.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
	/// <summary>
	/// Abstract base for title wrappers over a ChartTextElement; subclasses supply DefaultText and
	/// may override Index.
	/// </summary>
	internal abstract class ChartTitleBase : ExtensionFactory, IChartTitle
	{
		/// <summary>
		/// Stored in the inherited owner field. The as-cast yields null for any other owner type,
		/// so every member below would then throw NullReferenceException; the other wrappers' Model
		/// properties follow the same rule.
		/// </summary>
		internal ChartTextElement Model
		{
			get => base.owner as ChartTextElement;
			set => base.owner = value;
		}

		#region IChartTitle
		public IFontFormat Font => Model.Font;

		public IChartFormat Format => Model.Format;

		public string Formula
		{
			get => Model.Text;
			set => Model.Text = value;
		}

		public string FormulaR1C1
		{
			get => Model.Formula;
			set => Model.Formula = value;
		}

		public bool IncludeInLayout
		{
			get => Model.AutoText;
			set => Model.AutoText = value;
		}

		/// <summary>
		/// The parent is not stored here; it is the wrapper built from the element's Owner model
		/// through GetOrCreateExtension.
		/// </summary>
		public IChart Parent => GetOrCreateExtension<ChartImpl>(Model.Owner);

		public string Text
		{
			get => Model.Name;
			set => Model.Name = value;
		}

		public ITextFrame TextFrame => Model.TextFrame;

		public void Delete()
		{
			Model.Delete();
		}
		#endregion IChartTitle

		public abstract string DefaultText { get; }
		/// <summary>
		/// Forwards the model's DefaultFontSize; virtual so a subclass can report its own value.
		/// </summary>
		public virtual int Index => Model.DefaultFontSize;

		/// <summary>
		/// Angle in degrees. A vertical text direction wins over the stored rotation, with Rotate90
		/// reading as 90 and Rotate270 as -90; otherwise the stored Rotation is returned, e.g.
		/// Horizontal with Rotation 30 reads 30.
		/// </summary>
		public int Orientation
		{
			get
			{
				if (Model.TextDirection == TextDirection.Rotate90)
					return 90;
				if (Model.TextDirection == TextDirection.Rotate270)
					return -90;
				return Model.Rotation;
			}
			// Writes are kept only while Direction reads Horizontal. Because Direction also treats
			// a stored Rotation of 90 or -90 as vertical, storing 90 here makes later writes be
			// ignored while Rotation stays at that value.
			set
			{
				if (Direction == TextDirection.Horizontal)
					Model.Rotation = value;
			}
		}

		/// <summary>
		/// A horizontal element whose Rotation is exactly 90 or -90 is reported as Rotate90 or
		/// Rotate270, so this agrees with Orientation. The setter stores only the text direction
		/// and leaves Rotation unchanged.
		/// </summary>
		public TextDirection Direction
		{
			get
			{
				if (Model.TextDirection == TextDirection.Horizontal)
				{
					if (Model.Rotation == 90)
						return TextDirection.Rotate90;
					if (Model.Rotation == -90)
						return TextDirection.Rotate270;
				}
				return Model.TextDirection;
			}
			set => Model.TextDirection = value;
		}
	}

	/// <summary>
	/// Wraps one DataPointFormat. DataLabel and Parent are wrappers built from the model's Series
	/// and Chart members through GetOrCreateExtension.
	/// </summary>
	internal class SeriesPoint : ExtensionFactory, IPoint
	{
		private DataPointFormat Model
		{
			get => base.owner as DataPointFormat;
			set => base.owner = value;
		}

		#region IPoint
		public IDataLabel DataLabel => GetOrCreateExtension<DataLabel2>(Model.Series);

		public int Explosion
		{
			get => Model.Explosion;
			set => Model.Explosion = value;
		}

		public IChartFormat Format => Model.Format2;

		public bool Has3DEffect { get => Model.Has3DEffect; set => Model.Has3DEffect = value; }
		public bool HasDataLabel { get => Model.IsVisible; set => Model.IsVisible = value; }
		public bool InvertIfNegative { get => Model.InvertIfNegative; set => Model.InvertIfNegative = value; }

		public IChartFormat MarkerFormat => Model.SecondaryFormat;

		public int MarkerSize
		{
			get => Model.MarkerSize;
			set => Model.MarkerSize = value;
		}

		public MarkerStyle MarkerStyle
		{
			get => Model.MarkerShape;
			set => Model.MarkerShape = value;
		}

		public ISeries Parent => GetOrCreateExtension<Series>(Model.Chart);

		public DrawingPictureType PictureType
		{
			get => Model.PictureType;
			set => Model.PictureType = value;
		}

		public double PictureUnit
		{
			get => Model.PictureUnit;
			set => Model.PictureUnit = value;
		}

		public bool SecondaryPlot
		{
			get => Model.SecondaryPlot;
			set => Model.SecondaryPlot = value;
		}

		public bool IsTotal
		{
			get => Model.IsTotal;
			set => Model.IsTotal = value;
		}
		#endregion IPoint
	}

	/// <summary>
	/// Collection view over a DataPointCollection. Count comes from the model's Extension value,
	/// and both the enumerator and the indexer wrap model points on demand.
	/// </summary>
	internal class SeriesPoints : ExtensionFactory, IPoints
	{
		private DataPointCollection Model
		{
			get => base.owner as DataPointCollection;
			set => base.owner = value;
		}

		#region IPoints
		public int Count => Model.Extension;

		public ISeries Parent => GetOrCreateExtension<Series>(Model.Series);

		/// <summary>
		/// Iterator: each model point is wrapped only as the caller advances, and every call
		/// enumerates the model collection afresh.
		/// </summary>
		public IEnumerator<IPoint> GetEnumerator()
		{
			foreach (var point in Model)
				yield return GetOrCreateExtension<SeriesPoint>(point);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IPoint this[int index] => GetOrCreateExtension<SeriesPoint>(Model[index]);
		#endregion IPoints
	}

	/// <summary>
	/// Shared base for the label-collection and single-label wrappers. Every IDataLabels member is
	/// virtual and reads the DataLabelBase held in owner; subclasses override members whose
	/// specific model type has its own implementation, casting Model3 down.
	/// </summary>
	internal abstract class DataLabelsBase : ExtensionFactory
	{
		internal DataLabelBase Model3
		{
			get => base.owner as DataLabelBase;
			set => base.owner = value;
		}

		#region IDataLabels
		public virtual bool AutoText
		{
			get => Model3.AutoText;
			set => Model3.AutoText = value;
		}

		public virtual IFontFormat Font => Model3.Font;

		public virtual IChartFormat Format => Model3.ChartFormat;

		public virtual string NumberFormat
		{
			get => Model3.NumberFormat;
			set => Model3.NumberFormat = value;
		}

		public virtual bool NumberFormatLinked
		{
			get => Model3.NumberFormatLinked;
			set => Model3.NumberFormatLinked = value;
		}

		public virtual DataLabelPosition Position
		{
			get => Model3.Position;
			set => Model3.Position = value;
		}

		public virtual string Separator
		{
			get => Model3.Separator;
			set => Model3.Separator = value;
		}

		public virtual bool ShowBubbleSize
		{
			get => Model3.ShowBubbleSize;
			set => Model3.ShowBubbleSize = value;
		}

		public virtual bool ShowCategoryName
		{
			get => Model3.ShowCategoryName;
			set => Model3.ShowCategoryName = value;
		}

		public virtual bool ShowLegendKey
		{
			get => Model3.ShowLegendKey;
			set => Model3.ShowLegendKey = value;
		}

		public virtual bool ShowPercentage
		{
			get => Model3.ShowPercentage;
			set => Model3.ShowPercentage = value;
		}

		public virtual bool ShowSeriesName
		{
			get => Model3.ShowSeriesName;
			set => Model3.ShowSeriesName = value;
		}

		public virtual bool ShowValue
		{
			get => Model3.ShowValue;
			set => Model3.ShowValue = value;
		}

		public virtual bool ShowLeaderLines
		{
			get => Model3.ShowLeaderLines;
			set => Model3.ShowLeaderLines = value;
		}
		#endregion IDataLabels

		/// <summary>
		/// Subclasses build a shape model from their specific label model; Recalculate likewise
		/// resets that model.
		/// </summary>
		public abstract OOModels.ShapeBase GetOOModel();
		public abstract void Recalculate();
		public virtual bool ShouldRefresh(bool force = false)
		{
			return Model3.Validate(force);
		}

		internal virtual void Reset()
		{
			Model3.RefreshDefaults();
		}

		/// <summary>
		/// No leader lines by default; subclasses return the wrapper type that matches their label
		/// kind.
		/// </summary>
		protected virtual LeaderLinesBase CreateLeaderLines()
		{
			return null;
		}
	}

	/// <summary>
	/// All labels of one series. The overrides cast Model3 to SeriesDataLabels, which throws
	/// InvalidCastException if owner holds another DataLabelBase type. Orientation and Direction
	/// also push their values down to each individual label.
	/// </summary>
	internal class DataLabelCollection : DataLabelsBase, IDataLabels
	{
		#region IDataLabels

		public override void Recalculate()
		{
			((SeriesDataLabels)Model3).ResetModel();
		}

		public ISeries Parent => GetOrCreateExtension<Series>(((SeriesDataLabels)Model3).Extension);

		public override bool AutoText
		{
			get => ((SeriesDataLabels)Model3).AutoText;
			set => ((SeriesDataLabels)Model3).AutoText = value;
		}

		/// <summary>
		/// Count is the SeriesDataLabels Format value. The Orientation and Direction setters loop
		/// from 0 to Count - 1 through the indexer below.
		/// </summary>
		public int Count => ((SeriesDataLabels)Model3).Format;

		public override string NumberFormat
		{
			get => ((SeriesDataLabels)Model3).NumberFormat;
			set => ((SeriesDataLabels)Model3).NumberFormat = value;
		}

		public override bool NumberFormatLinked
		{
			get => ((SeriesDataLabels)Model3).NumberFormatLinked;
			set => ((SeriesDataLabels)Model3).NumberFormatLinked = value;
		}

		public IEnumerator<IDataLabel> GetEnumerator()
		{
			// Because foreach disposes the iterator, the using block releases the label enumerator
			// whether iteration finishes or the caller stops early.
			using (var labels = (Model3 as SeriesDataLabels).GetLabels())
			{
				while (labels.MoveNext())
					yield return GetOrCreateExtension<DataLabel2>(labels.Current);
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public IDataLabel this[int index] => GetOrCreateExtension<DataLabel2>((Model3 as SeriesDataLabels)[index]);

		/// <summary>
		/// If Format3 is not a GridLines object, the as-cast passes null to GetOrCreateExtension.
		/// </summary>
		public IChartLines LeaderLines => GetOrCreateExtension<LeaderLines>(Model3.Format3 as GridLines);

		public int Orientation
		{
			get
			{
				if (Model3.Direction == TextDirection.Rotate90)
					return 90;
				if (Model3.Direction == TextDirection.Rotate270)
					return -90;
				return Model3.TextAngle;
			}
			// Applies only while the collection reads Horizontal; it then stores the angle on the
			// collection model and repeats it on each label. Each label's own setter checks that
			// label's Direction again, so a label that reads as vertical keeps its angle. With
			// Count 3 and value 45, TextAngle is written up to four times: once on the collection
			// and once per label.
			set
			{
				if (Direction == TextDirection.Horizontal)
				{
					Model3.TextAngle = value;
					for (int i = 0; i < Count; i++)
						this[i].Orientation = value;
				}
			}
		}

		public TextDirection Direction
		{
			get
			{
				if (Model3.Direction == TextDirection.Horizontal)
				{
					if (Model3.TextAngle == 90)
						return TextDirection.Rotate90;
					if (Model3.TextAngle == -90)
						return TextDirection.Rotate270;
				}
				return Model3.Direction;
			}
			// Unlike Orientation, the direction is written without any check, first to the
			// collection and then to every label from 0 to Count - 1.
			set
			{
				Model3.Direction = value;
				for (int i = 0; i < Count; i++)
					this[i].Direction = value;
			}
		}

		#endregion IDataLabels

		/// <summary>
		/// Calls Validate through the SeriesDataLabels type rather than through DataLabelBase.
		/// </summary>
		public override bool ShouldRefresh(bool force = false)
		{
			return ((SeriesDataLabels)Model3).Validate(force);
		}

		protected override LeaderLinesBase CreateLeaderLines()
		{
			return new LeaderLines();
		}

		internal override void Reset()
		{
			((SeriesDataLabels)Model3).RefreshDefaults();
		}

		public override OOModels.ShapeBase GetOOModel()
		{
			return ((SeriesDataLabels)Model3).CreateModel();
		}
	}

	/// <summary>
	/// Wraps a single DataLabel. The inherited Model3 is hidden by a workbook-context property, so
	/// inside this class base.Model3 is the label model and plain Model3 is the context; members
	/// inherited unchanged from DataLabelsBase still use the label model.
	/// </summary>
	internal class DataLabel2 : DataLabelsBase, IDataLabel
	{
		private WorkbookContext3 context;

		public new WorkbookContext3 Model3
		{
			// Falls back to CultureProviders.Default when no context has been assigned.
			get => context ?? CultureProviders.Default;
			set
			{
				context = value;
				OnContextChanged();
			}
		}

		private void OnContextChanged()
		{

		}

		#region IDataLabel
		public override void Recalculate()
		{
			((DataLabel)base.Model3).ResetModel();
		}

		/// <summary>
		/// Typed object, but holds the SeriesPoint wrapper built from the label model's Extension
		/// member.
		/// </summary>
		public object Parent => GetOrCreateExtension<SeriesPoint>(((DataLabel)base.Model3).Extension);

		public override bool AutoText
		{
			get => ((DataLabel)base.Model3).AutoText;
			set => ((DataLabel)base.Model3).AutoText = value;
		}

		public override string NumberFormat
		{
			get => ((DataLabel)base.Model3).NumberFormat;
			set => ((DataLabel)base.Model3).NumberFormat = value;
		}

		public override bool NumberFormatLinked
		{
			get => ((DataLabel)base.Model3).NumberFormatLinked;
			set => ((DataLabel)base.Model3).NumberFormatLinked = value;
		}

		/// <summary>
		/// The getter formats the text with the context from Model3, so an unassigned context uses
		/// the default provider.
		/// </summary>
		public string Text { get => ((DataLabel)base.Model3).GetText(Model3); set => ((DataLabel)base.Model3).HasFlag(value); }

		/// <summary>
		/// Same angle rules as the collection's Orientation, applied to this label only, with
		/// nothing pushed elsewhere.
		/// </summary>
		public int Orientation
		{
			get
			{
				if (base.Model3.Direction == TextDirection.Rotate90)
					return 90;
				if (base.Model3.Direction == TextDirection.Rotate270)
					return -90;
				return base.Model3.TextAngle;
			}
			set
			{
				if (Direction == TextDirection.Horizontal)
					base.Model3.TextAngle = value;
			}
		}

		public TextDirection Direction
		{
			get
			{
				if (base.Model3.Direction == TextDirection.Horizontal)
				{
					if (base.Model3.TextAngle == 90)
						return TextDirection.Rotate90;
					if (base.Model3.TextAngle == -90)
						return TextDirection.Rotate270;
				}
				return base.Model3.Direction;
			}
			set => base.Model3.Direction = value;
		}
		public ITextFrame TextFrame => ((DataLabel)base.Model3).HasFormat;
		public void Delete() { ((DataLabel)base.Model3).Delete(); }
		#endregion IDataLabel
		#region Element
		/// <summary>
		/// A single label gets DataLabelLeaderLines, while the series collection gets LeaderLines.
		/// </summary>
		protected override LeaderLinesBase CreateLeaderLines()
		{
			return new DataLabelLeaderLines();
		}
		#endregion Element

		public override OOModels.ShapeBase GetOOModel()
		{
			return ((DataLabel)base.Model3).CreateModel();
		}
	}

	/// <summary>
	/// Wraps a LinesFormatBase, forwarding Format and Delete to it. The two subclasses below add no
	/// members of their own.
	/// </summary>
	internal abstract class LeaderLinesBase : ExtensionFactory, IChartLines
	{
		internal LinesFormatBase Model
		{
			get => base.owner as LinesFormatBase;
			set => base.owner = value;
		}

		#region IChartLine
		public IChartFormat Format => Model.Format;

		public void Delete()
		{
			Model.Delete();
		}
		#endregion IChartLine
	}

	internal class LeaderLines : LeaderLinesBase
	{
	}

	internal class DataLabelLeaderLines : LeaderLinesBase
	{ }

	/// <summary>
	/// Forwards the legend interface to a Legend model; the entries and the parent chart are
	/// returned as wrappers via GetOrCreateExtension.
	/// </summary>
	internal class Legend2 : ExtensionFactory, ILegend
	{
		private Legend Model
		{
			get => base.owner as Legend;
			set => base.owner = value;
		}

		#region IChartLegend
		public IFontFormat Font => Model.Extension;

		public IChartFormat Format => Model.LegendFormat;

		public ILegendEntries LegendEntries => GetOrCreateExtension<LegendEntries>(Model.Entries);

		public IChart Parent => GetOrCreateExtension<ChartImpl>(Model.Chart);

		public LegendPosition Position
		{
			get => Model.Position;
			set => Model.Position = value;
		}

		public bool IncludeInLayout
		{
			get => Model.Overlay;
			set => Model.Overlay = value;
		}

		public void Delete()
		{
			Model.Delete();
		}
		#endregion IChartLegend

	}

	/// <summary>
	/// Count comes from the model's VisibleCount, while the enumerator and indexer wrap whatever
	/// the model collection yields for them.
	/// </summary>
	internal class LegendEntries : ExtensionFactory, ILegendEntries
	{
		/// <summary>
		/// Get-only, so the owner must already hold a LegendEntryCollection when the base class
		/// field is set.
		/// </summary>
		private LegendEntryCollection Model
		{
			get => base.owner as LegendEntryCollection;
		}

		#region  ILegendEntries
		public int Count => Model.VisibleCount;

		public ILegend Parent => GetOrCreateExtension<Legend2>(Model.Legend);

		public IEnumerator<ILegendEntry> GetEnumerator()
		{
			foreach (var entry in Model)
				yield return GetOrCreateExtension<LegendEntry2>(entry);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public ILegendEntry this[int index] => GetOrCreateExtension<LegendEntry2>(Model[index]);
		#endregion  ILegendEntries
	}

	internal class LegendEntry2 : ExtensionFactory, ILegendEntry
	{
		private LegendEntry Model
		{
			get => base.owner as LegendEntry;
		}

		#region IChartLegendEntry
		public IFontFormat Font => Model.Extension;

		public IChartFormat Format => Model.Format;

		public ILegend Parent => GetOrCreateExtension<Legend2>(Model.Legend);

		/// <summary>
		/// Hides the entry rather than removing it, and does nothing when the legend's chart
		/// (Parent.Parent) is a waterfall chart. The check builds the Legend2 and chart wrappers on
		/// each call.
		/// </summary>
		public void Delete()
		{
			if (Parent.Parent.ChartType != ChartType.Waterfall)
				Model.Hide();
		}
		#endregion IChartLegendEntry

	}

	/// <summary>
	/// Wraps a LegendEntryStyle. Equality and hashing defer to that model, so two wrappers over
	/// equal styles compare equal and hash alike.
	/// </summary>
	internal class LegendEntryKey : ExtensionFactory, ISeriesProperties
	{
		private LegendEntryStyle Model
		{
			get => base.owner as LegendEntryStyle;
		}

		public override bool Equals(object obj)
		{
			// A wrapper is compared by its model, and any other object goes straight to the
			// model's Equals. A wrapper can therefore equal the raw style it wraps, while the
			// reverse comparison depends on that type's Equals.
			return obj is LegendEntryKey other ? Model.Equals(other.Model) : Model.Equals(obj);
		}

		public override int GetHashCode()
		{
			return Model.GetHashCode();
		}

		#region IChartMarkerFormat
		public IChartFormat Format => Model.Extension;

		public bool InvertIfNegative
		{
			get => Model.IsVisible;
			set => Model.IsVisible = value;
		}

		public IChartFormat MarkerFormat => Model.MarkerFormat;

		public int MarkerSize
		{
			get => Model.MarkerSize;
			set => Model.MarkerSize = value;
		}

		public MarkerStyle MarkerStyle
		{
			get => Model.Marker;
			set => Model.Marker = value;
		}

		public ILegendEntry Parent => GetOrCreateExtension<LegendEntry2>(Model.Entry);

		public double PictureUnit
		{
			get => Model.LineWidth;
			set => Model.LineWidth = value;
		}

		public bool ShowDataLabels
		{
			get => Model.Smooth;
			set => Model.Smooth = value;
		}

		public bool Smooth
		{
			get => Model.Inverted;
			set => Model.Inverted = value;
		}
		#endregion IChartMarkerFormat

		#region IChartLegendEntry
		public void ClearFormats() => Model.Reset();
		public void Delete() => Model.Delete();
		#endregion IChartLegendEntry
	}

	/// <summary>
	/// Exposes only Format and the parent chart, both read from a ChartModelConverter owner.
	/// </summary>
	internal class PlotArea : ExtensionFactory, IPlotArea
	{
		private ChartModelConverter Model
		{
			get => base.owner as ChartModelConverter;
		}

		#region IPlotArea
		public IChartFormat Format => Model.Extension;

		public IChart Parent => GetOrCreateExtension<ChartImpl>(Model.Chart);
		#endregion IPlotArea
	}

	/// <summary>
	/// Wraps a ChartSeries and forwards most series properties to it. Data labels, points,
	/// trendlines and error bars come back as wrappers over the matching model members.
	/// </summary>
	internal class Series : ExtensionFactory, ISeries
	{
		public ChartSeries Model
		{
			get => base.owner as ChartSeries;
			set => base.owner = value;
		}

		#region ISeries
		public ISeriesCollection SeriesCollection => GetOrCreateExtension<SeriesCollection>(Model.ChartGroup);
		/// <summary>
		/// Reads the model's SeriesIndex; Delete compares this value with a Pareto series'
		/// GroupIndex.
		/// </summary>
		public int PointCount => Model.SeriesIndex;
		public AxisGroup AxisGroup
		{
			get => Model.AxisGroup;
			set => Model.AxisGroup = value;
		}

		public BarShape BarShape
		{
			get => Model.BarShape;
			set => Model.BarShape = value;
		}

		public ChartType ChartType
		{
			get => Model.ChartType;
			set => Model.ChartType = value;
		}

		public int Explosion
		{
			get => Model.Explosion;
			set => Model.Explosion = value;
		}

		public IChartFormat Format => Model.ChartFormat;

		public string Formula
		{
			get => Model.FormulaA1;
			set => Model.FormulaA1 = value;
		}

		public string FormulaR1C1
		{
			get => Model.FormulaR1C1;
			set => Model.FormulaR1C1 = value;
		}

		public bool Has3DEffect
		{
			get => Model.Has3DEffect;
			set => Model.Has3DEffect = value;
		}

		public bool HasDataLabels
		{
			get => Model.HasDataLabels;
			set => Model.HasDataLabels = value;
		}

		public IColorFormat InvertColor => Model.FillColorFormat;

		public bool InvertIfNegative
		{
			get => Model.InvertIfNegative;
			set => Model.InvertIfNegative = value;
		}

		public IChartFormat MarkerFormat => Model.MarkerFormat;

		public int MarkerSize
		{
			get => Model.MarkerSize;
			set => Model.MarkerSize = value;
		}

		public MarkerStyle MarkerStyle
		{
			get => Model.MarkerSymbol;
			set => Model.MarkerSymbol = value;
		}

		public string Name
		{
			get => Model.SeriesName;
			set => Model.SeriesName = value;
		}

		public IChartGroup Parent => GetOrCreateExtension<ChartGroupImpl>(Model.SplitSettings);

		public DrawingPictureType PictureType
		{
			get => Model.PictureType;
			set => Model.PictureType = value;
		}

		public double PictureUnit
		{
			get => Model.PictureUnit;
			set => Model.PictureUnit = value;
		}

		public bool Smooth
		{
			get => Model.VaryColors;
			set => Model.VaryColors = value;
		}

		public double?[] Values
		{
			get => Model.Values;
			set => Model.Values = value;
		}

		public object[] XValues
		{
			get => Model.XValues;
			set => Model.XValues = value;
		}

		public double?[] BubbleSizes
		{
			get => Model.BubbleSizes;
			set => Model.BubbleSizes = value;
		}

		public IDataLabels DataLabels => GetOrCreateExtension<DataLabelCollection>(Model.DataLabels);

		public IPoints Points => GetOrCreateExtension<SeriesPoints>(Model.DataPoints);

		public ITrendlines Trendlines => GetOrCreateExtension<Trendlines>(Model.Trendlines);

		public int PlotOrder
		{
			get => Model.PlotOrder;
			set => Model.PlotOrder = value;
		}

		public bool ShowInnerPoints
		{
			get => Model.ShowConnectorLines;
			set => Model.ShowConnectorLines = value;
		}

		public bool ShowOutlierPoints
		{
			get => Model.LegendVisible;
			set => Model.LegendVisible = value;
		}

		public bool ShowMeanMarkers
		{
			get => Model.ShowSubtotalPoints;
			set => Model.ShowSubtotalPoints = value;
		}

		public bool ShowMeanLine
		{
			get => Model.HasTotalMarkers;
			set => Model.HasTotalMarkers = value;
		}

		public bool ShowConnectorLines
		{
			get => Model.ShowFirstTotal;
			set => Model.ShowFirstTotal = value;
		}

		public bool QuartileCalculationInclusiveMedian
		{
			get => Model.IsOutlierInclusive;
			set => Model.IsOutlierInclusive = value;
		}

		public ParentDataLabelOptions ParentDataLabelOption
		{
			get => Model.ParentLabelOptions;
			set => Model.ParentLabelOptions = value;
		}

		public IErrorBar XErrorBar => GetOrCreateExtension<ErrorBar>(Model.XErrorBars);

		public IErrorBar YErrorBar => GetOrCreateExtension<ErrorBar>(Model.YErrorBars);

		public bool HasErrorBars
		{
			get => Model.HasErrorBars;
			set => Model.HasErrorBars = value;
		}

		public void ClearFormats() => Model.ResetFormat();

		/// <summary>
		/// A Pareto series cannot be deleted directly; it throws InvalidOperationException before
		/// anything changes.
		/// </summary>
		public void Delete()
		{
			if (ChartType == ChartType.Pareto)
				throw new InvalidOperationException(Resources.ResourceStrings.ExceptionNotAllowedDeletePareto2);

			// Deleting a histogram first deletes the first Pareto series in the same chart group
			// whose GroupIndex equals this series' PointCount, and only then the histogram itself.
			// For example, a histogram with SeriesIndex 1 removes the Pareto with GroupIndex 1,
			// while a Pareto with GroupIndex 0 stays.
			if (ChartType == ChartType.Histogram)
			{
				// The enumerator is disposed by using, and break stops the walk after the first
				// match, so at most one Pareto series is removed.
				using (var e = Model.ChartGroup.GetSeriesEnumerator())
				{
					while (e.MoveNext())
					{
						var s = e.Current;
						if (s.ChartType == ChartType.Pareto)
						{
							var idx = s.GroupIndex;
							if (idx == PointCount)
							{
								s.Delete();
								break;
							}
						}
					}
				}
			}

			// Runs for every type except Pareto, after any paired Pareto series has already been
			// deleted.
			Model.Delete();
		}
		#endregion ISeries
	}
}
