namespace GrapeCity.DataVisualization.Chart {
    /// <summary>
    /// SymbolDefinitionIterator class.
    /// </summary>
    public class SymbolDefinitionIterator : ISymbolDefinitionIterator {
        private readonly ISymbolDefinitionProvider _provider;
        private double _currentIndex;

        /// <summary>
        /// Initializes a new instance of the SymbolDefinitionIterator class.
        /// </summary>
        /// <param name="provider"></param>
        public SymbolDefinitionIterator(ISymbolDefinitionProvider provider) {
            this._provider = provider;
            this._currentIndex = 0;
        }

        /// <summary>
        /// Gets next symbol definition.
        /// </summary>
        /// <param name="take"></param>
        public ISymbolDefinition next(bool take) {
            var i = this._currentIndex;

            if (take) {
                this._currentIndex++;
            }
            return this._provider.getSymbolDefinitionWithIndex(i);
        }

        /// <summary>
        /// Resets the iterator.
        /// </summary>
        public void reset() {
            this._currentIndex = 0;
        }

        /// <summary>
        /// Queries object.
        /// </summary>
        public IQueryInterface queryInterface(string name) {
            return null;
        }
    }
}
