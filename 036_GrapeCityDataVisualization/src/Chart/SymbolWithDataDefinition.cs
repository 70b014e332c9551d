using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// SymbolWithDataDefinition class.
    /// </summary>
    public class SymbolWithDataDefinition : ISymbolWithDataDefinition, ISymbolDefinition {
        private DataValueType _value;
        public DataValueType value {
            get {
                return this._value;
            }
            private set {
                this._value = value;
            }
        }

        private ISymbolDefinition _symbolDefinition;
        public ISymbolDefinition symbolDefinition {
            get {
                return this._symbolDefinition;
            }
            private set {
                this._symbolDefinition = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the SymbolWithDataDefinition class.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="symbolDefinition"></param>
        public SymbolWithDataDefinition(DataValueType value, ISymbolDefinition symbolDefinition) {
            this.value = value;
            this.symbolDefinition = symbolDefinition;
        }

        /// <summary>
        /// Gets symbol type.
        /// </summary>
        public string type {
            get {
                return this.symbolDefinition.type;
            }
        }

        /// <summary>
        /// Creates a symbol.
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="style"></param>
        /// <param name="angle"></param>
        /// <param name="symbolLayout"></param>
        public ISymbol createSymbol(IRectangle rectangle, IStyle style, double? angle = null, SymbolLayout? symbolLayout = null) {
            return this.symbolDefinition.createSymbol(rectangle, style, angle, symbolLayout);
        }
    }
}
