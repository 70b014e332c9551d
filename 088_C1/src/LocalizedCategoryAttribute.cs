/*
 * Category attribute that looks its name up as a key in the input Strings resources when the
 * category text is localized.
 */
using System;
using System.ComponentModel;
using C1.Framework;

[AttributeUsage(AttributeTargets.All)]
internal class LocalizedCategoryAttribute : CategoryAttribute
{
    public LocalizedCategoryAttribute(string name)
        : base(name)
    {
    }

    protected override string GetLocalizedString(string value)
    {
        return SR<global::C1.Win.Input.GrapeCity.Resources.Strings>.GetString(value);
    }
}
