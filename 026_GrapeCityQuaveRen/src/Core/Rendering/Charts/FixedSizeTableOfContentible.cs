/*
 * Turns page report model definitions for band layouts, cover flow, play axes, sliders, label data
 * and table cells into the rendering interfaces, copying scalar settings and converting nested
 * definitions into the matching types here. Starting from the band options, BandLayout builds a
 * CoverFlow2, a PlayAxisInfo and a RenderedTabStrip. CoverFlow2 builds a NavigationEntry and a
 * SliderInfo, and each SliderInfo builds a LabelDataItem. The context and data scope are passed
 * down only to the parts that need them, where NavigationEntry asks the context to create its
 * report item. The second constructors take parts that are already built, so a caller can assemble
 * the same tree without a model.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class BandLayout : IBandLayoutOptions
    {
        /// <summary>
        /// Row and column counts are copied as ints and the nested parts are wrapped at once, so a
        /// null CoverFlow or PlayAxis in the options makes the nested constructor throw a
        /// NullReferenceException.
        /// </summary>
        public BandLayout(IReportRenderingContext context, BandLayoutOptions bandLayoutOptions, IDataScopeInternal dataScope)
        {
            RowCount = bandLayoutOptions.RowCount;
            ColumnCount = bandLayoutOptions.ColumnCount;
            CoverFlow = new CoverFlow2(context, bandLayoutOptions.CoverFlow, dataScope);
            PlayAxis = new PlayAxisInfo(bandLayoutOptions.PlayAxis);
            TabStrip = new RenderedTabStrip(context, bandLayoutOptions.TabStrip, dataScope);
        }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }

        public ICoverFlow CoverFlow { get; private set; }

        public IPlayAxis PlayAxis { get; private set; }

        public ITabStrip TabStrip { get; private set; }
    }

    internal sealed class CellContent : ICellContents
    {
        /// <summary>
        /// Only the spans come from the model cell; the report item is not built from cellContents
        /// but supplied by the caller.
        /// </summary>
        public CellContent(CellContents cellContents, IReportItem reportItem)
        {
            ColSpan = cellContents.ColSpan;
            RowSpan = cellContents.RowSpan;
            ReportItem = reportItem;
        }

        public int ColSpan { get; private set; }

        public int RowSpan { get; private set; }

        public IReportItem ReportItem { get; private set; }
    }

    internal class CoverFlow2 : ICoverFlow
    {
        public CoverFlow2(IReportRenderingContext context, PageReportModel.CoverFlow coverFlow, IDataScopeInternal dataScope)
        {
            // Only the navigation entry needs the context and scope, because it creates a report
            // item; the slider is built from its model alone.
            NavigationItem = new NavigationEntry(context, coverFlow.NavigationItem, dataScope);
            Slider = new SliderInfo(coverFlow.Slider);
        }

        public CoverFlow2(INavigationItem navigationItem, ISlider slider)
        {
            NavigationItem = navigationItem;
            Slider = slider;
        }

        public INavigationItem NavigationItem { get; private set; }

        public ISlider Slider { get; private set; }
    }

    internal class LabelDataItem : ILabelData
    {
        public LabelDataItem(LabelData labelData)
        {
            DataSetName = labelData.DataSetName;
            Key = labelData.Key;
            Label = labelData.Label;
        }

        public LabelDataItem(string dataSetName, string key, string label)
        {
            DataSetName = dataSetName;
            Key = key;
            Label = label;
        }

        public string DataSetName { get; private set; }

        public string Key { get; private set; }

        public string Label { get; private set; }
    }

    internal class NavigationEntry : INavigationItem
    {
        /// <summary>
        /// The reference string is copied as is, while the item definition becomes a report item
        /// created by the context in the given data scope.
        /// </summary>
        public NavigationEntry(IReportRenderingContext context, PageReportModel.NavigationItem navigationItem, IDataScopeInternal dataScope)
        {
            ReportItemReference = navigationItem.ReportItemReference;
            ReportItem = context.CreateReportItem(navigationItem.ReportItem, dataScope);
        }

        public NavigationEntry(string reportItemReference, IReportItem reportItem)
        {
            ReportItemReference = reportItemReference;
            ReportItem = reportItem;
        }

        /// <summary>
        /// Unlike the other types here, both properties have public setters, so the reference and
        /// item can be replaced after construction.
        /// </summary>
        public string ReportItemReference { get; set; }

        public IReportItem ReportItem { get; set; }
    }

    internal class PlayAxisInfo : IPlayAxis
    {
        public PlayAxisInfo(PageReportModel.PlayAxis playAxis)
        {
            Slider = new SliderInfo(playAxis.Slider);
            DockingOption = playAxis.DockingOption;
        }

        public PlayAxisInfo(ISlider slider, string dockingOption)
        {
            Slider = slider;
            DockingOption = dockingOption;
        }

        public ISlider Slider { get; private set; }

        public string DockingOption { get; private set; }
    }

    internal class SliderInfo : ISlider
    {
        public SliderInfo(PageReportModel.Slider slider)
        {
            Hidden = slider.Hidden;
            // A null LabelData on the slider makes LabelDataItem's constructor throw when it reads
            // DataSetName.
            LabelData = new LabelDataItem(slider.LabelData);
        }

        public SliderInfo(bool hidden, ILabelData labelData)
        {
            Hidden = hidden;
            LabelData = labelData;
        }

        public bool Hidden { get; private set; }

        public ILabelData LabelData { get; private set; }
    }
}
