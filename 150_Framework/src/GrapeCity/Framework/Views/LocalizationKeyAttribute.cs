using System;

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Names the localization key of a property (PlaceHolder, PlaceHolderStyle, PlaceHolderFloatingStyle: "Class.Property").
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class LocalizationKeyAttribute : Attribute
    {
        public LocalizationKeyAttribute(string key)
        {
            this.Key = key;
        }

        public string Key { get; private set; }
    }

    /// <summary>
    /// Where the floating placeholder label stands (PlaceHolderFloatingStyle.PlaceHolderAlignment; Left is the default).
    /// </summary>
    public enum PlaceHolderAlignment
    {
        Left,
    }
}
