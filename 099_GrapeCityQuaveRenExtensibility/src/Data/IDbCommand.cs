using System;

namespace GrapeCity.QuaveRen.Extensibility.Data
{
    using System;

    /// <summary>
    /// Represents a command to be executed against the database.
    /// </summary>
    public interface IDbCommand : IDisposable
    {
        /// <summary>
        /// Gets or sets the text for the database command.
        /// </summary>
        string CommandText { get; set; }
        /// <summary>
        /// Gets or sets the time, in seconds, to wait for the command to execute.
        /// </summary>
        int CommandTimeout { get; set; }
        /// <summary>
        /// Gets or sets a value that indicates how the <see cref="IDbCommand.CommandText"/> is
        /// interpreted.
        /// </summary>
        CommandType CommandType { get; set; }
        /// <summary>
        /// Gets the <see cref="IDataParameterCollection"/>.
        /// </summary>
        IDataParameterCollection Parameters { get; }
        /// <summary>
        /// Gets or sets the transaction within which the command executes.
        /// </summary>
        IDbTransaction Transaction { get; set; }

        /// <summary>
        /// Attempts to cancel the execution of an <see cref="IDbCommand"/>.
        /// </summary>
        void Cancel();
        /// <summary>
        /// Returns a parameter created by this command, which callers then pass to Parameters.Add.
        /// </summary>
        IDataParameter CreateParameter();
        /// <summary>
        /// Reads with no behaviour flags; implementations decide what default behaviour applies.
        /// </summary>
        IDataReader ExecuteReader();
        /// <summary>
        /// The behaviour values are distinct bits (1, 2, 8), so implementations may receive them
        /// combined.
        /// </summary>
        IDataReader ExecuteReader(CommandBehavior behavior);
        /// <summary>
        /// It allows derived dataprovider to rewrite command text before executing
        /// </summary>
        /// <returns>new command text</returns>
        string GenerateRewrittenCommandText();
    }

}
