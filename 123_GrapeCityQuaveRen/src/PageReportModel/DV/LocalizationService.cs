using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
    /// <summary>
    ///     A simple localization service that gets and sets localized values of a report item.
    /// </summary>
    internal class LocalizationService : ILocalizationService
    {
        /// <summary>
        ///     The report item that owns the localized values.
        /// </summary>
        private readonly ReportItem _owner;

        /// <summary>
        ///     Initializes a new instance of the <see cref="LocalizationService" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        internal LocalizationService(ReportItem owner)
        {
            _owner = owner;
        }

        /// <summary>
        ///     Gets the localized value
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The localized value</returns>
        public ExpressionInfo GetLocalizedValue(string propertyName, ExpressionInfo defaultValue)
        {
            // Uses the owner's localized value for the property when there is one, otherwise
            // defaultValue.
            ExpressionInfo value = RomUtils.GetLocalizedValue<ExpressionInfo>(_owner, propertyName, defaultValue,
                ExpressionInfo.FromString);
            
            // Callers always get a non-null expression, because a null or empty result becomes
            // EmptyString.
            if (value.IsNullOrEmpty())
            {
                value = ExpressionInfo.EmptyString;
            }
            return value;
        }

        /// <summary>
        ///     Sets the localized value
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="value">The value.</param>
        /// <returns>If true then value was set.</returns>
        public bool SetLocalizedValue(string propertyName, ExpressionInfo value)
        {
            // The return value tells whether RomUtils stored the value.
            return RomUtils.SetLocalizedValue(_owner, propertyName, value);
        }
    }
}
