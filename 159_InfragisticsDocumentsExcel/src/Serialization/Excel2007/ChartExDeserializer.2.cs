/*
 * Handlers for ChartEx XML elements turn each element into a DML object and attach it to a parent
 * object fetched from the part manager with Get. They cover series data and axis ids, series
 * layout properties, value colors and their positions, data labels, binning and geography. Most
 * handlers cast the incoming manager to ObjectModelChartExPartManager, look up the expected
 * parent, and return without effect when none is found. Handlers for elements with children of
 * their own pass the new object to Push, which gives later handlers in this file a parent to
 * fetch, while leaf handlers only read attributes and assign. Elements that may sit under several
 * parent types go through SerializationUtils.GetISupportSetPropertyImpl and a property id instead
 * of a typed assignment.
 */
#region Using directives

using System;

using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.Excel.Serialization.XLSX.DML.ChartEx;

using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;

#endregion

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
    internal partial class ChartExDeserializer
    {
        #region Series

        /// <summary>
        /// Reads the element's unsigned value through CT_DataId.Read and wraps it in a new
        /// CT_DataId on the current series. DataId is a single property, so a second dataId under
        /// the same series replaces the first.
        /// </summary>
        public static void LoadDataId(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_Series chartExSeries = Get<CT_Series>(managerChartEx, true);
            if (chartExSeries == null)
                return;

            uint val;
            CT_DataId.Read(managerChartEx, out val);

            CT_DataId dataId = new CT_DataId()
            {
                Val = val,
            };

            chartExSeries.DataId = dataId;
        }

        /// <summary>
        /// Creates an empty CT_SeriesLayoutProperties on the series. Pushing it gives
        /// LoadParentLabelLayout, LoadBinning, LoadGeography and the other layout handlers below a
        /// CT_SeriesLayoutProperties to find with Get.
        /// </summary>
        public static void LoadLayoutPr(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_Series chartExSeries = Get<CT_Series>(managerChartEx, true);
            if (chartExSeries == null)
                return;

            CT_SeriesLayoutProperties sLProps = new CT_SeriesLayoutProperties();
            chartExSeries.LayoutPr = sLProps;
            Push(managerChartEx, sLProps);
        }

        #endregion //Series

        #region Series

        /// <summary>
        /// Unlike DataId, axis ids accumulate. Each axisId element appends one ST_AxisId to the
        /// series' AxisIds list, so two such elements give a list of two in document order.
        /// </summary>
        public static void LoadAxisId(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_Series chartExSeries = Get<CT_Series>(managerChartEx, true);
            if (chartExSeries == null)
                return;

            ST_AxisId axisId = ST_AxisId.Read(managerChartEx);
            chartExSeries.AxisIds.Add(axisId);
        }

        #endregion //Series

        #region CT_ValueColors

        /// <summary>
        /// Min, mid and max colors share one pattern. An empty CT_SolidColorFillProperties goes
        /// into the matching slot of the current CT_ValueColors and is pushed, so the color content
        /// nested in the element has a parent to attach to instead of being read here.
        /// </summary>
        public static void LoadMinColor(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColors colors = Get<CT_ValueColors>(managerChartEx, true);
            if (colors == null)
                return;

            CT_SolidColorFillProperties solidColorFill = new CT_SolidColorFillProperties();
            colors.MinColor = solidColorFill;

            Push(managerChartEx, solidColorFill);
        }

        /// <summary>
        /// Same as LoadMinColor, but fills the MidColor slot, replacing any earlier one.
        /// </summary>
        public static void LoadMidColor(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColors colors = Get<CT_ValueColors>(managerChartEx, true);
            if (colors == null)
                return;

            CT_SolidColorFillProperties solidColorFill = new CT_SolidColorFillProperties();
            colors.MidColor = solidColorFill;

            Push(managerChartEx, solidColorFill);
        }

        /// <summary>
        /// Same as LoadMinColor, but fills the MaxColor slot.
        /// </summary>
        public static void LoadMaxColor(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColors colors = Get<CT_ValueColors>(managerChartEx, true);
            if (colors == null)
                return;

            CT_SolidColorFillProperties solidColorFill = new CT_SolidColorFillProperties();
            colors.MaxColor = solidColorFill;

            Push(managerChartEx, solidColorFill);
        }

        #endregion //CT_ValueColors

        #region CT_ValueColorsPositions

        /// <summary>
        /// Min and max both use CT_ValueColorEndPosition, while mid uses
        /// CT_ValueColorMiddlePosition. The pushed object is the host that LoadNumber and
        /// LoadPercent look for, and end positions are also what LoadExtremeValue fetches.
        /// </summary>
        public static void LoadMin(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColorPositions colorPos = Get<CT_ValueColorPositions>(managerChartEx, true);
            if (colorPos == null)
                return;

            CT_ValueColorEndPosition endPos = new CT_ValueColorEndPosition();
            colorPos.Min = endPos;

            Push(managerChartEx, endPos);
        }

        public static void LoadMid(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColorPositions colorPos = Get<CT_ValueColorPositions>(managerChartEx, true);
            if (colorPos == null)
                return;

            CT_ValueColorMiddlePosition midPos = new CT_ValueColorMiddlePosition();
            colorPos.Mid = midPos;

            Push(managerChartEx, midPos);
        }

        public static void LoadMax(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColorPositions colorPos = Get<CT_ValueColorPositions>(managerChartEx, true);
            if (colorPos == null)
                return;

            CT_ValueColorEndPosition endPos = new CT_ValueColorEndPosition();
            colorPos.Max = endPos;

            Push(managerChartEx, endPos);
        }

        #endregion //CT_ValueColorsPositions

        #region CT_ValueColorEndPosition

        /// <summary>
        /// The new CT_ExtremeValueColorPosition is assigned but not pushed, so no handler in this
        /// file places anything under it.
        /// </summary>
        public static void LoadExtremeValue(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_ValueColorEndPosition endPos = Get<CT_ValueColorEndPosition>(managerChartEx, true);
            if (endPos == null)
                return;

            CT_ExtremeValueColorPosition extremePos = new CT_ExtremeValueColorPosition();
            endPos.ExtremeValue = extremePos;
        }

        #endregion //CT_ValueColorEndPosition

        #region CT_ValueColorMiddlePosition

        /// <summary>
        /// Number positions can sit under either an end or a middle position, so the host is
        /// resolved through ISupportSetProperty over both types instead of a typed Get. The value
        /// is read before the host lookup and is dropped when no host is found. Both host kinds
        /// receive the CT_ValueColorEndPosition_Number property id.
        /// </summary>
        public static void LoadNumber(XmlPartManagerBase partManager)
        {
            Type[] hostTypes = { typeof(CT_ValueColorEndPosition), typeof(CT_ValueColorMiddlePosition) };
            double propVal;
            CT_NumberColorPosition.Read(partManager as ObjectModelChartExPartManager, out propVal);
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_NumberColorPosition numPos = new CT_NumberColorPosition()
            {
                Val = propVal,
            };

            ISupportSetProperty setPropertyHost = SerializationUtils.GetISupportSetPropertyImpl(managerChartEx, hostTypes, false);
            if (setPropertyHost != null)
                setPropertyHost.SetProperty(ElementPropertyIds.CT_ValueColorEndPosition_Number, numPos);
        }

        #endregion //CT_ValueColorMiddlePosition

        #region CT_ValueColorEndPosition

        /// <summary>
        /// Mirrors LoadNumber with a CT_PercentageColorPosition. The double from Read goes into
        /// Val, and the result reaches whichever of the two host types is found under the
        /// CT_ValueColorEndPosition_Percentage id.
        /// </summary>
        public static void LoadPercent(XmlPartManagerBase partManager)
        {
            Type[] hostTypes = { typeof(CT_ValueColorEndPosition), typeof(CT_ValueColorMiddlePosition) };
            double propVal;
            CT_PercentageColorPosition.Read(partManager as ObjectModelChartExPartManager, out propVal);
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_PercentageColorPosition percPos = new CT_PercentageColorPosition()
            {
                Val = propVal,
            };

            ISupportSetProperty setPropertyHost = SerializationUtils.GetISupportSetPropertyImpl(managerChartEx, hostTypes, false);
            if (setPropertyHost != null)
                setPropertyHost.SetProperty(ElementPropertyIds.CT_ValueColorEndPosition_Percentage, percPos);
        }

        #endregion //CT_ValueColorEndPosition

        #region CT_DataLabels

        /// <summary>
        /// A number format can belong to a data-label collection, a single data label or an axis,
        /// and all three receive it through the one CT_AxisValue_NumberFormat id. SourceLinked is a
        /// nullable bool, which keeps an absent attribute distinct from an explicit false.
        /// </summary>
        public static void LoadNumFmt(XmlPartManagerBase partManager)
        {
            Type[] hostTypes = { typeof(CT_DataLabels), typeof(CT_DataLabel), typeof(CT_Axis) };
            string fmtCode;
            bool? srcLinked;
            CT_NumberFormat.Read(partManager as ObjectModelChartExPartManager, out fmtCode, out srcLinked);
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_NumberFormat numFmt = new CT_NumberFormat()
            {
                FormatCode = fmtCode,
                SourceLinked = srcLinked
            };

            ISupportSetProperty setPropertyHost = SerializationUtils.GetISupportSetPropertyImpl(managerChartEx, hostTypes, false);
            if (setPropertyHost != null)
                setPropertyHost.SetProperty(ElementPropertyIds.CT_AxisValue_NumberFormat, numFmt);
        }

        /// <summary>
        /// The same visibility element serves two contexts, chosen by which parent is found first.
        /// A CT_SeriesLayoutProperties, looked up with false unlike the other lookups here, takes a
        /// CT_SeriesElementVisibilities and ends the method. Otherwise a data label or data-label
        /// collection gets a CT_DataLabelVisibilities with three nullable flags.
        /// </summary>
        public static void LoadVisibility(XmlPartManagerBase partManager)
        {
            Type[] hostTypes = { typeof(CT_DataLabels), typeof(CT_DataLabel) };
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, false);
            if (sLProps != null)
            {
                CT_SeriesElementVisibilities visib = CT_SeriesElementVisibilities.Read(managerChartEx);
                sLProps.Visibility = visib;
                // Returning here keeps the element from also being read as data-label visibility.
                return;
            }

            ISupportSetProperty setPropertyHost = SerializationUtils.GetISupportSetPropertyImpl(managerChartEx, hostTypes, false);
            // With neither kind of parent present, the element is ignored and nothing is read.
            if (setPropertyHost == null)
                return;

            bool? srsName;
            bool? catName;
            bool? val;
            CT_DataLabelVisibilities.Read(managerChartEx, out srsName, out catName, out val);
            CT_DataLabelVisibilities visibility = new CT_DataLabelVisibilities()
            {
                Value = val,
                CategoryName = catName,
                SeriesName = srsName,
            };
            setPropertyHost.SetProperty(ElementPropertyIds.CT_DataLabel_Visibility, visibility);
        }

        public static void LoadSeparator(XmlPartManagerBase partManager)
        {
            Type[] hostTypes = { typeof(CT_DataLabels), typeof(CT_DataLabel) };
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            // The separator is the element's text content, not an attribute. It is taken as-is
            // from CurrentElementValue and passed to either data-label host.
            string separator = partManager.XmlReadManager.CurrentElementValue;
            ISupportSetProperty setPropertyHost = SerializationUtils.GetISupportSetPropertyImpl(managerChartEx, hostTypes, false);
            if (setPropertyHost != null)
                setPropertyHost.SetProperty(ElementPropertyIds.CT_DataLabel_Separator, separator);
        }

        /// <summary>
        /// Each dataLabel element appends one CT_DataLabel, with its index and optional position,
        /// to the collection's DataLabels list. It is then pushed so nested numFmt, visibility and
        /// separator elements can target this single label rather than the whole collection.
        /// </summary>
        public static void LoadDataLabel(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_DataLabels dataLabels = Get<CT_DataLabels>(managerChartEx, true);
            if (dataLabels == null)
                return;

            uint idx;
            ST_DataLabelPos? dLabelPos;
            CT_DataLabel.Read(managerChartEx, out idx, out dLabelPos);

            CT_DataLabel dataLabel = new CT_DataLabel()
            {
                Idx = idx,
                Pos = dLabelPos,
            };
            
            dataLabels.DataLabels.Add(dataLabel);
            Push(managerChartEx, dataLabel);
        }

        /// <summary>
        /// Hidden labels record only an index and are appended to HiddenDataLabels without being
        /// pushed. The index is read before the parent check, so with no CT_DataLabels parent the
        /// read still happens and the result is discarded.
        /// </summary>
        public static void LoadDataLabelHidden(XmlPartManagerBase partManager)
        {
            uint idx;
            CT_DataLabelHidden.Read(partManager as ObjectModelChartExPartManager, out idx);
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_DataLabelHidden hidden = new CT_DataLabelHidden()
            {
                Idx = idx,
            };
            CT_DataLabels dataLabels = Get<CT_DataLabels>(managerChartEx, true);
            if (dataLabels == null)
                return;
            dataLabels.HiddenDataLabels.Add(hidden);
        }

        #endregion //CT_DataLabels

        #region CT_SeriesLayoutProperties

        /// <summary>
        /// Parent and region label layouts each read one enum value into a wrapper object, which
        /// replaces any earlier one on the layout properties.
        /// </summary>
        public static void LoadParentLabelLayout(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            ST_ParentLabelLayout parentLabelLayout;
            CT_ParentLabelLayout.Read(managerChartEx, out parentLabelLayout);
            
            CT_ParentLabelLayout parentLabel = new CT_ParentLabelLayout()
            {
                Val = parentLabelLayout,
            };

            sLProps.ParentLabelLayout = parentLabel;
        }

        /// <summary>
        /// Same shape as LoadParentLabelLayout, using the region enum and the RegionLabelLayout
        /// slot.
        /// </summary>
        public static void LoadRegionLabelLayout(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            ST_RegionLabelLayout regionLabelLayout;
            CT_RegionLabelLayout.Read(managerChartEx, out regionLabelLayout);
            
            CT_RegionLabelLayout regionLabel = new CT_RegionLabelLayout()
            {
                Val = regionLabelLayout,
            };

            sLProps.RegionLabelLayout = regionLabel;
        }

        /// <summary>
        /// Aggregation carries no data here. An empty CT_Aggregation is assigned and nothing is
        /// read or pushed, so only its presence is recorded.
        /// </summary>
        public static void LoadAggregation(XmlPartManagerBase partManager)
        {
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(partManager as ObjectModelChartExPartManager, true);
            if (sLProps == null)
                return;

            CT_Aggregation agg = new CT_Aggregation();
            sLProps.Aggregation = agg;
        }

        /// <summary>
        /// CT_Binning.Read builds the binning object from the element itself. Pushing it is what
        /// lets LoadBinSize and LoadBinCount find it with Get.
        /// </summary>
        public static void LoadBinning(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            CT_Binning bin = CT_Binning.Read(managerChartEx);
            sLProps.Binning = bin;

            Push(managerChartEx, bin);
        }

        /// <summary>
        /// Geography follows the binning pattern: the element is read through CT_Geography.Read,
        /// then pushed so LoadGeoCache can attach its cache.
        /// </summary>
        public static void LoadGeography(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            CT_Geography geo = CT_Geography.Read(managerChartEx);
            sLProps.Geography = geo;

            Push(managerChartEx, geo);
        }

        /// <summary>
        /// The quartile method is nullable, so a statistics element without one still produces a
        /// CT_Statistics whose QuartileMethod is null.
        /// </summary>
        public static void LoadStatistics(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            ST_QuartileMethod? quartileMethod;
            CT_Statistics.Read(managerChartEx, out quartileMethod);

            CT_Statistics statistics = new CT_Statistics()
            {
                QuartileMethod = quartileMethod,
            };

            sLProps.Statistics = statistics;
        }

        /// <summary>
        /// Subtotals start empty and are pushed so their child elements have a parent to attach to.
        /// </summary>
        public static void LoadSubtotals(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_SeriesLayoutProperties sLProps = Get<CT_SeriesLayoutProperties>(managerChartEx, true);
            if (sLProps == null)
                return;

            CT_Subtotals subtotals = new CT_Subtotals();
            sLProps.Subtotals = subtotals;

            Push(managerChartEx, subtotals);
        }

        #endregion //CT_SeriesLayoutProperties

        #region CT_Binning

        /// <summary>
        /// BinSize is set only when ReadBinSize yields a value. On null, any existing BinSize is
        /// left untouched. For example, a read of 2.5 becomes a CT_Double with Val 2.5.
        /// </summary>
        public static void LoadBinSize(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_Binning binning = Get<CT_Binning>(managerChartEx, true);
            if (binning == null)
                return;

            double? binSize = null;
            CT_Binning.ReadBinSize(managerChartEx, out binSize);
            if (binSize != null)
                binning.BinSize = new CT_Double() { Val = (double)binSize };
        }

        #endregion //CT_Binning

        #region LoadBinCount

        /// <summary>
        /// Same rule as LoadBinSize, with an unsigned count. A read of 10 gives a CT_UnsignedInt
        /// with Val 10, and null leaves BinCount unchanged.
        /// </summary>
        public static void LoadBinCount(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            CT_Binning binning = Get<CT_Binning>(managerChartEx, true);
            if (binning == null)
                return;

            uint? binCount = null;
            CT_Binning.ReadBinCount(managerChartEx, out binCount);
            if (binCount != null)
                binning.BinCount = new CT_UnsignedInt() { Val = (uint)binCount };
        }

        #endregion //LoadBinCount

        #region CT_Geography

        /// <summary>
        /// The provider is read and the CT_GeoCache built before the CT_Geography lookup, so with
        /// no geography parent the object is created and then dropped. Otherwise it is assigned and
        /// pushed for its nested content.
        /// </summary>
        public static void LoadGeoCache(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager managerChartEx = partManager as ObjectModelChartExPartManager;
            string provider;
            CT_GeoCache.Read(managerChartEx, out provider);
            CT_GeoCache geoCache = new CT_GeoCache()
            {
                Provider = provider,
            };

            CT_Geography geo = Get<CT_Geography>(managerChartEx, true);
            if (geo == null)
                return;

            geo.GeoCache = geoCache;
            Push(managerChartEx, geoCache);
        }
       #endregion //CT_Geography
    }
}
