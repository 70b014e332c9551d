/*
 * Integer value with MinValue and MaxValue set through Limit. Update changes Value, Complete takes
 * a default value, and the GetRecommended methods map a proposed value to a value or text.
 */
using System;

namespace GrapeCity.Win.Text
{
    internal interface IValueHolder
    {
        int MaxValue { get; }

        int MinValue { get; }

        int Value { get; }

        Action<int> ValidateValueAction { get; set; }

        void Update(int value);

        void Limit(int minValue, int maxValue);

        void Complete(int defaultValue);

        int GetRecommendedValue(int proposedValue);

        string GetRecommendedText(int proposedValue);
    }
}
