using System;

namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// Turns a formula binding's value into the bound property's type (FormulaBinding calls Convert with the
    /// property type) and back.
    /// </summary>
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter);

        object ConvertBack(object value, Type targetType, object parameter);
    }

    /// <summary>The typed form the built-in converters (BuiltInConverters) implement.</summary>
    public interface IValueConverter<T>
    {
        T Convert(object value, object parameter);

        T2 ConvertBack<T2>(T value, object parameter);
    }
}
