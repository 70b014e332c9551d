namespace GrapeCity.Spreadsheet.Data
{
    /// <summary>
    /// The formula bindings of an object's properties: a property bound to a formula takes the
    /// formula's value whenever it is calculated.
    /// </summary>
    public interface IBindings
    {
        /// <summary>Binds the property to the formula; false when the property cannot be bound.</summary>
        bool Add(string propertyName, string formula, IValueConverter converter);

        void Remove(string propertyName);
    }

    /// <summary>
    /// The owner of formula bindings, which a binding leaves when it is removed.
    /// </summary>
    internal interface IFormulaBindingOwner
    {
        void Detach(FormulaBinding source);
    }
}
