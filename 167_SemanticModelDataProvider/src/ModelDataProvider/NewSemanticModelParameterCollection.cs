namespace SemanticModelDataProvider.ModelDataProvider
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using QuaveRen.DataModel.SemanticProvider.Data;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using Resources;

    /// <summary>
    /// The parameter collection class of the New Semantic Model.
    /// </summary>
    internal sealed class NewSemanticModelParameterCollection : IDataParameterCollection
    {
        /// <summary>
        /// The list storing all the parameters.
        /// </summary>
        private readonly List<IDataParameter> _list = new List<IDataParameter>();

        /// <summary>
        /// New Semantic Model command which the collection belongs to.
        /// </summary>
        private readonly SemanticCommand _command;

        /// <summary>
        /// Initializes a new instance of the <see cref="NewSemanticModelParameterCollection" /> class.
        /// </summary>
        /// <param name="command">New Semantic Model command.</param>
        public NewSemanticModelParameterCollection(SemanticCommand command)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            this._command = command;
        }

        /// <summary>
        /// Gets the enumerator.
        /// </summary>
        /// <returns>The enumerator.</returns>
        public IEnumerator GetEnumerator()
        {
            return this._list.GetEnumerator();
        }

        /// <summary>
        /// Add a database parameter to the collection.
        /// </summary>
        /// <param name="parameter">Database parameter.</param>
        /// <returns>Index of added parameter.</returns>
        public int Add(IDataParameter parameter)
        {
            // Only adapters made by CreateParameter are accepted, because the underlying semantic
            // parameter is needed.
            var newSemanticModelParameter = parameter as NewSemanticModelParameterAdapter;

            if (newSemanticModelParameter == null)
            {
                throw new InvalidOperationException(SemanticModelDataProvider.InvalidParameterTypeMessage);
            }

            // Each parameter is added to both lists, so they stay in step. Duplicates are not
            // checked.
            this._list.Add(parameter);
            this._command.Parameters.Add(newSemanticModelParameter.SemanticParameter);

            // The returned index refers to the local list.
            return this._list.Count - 1;
        }
    }
}
