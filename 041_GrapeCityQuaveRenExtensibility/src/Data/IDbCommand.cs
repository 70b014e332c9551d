using System;
using System.Data;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    /// <summary>
    /// Contract a data provider's command implements for the engine; one instance is disposed
    /// through IDisposable once its reader is no longer needed.
    /// </summary>
    public interface IDbCommand : IDisposable
    {
        /// <summary>
        /// Gets or sets the command text.
        /// </summary>
        string CommandText { get; set; }
        /// <summary>
        /// Gets or sets the command time out.
        /// </summary>
        int CommandTimeout { get; set; }
        /// <summary>
        /// Gets or sets the command type.
        /// </summary>
        CommandType CommandType { get; set; }
        /// <summary>
        /// Gets the parameter collection.
        /// </summary>
        IDataParameterCollection Parameters { get; }
        /// <summary>
        /// Gets or sets a transaction.
        /// </summary>
        IDbTransaction Transaction { get; set; }

        /// <summary>
        /// Cancels the execution of a Command.
        /// </summary>
        void Cancel();
        /// <summary>
        /// Creates a new instance of a parameter.
        /// </summary>
        IDataParameter CreateParameter();
        /// <summary>
        /// Executes the query.
        /// </summary>
        IDataReader ExecuteReader();
        /// <summary>
        /// Executes the query.
        /// </summary>
        IDataReader ExecuteReader(CommandBehavior behavior);
        /// <summary>
        /// Rewrites command text using the Data Rewrite Extension
        /// </summary>
        /// <returns>Rewritten command text</returns>
        string GenerateRewrittenCommandText();
    }

    public interface IDbCommandExtension
    {
        /// <summary>
        /// Optional extension of a command that can report the parameters its command text expects,
        /// as a parameter collection.
        /// </summary>
        IDataParameterCollection DeriveParameters();
    }
}
