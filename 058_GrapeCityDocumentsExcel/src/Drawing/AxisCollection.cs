/*
 * Holds the axes of one chart and copies axis settings from loaded chart models onto them. Axes
 * are added and removed by type and group, and each pair may appear only once, so `FindAxis`
 * returns at most one match. `ApplyAxes` runs `ApplyAxisGroup` for the primary group and then the
 * secondary group, and then applies the first connector binding to the primary series axis.
 * `ApplyCategoryAxes` takes a separate path: it sorts shape models into category and value models
 * and sends each to the matching primary or secondary axis. `RefreshAxes` clears each axis's model
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Drawing
{
    /// <summary>
    /// Ordered store of the chart's axes, kept in insertion order; lookups walk the list linearly.
    /// </summary>
    internal class AxisCollection : ChartObjectHolder, IEnumerable<ChartAxis>, System.Collections.IEnumerable
    {
        private readonly ChartObject chart;
        /// <summary>
        /// Exposes the backing list itself, so callers that change it skip the duplicate check and
        /// id assignment done in `Add`.
        /// </summary>
        public List<ChartAxis> Extension {
			get{
				return items;
			}
		}
		private readonly List<ChartAxis> items = new List<ChartAxis>();
        public AxisCollection(ChartObject doc)
        {
            this.chart = doc;
        }
        public ChartObject Chart => chart;
        public int Count => items.Count;
        /// <summary>
        /// Returns null when no axis has this type and group; the group defaults to primary.
        /// </summary>
        public ChartAxis GetAxis(AxisType type, AxisGroup group = AxisGroup.Primary)
        {
            return this.FindAxis(type, group);
        }
        public IEnumerator<ChartAxis> GetEnumerator()
        {
            return items.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }
        /// <summary>
        /// Returns the first axis whose type and group both match, or null. Since `Add` rejects
        /// duplicates, there is at most one match.
        /// </summary>
        private ChartAxis FindAxis(AxisType type, AxisGroup group)
        {
            foreach(ChartAxis current in this.items)
            {
                if(current.Type == type && current.Group == group)
                {
                    return current;
                }
            }
            return null;
        }
        /// <summary>
        /// Throws `InvalidOperationException` if an axis with the same type and group already
        /// exists. Otherwise it creates the axis with a fresh id and appends it.
        /// </summary>
        internal ChartAxis Add(AxisType type, AxisGroup axisGroup = AxisGroup.Primary)
        {
            foreach(ChartAxis current in this.items)
            {
                if(type == current.Type)
                {
                    if(axisGroup == current.Group)
                    {
                        throw new InvalidOperationException(ResourceStrings.ExceptionDrawingSameAxis2);
                    }
                }
            }
            ChartAxis axis = new ChartAxis(this, type, axisGroup);
            // The id is one more than the highest id in use at the time of adding. Ids are not
            // renumbered after a Remove.
            axis.Extension = this.items.Count == 0 ? 0u : (uint)this.items.Max(a => a.Extension) + 1;
            this.items.Add(axis);
            return axis;
        }
        /// <summary>
        /// Removes the first axis matching type and group and returns it, or returns null and
        /// leaves the list unchanged when none matches.
        /// </summary>
        internal ChartAxis Remove(AxisType type, AxisGroup group = AxisGroup.Primary)
        {
            ChartAxis axis = null;
            foreach(ChartAxis current in this.items)
            {
                if(current.Type == type && current.Group == group)
                {
                    axis = current;
                    break;
                }
            }
            if(axis != null)
            {
                this.items.Remove(axis);
                return axis;
            }
            return null;
        }
        /// <summary>
        /// Keeps only shape models marked as category whose `Fill2` is set; other model types are
        /// skipped.
        /// </summary>
        private List<SeriesFormatDetail> GetCategoryModels(List<SeriesFormatDetail> models)
        {
            List<SeriesFormatDetail> list = new List<SeriesFormatDetail>();
            foreach(SeriesFormatDetail current in models)
            {
                if(current.Visibility == AxisType2.Category)
                {
                    if(current is ShapeModel)
                    {
                        if(((ShapeModel)current).Fill2 != null)
                        {
                            list.Add(current);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Keeps only shape models marked as value whose `Line` is set.
        /// </summary>
        private List<SeriesFormatDetail> GetValueModels(List<SeriesFormatDetail> models)
        {
            List<SeriesFormatDetail> list = new List<SeriesFormatDetail>();
            foreach(SeriesFormatDetail current in models)
            {
                if(current.Visibility == AxisType2.Value)
                {
                    if(current is ShapeModel)
                    {
                        if(((ShapeModel)current).Line != null)
                        {
                            list.Add(current);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the index of the first connection of the first shape whose `Locks` is
        /// `paretoLine`, or null when there is none. That shape must have at least one connection.
        /// </summary>
        private uint? FindParetoLineId(List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData> models)
        {
            foreach(GrapeCity.Documents.Excel.Drawing.OOModels.ShapeData current in models)
            {
                if(current.Locks == ExtendedChartType.paretoLine)
                {
                    return new uint?(current.Connections[0].Index);
                }
            }
            return default(uint?);
        }
        /// <summary>
        /// Splits the value models between the primary and secondary value axes. A model whose
        /// `ZOrder` equals the pareto line's id goes to secondary; all others go to primary. When
        /// several qualify for the same side, the last one in the list wins. The primary category
        /// axis gets only the first category model.
        /// </summary>
        public void ApplyCategoryAxes(ObjectContainer container, WorkbookContext3 context)
        {
            List<SeriesFormatDetail> list = this.GetCategoryModels(container.Links);
            List<SeriesFormatDetail> list2 = this.GetValueModels(container.Links);
            uint? paretoId = this.FindParetoLineId(container.Palette.Shapes);
            ShapeModel primaryModel = null;
            ShapeModel secondaryModel = null;
            for(int i = 0; i < list2.Count; i++)
            {
                if(paretoId != null)
                {
                    uint? lineId = paretoId;
                    uint? zOrder = ((ShapeModel)list2[i]).ZOrder;
                    // Matches only when both values are non-null and equal. For example, with a
                    // pareto id of 5, models with `ZOrder` 3 and 5 become primary and secondary
                    // respectively, and a model with a null `ZOrder` stays primary.
                    if(lineId.GetValueOrDefault() == zOrder.GetValueOrDefault() && lineId != null == (zOrder != null))
                    {
                        secondaryModel = (list2[i] as ShapeModel);
                        continue;
                    }
                }
                primaryModel = (list2[i] as ShapeModel);
            }
            // Axes that do not exist are skipped silently; no axis is created here.
            if(list.Count > 0)
            {
                ChartAxis axis = this.FindAxis(AxisType.Category, AxisGroup.Primary);
                if(axis != null)
                {
                    axis.ApplyAxisData(list[0] as ShapeModel, context);
                }
            }
            if(list2.Count > 0)
            {
                if(primaryModel != null)
                {
                    ChartAxis axis2 = this.FindAxis(AxisType.Value, AxisGroup.Primary);
                    if(axis2 != null)
                    {
                        axis2.ApplyAxisData(primaryModel, context);
                    }
                }
                if(secondaryModel != null)
                {
                    ChartAxis axis3 = this.FindAxis(AxisType.Value, AxisGroup.Secondary);
                    if(axis3 != null)
                    {
                        axis3.ApplyAxisData(secondaryModel, context);
                    }
                }
            }
        }
        /// <summary>
        /// Applies the primary group before the secondary one. The series axis is set only from the
        /// first connector binding, and only when the array is non-empty and a primary series axis
        /// exists.
        /// </summary>
        public void ApplyAxes(ObjectContainer container, WorkbookContext3 context)
        {
            this.ApplyAxisGroup(container, AxisGroup.Primary, context);
            this.ApplyAxisGroup(container, AxisGroup.Secondary, context);
            if(container.ConnectorBindings != null && container.ConnectorBindings.Length != 0)
            {
                ChartAxis axis = this.FindAxis(AxisType.SeriesAxis, AxisGroup.Primary);
                if(axis != null)
                {
                    axis.Apply(container.ConnectorBindings[0], context);
                }
            }
        }
        /// <summary>
        /// Selects up to three models of different kinds whose `BaseExtensions.Count` appears in
        /// both the group's axis ids and the chart's series ids. Each model found is applied to the
        /// group's category axis and then looks up a cross model. Because the lookups run in the
        /// order category, value, secondary, a later match replaces `crossModel` from an earlier
        /// one. The cross model then sets the category axis's crossing and between-categories flag,
        /// and is applied to the value axis.
        /// </summary>
        internal void ApplyAxisGroup(ObjectContainer container, AxisGroup group, WorkbookContext3 context)
        {
            List<int> axisIds = ChartTypeHelper.GetAxisIdsForGroup(container, group);
            List<int> seriesIds = ChartTypeHelper.GetSeriesIds(container);
            SeriesDetailExtended categoryModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is SeriesDetailExtended && axisIds.Contains (x.BaseExtensions.Count) && seriesIds.Contains (x.BaseExtensions.Count)))
            as SeriesDetailExtended;
            ChartBinding valueModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is ChartBinding && axisIds.Contains (x.BaseExtensions.Count) && seriesIds.Contains (x.BaseExtensions.Count))) 
            as ChartBinding;
            ShapeBinding secondaryModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is ShapeBinding && axisIds.Contains (x.BaseExtensions.Count) && seriesIds.Contains (x.BaseExtensions.Count)))
            as ShapeBinding;
            ChartBinding crossModel = null;
            ChartAxis axis = this.FindAxis(AxisType.Category, group);
            if(categoryModel != null)
            {
                if(axis != null)
                {
                    axis.Apply(categoryModel, context);
                }
                crossModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is ChartBinding && x.BaseExtensions.Count == categoryModel.Extensions.Count)) as ChartBinding;
            }
            if(valueModel != null)
            {
                // A value-kind model is applied to the category axis only when that axis uses a
                // value scale.
                if(axis != null && axis.EffectiveCategoryType == CategoryType.ValueScale)
                {
                    axis.Apply(valueModel, context);
                }
                crossModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is ChartBinding && x.BaseExtensions.Count == valueModel.Extensions.Count)) as ChartBinding;
            }
            if(secondaryModel != null)
            {
                if(axis != null)
                {
                    axis.Apply(secondaryModel, context);
                }
                crossModel = container.Links.Find(new Predicate<SeriesFormatDetail>((SeriesFormatDetail x) => (object)x is ChartBinding && x.BaseExtensions.Count == secondaryModel.Extensions.Count)) as ChartBinding;
            }
            if(crossModel != null)
            {
                if(axis != null)
                {
                    // An explicit crossing position takes precedence; a numeric crossing value is
                    // used only when no position is present.
                    if(crossModel.Crosses != null)
                    {
                        axis.CrossesPosition = ChartTypeHelper.FromModelAxisCrosses(crossModel.Crosses.Crosses);
                    }
                    else if(crossModel.Appearance != null)
                    {
                        axis.CrossesValue = crossModel.Appearance.Number;
                    }
                    if(crossModel.Series != null)
                    {
                        // A value of 0 turns AxisBetweenCategories on, and any other value turns it
                        // off.
                        if((int)crossModel.Series.Alignment == 0)
                        {
                            axis.AxisBetweenCategories = true;
                        }
                        else
                        {
                            axis.AxisBetweenCategories = false;
                        }
                    }
                }
                // The value axis takes its crossing from the selected models in the order
                // category, secondary, value. This order differs from the one used to pick
                // `crossModel` above.
                ChartAxis axis2 = this.FindAxis(AxisType.Value, group);
                if(axis2 != null)
                {
                    axis2.Apply(crossModel, context);
                    CrossesValue axisTitle = null;
                    DoubleValue axisTitle2 = null;
                    if(categoryModel != null)
                    {
                        axisTitle = categoryModel.Crosses;
                        axisTitle2 = categoryModel.Appearance;
                    }
                    else if(secondaryModel != null)
                    {
                        axisTitle = secondaryModel.Crosses;
                        axisTitle2 = secondaryModel.Appearance;
                    }
                    else if(valueModel != null)
                    {
                        axisTitle = valueModel.Crosses;
                        axisTitle2 = valueModel.Appearance;
                    }
                    // A crossing position, once set, ends the method, so a numeric crossing value
                    // from the same model is ignored.
                    if(axisTitle != null)
                    {
                        axis2.CrossesPosition = ChartTypeHelper.FromModelAxisCrosses(axisTitle.Crosses);
                        return;
                    }
                    if(axisTitle2 != null)
                    {
                        axis2.CrossesValue = axisTitle2.Number;
                    }
                }
            }
        }
        /// <summary>
        /// Clears each axis's model cache so later reads rebuild from current state. No axis is
        /// added or removed.
        /// </summary>
        internal void RefreshAxes()
        {
            foreach(ChartAxis current in this.items)
            {
                current.ClearModelCache();
            }
        }
    }
}
