/*
 * Holds the flags that control how numbers are gathered from function arguments, with two preset
 * instances. The presets differ only in whether direct empty, text and logical arguments become
 * errors.
 */
namespace GrapeCity.CalcEngine
{
    internal struct GettingNumberOptions
    {
        /// <summary>
        /// Both presets are mutable static fields of a struct. Changing a copy leaves a preset
        /// unchanged, but assigning through the static field itself changes it for every later
        /// reader.
        /// </summary>
        public static GettingNumberOptions Default;
        public static GettingNumberOptions DefaultWithoutDirect;
        static GettingNumberOptions()
        {
            // Flags not set here stay false, and UnacceptedValuesArrayError keeps the default
            // value of CalcError.
            Default = new GettingNumberOptions
            {
                IncludeError = true,
                AllowAggregateFunctions = true,
                DirectEmptyAsError = true,
                DirectTextAndLogicalAsError = true,
                AllowHidden = true,
                AllowMultiReference = true,
                AllowEmpty = true
            };
            // Identical to Default except that DirectEmptyAsError and DirectTextAndLogicalAsError
            // are false.
            DefaultWithoutDirect = new GettingNumberOptions
            {
                IncludeError = true,
                AllowAggregateFunctions = true,
                DirectEmptyAsError = false,
                DirectTextAndLogicalAsError = false,
                AllowHidden = true,
                AllowMultiReference = true,
                AllowEmpty = true
            };
        }
        public bool IncludeEmpty;
        public bool IncludeTextAndLogical;
        public bool IncludeError;
        public bool AllowMultiReference;
        public bool AllowAggregateFunctions;
        public bool DirectEmptyAsError;
        public bool DirectTextAndLogicalAsError;
        public bool AllowHidden;
        internal bool AllowRowAxisVisibilityOnly;
        public bool AllowLogical;
        public bool AllowText;
        public bool AllowEmpty;
        public bool ThrowError;
        public bool AllowOnlyReference;
        public bool ProcessSingleCellAsDirectValue;
        public CalcError UnacceptedValuesArrayError;
        public bool AllowReferenceInsideArray;
    }
}
