using System;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// Sets a bindable property that is not a plain public property (BindableObject.FindBindingSetter
    /// finds it by the property name): a formula binding writes its value through it, converted to
    /// TargetType by the binding's converter or else SuggestedConverter, and null when deleted.
    /// </summary>
    internal interface IBindingSetter
    {
        string Name { get; }

        Type TargetType { get; }

        IValueConverter SuggestedConverter { get; }

        void SetValue(object owner, object value);
    }
}
