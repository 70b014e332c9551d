namespace SemanticModelDataProvider.ModelDataProvider
{
    using GrapeCity.QuaveRen.Extensibility.Data;
    using System;

    /// <summary>
    /// The adapter class to adapt the behaviors of the IDataParameter interface between
    /// GrapeCity and New Semantic Model
    /// THIS CLASS MUST NOT CHANGE FOR SEMANTIC MODEL FIELD QUERY BUILDER COMPATIBILITY
    /// </summary>
    internal sealed class NewSemanticModelParameterAdapter : IDataParameter
    {
        /// <summary>
        /// New Semantic Model parameter.
        /// </summary>
        private readonly QuaveRen.DataModel.SemanticModeling.Data.IDataParameter _parameter;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelParameterAdapter" /> class.
        /// </summary>
        /// <param name="parameter">New Semantic Model parameter</param>
        public NewSemanticModelParameterAdapter(QuaveRen.DataModel.SemanticModeling.Data.IDataParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            // The wrapped parameter is kept so the collection can hand the same object to the
            // semantic command.
            this._parameter = parameter;
        }

        /// <summary>
        /// Gets New Semantic Model parameter.
        /// </summary>
        internal QuaveRen.DataModel.SemanticModeling.Data.IDataParameter SemanticParameter
        {
            get
            {
                return this._parameter;
            }
        }

        #region IDataParameter Members

        /// <summary>
        /// Gets or sets the name of the DataParameter.
        /// </summary>
        public string ParameterName
        {
            get
            {
                // Name and value are passed straight through to the wrapped semantic parameter, so
                // both views always agree.
                return this._parameter.Name;
            }

            set
            {
                this._parameter.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the DataParameter's value.
        /// </summary>
        public object Value
        {
            get
            {
                return this._parameter.Value;
            }

            set
            {
                this._parameter.Value = value;
            }
        }

        #endregion
    }
}
