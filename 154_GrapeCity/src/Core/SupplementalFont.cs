/*
 * Pairs a script name with the typeface used for that script.
 */
namespace GrapeCity.Core{
    struct SupplementalFont
    {
        internal string _script;
        internal string _typeface;
    }
}
