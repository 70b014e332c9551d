/*
 * Carries the Cartesian category, detail and value encodings between the build steps, alongside
 * the slots of the shared base context. Each property is a plain read-write slot with no checks.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public class _CartesianEncodingsDefinitionContext : _EncodingsDefinitionContext, ICartesianEncodingsDefinitionContext
    {
        /// <summary>
        /// Starts as null and stays null when the category option names no field or gives no field
        /// definitions.
        /// </summary>
        ICartesianCategoryEncodingDefinition __categoryEncodingDefinition = null;

        public ICartesianCategoryEncodingDefinition _categoryEncodingDefinition {
            get {
                return this.__categoryEncodingDefinition;
            }
            set {
                this.__categoryEncodingDefinition = value;
            }
        }

        List<IDetailEncodingDefinition> __detailEncodingDefinitions = null;

        public List<IDetailEncodingDefinition> _detailEncodingDefinitions {
            get {
                return this.__detailEncodingDefinitions;
            }
            set {
                this.__detailEncodingDefinitions = value;
            }
        }

        List<IValueEncodingDefinition> __valueEncodingDefinitions = null;

        public List<IValueEncodingDefinition> _valueEncodingDefinitions {
            get {
                return this.__valueEncodingDefinitions;
            }
            set {
                this.__valueEncodingDefinitions = value;
            }
        }

        /// <summary>
        /// Both lists start empty rather than null, although the builder replaces them with the
        /// lists it builds.
        /// </summary>
        public _CartesianEncodingsDefinitionContext()
        {
            this._detailEncodingDefinitions = new System.Collections.Generic.List<IDetailEncodingDefinition>();
            this._valueEncodingDefinitions = new System.Collections.Generic.List<IValueEncodingDefinition>();
        }
    }
}
