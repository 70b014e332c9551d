namespace SemanticModelDataProvider.ModelDataProvider.Utils
{
    using System;
    using GrapeCity.QuaveRen.Extensibility.Data;
    using AdaptedCommandBehavior = QuaveRen.DataModel.SemanticModeling.Data.CommandBehavior;
    using AdaptedCommandType = QuaveRen.DataModel.SemanticModeling.Data.CommandType;

    /// <summary>
    /// The class to convert the command types and behaviors to/from QuaveRen defintions and definitions 
    /// of New Semantic Model Data Provider which are used by the new Semantic Engine
    /// THIS CLASS MUST NOT CHANGE FOR SEMANTIC MODEL FIELD QUERY BUILDER COMPATIBILITY
    /// </summary>
    internal static class CommandTypeAndBehaviorConverter
    {
        /// <summary>
        /// Converts a New Semantic Model command type to QuaveRen command type.
        /// </summary>
        /// <param name="commandType">Semantic command type</param>
        /// <returns>QuaveRen command type</returns>
        internal static CommandType Convert(AdaptedCommandType commandType)
        {
            // The mapping is one to one across the three shared command types, and any other value
            // throws rather than falling back to Text.
            switch (commandType)
            {
                case AdaptedCommandType.StoredProcedure:
                    return CommandType.StoredProcedure;
                case AdaptedCommandType.TableDirect:
                    return CommandType.TableDirect;
                case AdaptedCommandType.Text:
                    return CommandType.Text;
                default:
                    throw new ArgumentOutOfRangeException("commandType");
            }
        }

        /// <summary>
        /// Converts a QuaveRen command type to New Semantic Model command type.
        /// </summary>
        /// <param name="commandType">QuaveRen command type</param>
        /// <returns>New Semantic Model command type</returns>
        internal static AdaptedCommandType Convert(CommandType commandType)
        {
            switch (commandType)
            {
                case CommandType.StoredProcedure:
                    return AdaptedCommandType.StoredProcedure;
                case CommandType.TableDirect:
                    return AdaptedCommandType.TableDirect;
                case CommandType.Text:
                    return AdaptedCommandType.Text;
                default:
                    throw new ArgumentOutOfRangeException("commandType");
            }
        }

        /// <summary>
        /// Converts a QuaveRen command behavior to New Semantic Model command behavior.
        /// </summary>
        /// <param name="commandBehavior">QuaveRen command behavior</param>
        /// <returns>New Semantic Model command behavior</returns>
        internal static AdaptedCommandBehavior Convert(CommandBehavior commandBehavior)
        {
            // Only SingleResult, SchemaOnly and SingleRow have a mapping, so Default, combined
            // flags or any other behavior throws ArgumentOutOfRangeException.
            switch (commandBehavior)
            {
                case CommandBehavior.SingleResult:
                    return AdaptedCommandBehavior.SingleResult;
                case CommandBehavior.SchemaOnly:
                    return AdaptedCommandBehavior.SchemaOnly;
                case CommandBehavior.SingleRow:
                    return AdaptedCommandBehavior.SingleRow;
                default:
                    throw new ArgumentOutOfRangeException("commandBehavior");
            }
        }
    }
}
