/*
 * Description attribute that treats its constructor argument as a resource key and swaps in the
 * localized text the first time Description is read.
 */
using System;
using System.ComponentModel;
using C1.Framework;

[AttributeUsage(AttributeTargets.All)]
internal class LocalizedDescriptionAttribute : DescriptionAttribute
{
    private bool _localized;

    public override string Description
    {
        get
        {
            // The flag is set before the lookup, so the key is resolved at most once and later
            // reads return the stored text.
            if (!_localized)
            {
                _localized = true;
                DescriptionValue = SR<global::C1.Win.Input.GrapeCity.Resources.Strings>.GetString(base.Description);
            }

            return base.Description;
        }
    }
    public override object TypeId
    {
        get
        {
            // Returns the type of the first DescriptionAttribute found on ISupportInitialize, or
            // the base TypeId when there is none.
            object[] customAttributes = typeof(ISupportInitialize).GetCustomAttributes(typeof(DescriptionAttribute), inherit: true);
            if (customAttributes.Length == 0)
            {
                return base.TypeId;
            }

            return customAttributes[0].GetType();
        }
    }

    public LocalizedDescriptionAttribute(string description)
        : base(description)
    {
    }
}
