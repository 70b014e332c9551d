/*
 * Exposes report-defined constants to expressions by name: ConstantsCollection looks a key up in a
 * dictionary of ThemeConstant entries and evaluates that entry's stored expression, while each
 * ThemeConstant parses its value string once, when it is constructed.
 */
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

// Disable warning CS1591 Missing XML comment for publicly visible type or member 'Type_or_Member'
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Provides access to constants defined in the report structure. 
    /// </summary>
    public sealed class ConstantsCollection
    {
        /// <summary>
        /// The dictionary passed to the constructor is kept by reference, so entries added or
        /// removed later are seen by the indexer.
        /// </summary>
        private readonly Dictionary<string, ThemeConstant> _constants;

        internal ConstantsCollection(Dictionary<string, ThemeConstant> constants)
        {
            _constants = constants;
        }

        public object this[string key]
        {
            get
            {
                ThemeConstant constant;
                // An unknown key returns string.Empty rather than null, and a null key makes the
                // dictionary lookup throw.
                if (_constants.TryGetValue(key, out constant))
                    return constant.Value.EvalConst(false);
                return string.Empty;
            }
        }
    }

    public sealed class ThemeConstant
    {
        public readonly string Key;
        public readonly ExpressionInfo Value;
        public readonly string Description;

        public static readonly ThemeConstant Empty = new ThemeConstant();

        private ThemeConstant() : this(string.Empty, string.Empty, string.Empty) { }

        /// <summary>
        /// Constructor for Constant
        /// </summary>
        public ThemeConstant(string key, string value, string description) : this(key, ExpressionInfo.Parse(value), description) { }

        /// <summary>
        /// Value arrives already parsed by the public constructor, so each read through the
        /// collection only evaluates it.
        /// </summary>
        private ThemeConstant(string key, ExpressionInfo value, string description)
        {
            Key = key;
            Value = value;
            Description = description;
        }
    }
}
