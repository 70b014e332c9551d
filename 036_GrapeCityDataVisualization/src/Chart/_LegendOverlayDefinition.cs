/*
 * Describes an overlay legend using only the plot definition and legend type given at
 * construction. Every other property is fixed to an empty visual type or to null. All setters are
 * private and only the constructor uses them, so values never change afterwards. equalsWith
 * returns false even for the same instance, and queryInterface returns null for every name.
 */
using GrapeCity.DataVisualization.TypeScript;
using System;

using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    #region _LegendDefinition

    public class _LegendOverlayDefinition : ILegendDefinition, IEquatable<ILegendDefinition>, IQueryInterface
    {
        private IPlotDefinition _plotDefinitionValue;
        private LegendType _legendTypeValue;
        private string _legendVisualTypeValue;
        private string _labelValue;
        private string _formatValue;
        private ILegendDataModelBuilder _legendDataModelBuilderValue;
        private ISortDefinition _sortDefinitionValue;

        public IPlotDefinition _plotDefinition
        {
            get
            {
                return this._plotDefinitionValue;
            }
            private set
            {
                this._plotDefinitionValue = value;
            }
        }

        public LegendType _legendType
        {
            get
            {
                return this._legendTypeValue;
            }
            private set
            {
                this._legendTypeValue = value;
            }
        }

        public string _legendVisualType
        {
            get
            {
                return this._legendVisualTypeValue;
            }
            private set
            {
                this._legendVisualTypeValue = value;
            }
        }

        public string _label
        {
            get
            {
                return this._labelValue;
            }
            private set
            {
                this._labelValue = value;
            }
        }

        public string _format
        {
            get
            {
                return this._formatValue;
            }
            private set
            {
                this._formatValue = value;
            }
        }

        public ILegendDataModelBuilder _legendDataModelBuilder
        {
            get
            {
                return this._legendDataModelBuilderValue;
            }
            private set
            {
                this._legendDataModelBuilderValue = value;
            }
        }

        public ISortDefinition _sortDefinition
        {
            get
            {
                return this._sortDefinitionValue;
            }
            private set
            {
                this._sortDefinitionValue = value;
            }
        }

        /// <summary>
        /// Overlay definitions carry no label, format, sort definition or data model builder.
        /// </summary>
        public _LegendOverlayDefinition(IPlotDefinition plotDefinition, LegendType legendType)
        {
            this._plotDefinition = plotDefinition;
            this._legendType = legendType;
            // The visual type is an empty string rather than null, unlike the remaining optional
            // properties.
            this._legendVisualType = "";
            this._legendDataModelBuilder = null;
            this._sortDefinition = null;
            this._format = null;
            this._label = null;
        }

        /// <summary>
        /// Always false, so any comparison relying on this method finds no match, even against
        /// itself.
        /// </summary>
        public bool equalsWith(ILegendDefinition other)
        {
            return false;
        }

        /// <summary>
        /// No interface is exposed under any name.
        /// </summary>
        public IQueryInterface queryInterface(string name)
        {
            return null;
        }
    }

    #endregion
}
