/*
 * Converts a nullable integer to a BackgroundImageLayout, falling back to Stretch and logging when
 * the cast throws.
 */
using System;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    internal class BackgroundImageLayoutConverter
    {
        private static readonly ILogger Logger = LogHelper.GetLogger<BackgroundImageLayoutConverter>();

        public static BackgroundImageLayout ToBackgroundImageLayout(int? value)
        {
            // Stretch is kept when the cast throws, as it does for a null value; an integer that
            // matches no member is cast without error.
            BackgroundImageLayout result = BackgroundImageLayout.Stretch;
            try
            {
                result = (BackgroundImageLayout)value;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "BackgroundImageLayout field wrong");
            }

            return result;
        }
    }
}
