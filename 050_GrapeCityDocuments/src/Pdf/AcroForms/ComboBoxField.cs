/*
 * Combo box variant of the choice field: the parameterless constructor sets the Combo flag, and
 * text, index and default accessors read the stored value through the item list. The format and
 * value methods hand their arguments to inherited helpers. The value-setting ones also pass
 * Utils.AdjustFormatAndJsAA, while the format-only ones pass no such callback.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    public class ComboBoxField : ChoiceField
    {
        #region ctor
        internal ComboBoxField(IPdfDict pdfFieldDict) : base(pdfFieldDict) 
        { 
        }

        public ComboBoxField() : base()
        {
            flag = FieldFlags.Combo;
        }
        #endregion

        private protected override PdfWrapperBase CreateWrapperForMerge(MergeDocumentsData docsMergeObj) => new ComboBoxField(null);

        /// <summary>
        /// A string value is returned as is even when no item has that text, which keeps typed
        /// entries readable. Otherwise GetIndexOf picks an index and the item's display Text, not
        /// its export value, is returned. An index outside Items gives null.
        /// </summary>
        private string GetText(object value)
        {
            if (value is string str)
                return str;
            int index = GetIndexOf(value);
            if(index >= 0 && index < Items.Count)
            {
                return Items[index].Text;
            }
            return null;
        }

        /// <summary>
        /// Setting a string stores it directly rather than selecting a matching item's index.
        /// </summary>
        public string Text
        {
            get => GetText(GetValueCore());
            set => SetValueCore(value);
        }

        public string DefaultText
        {
            get => GetText(GetDefaultValueCore());
            set => SetDefaultValueCore(value);
        }

        /// <summary>
        /// Alias for SelectedIndex, so for a value that matches no item it reads -1.
        /// </summary>
        public int Value
        {
            get => SelectedIndex;
            set => SelectedIndex = value;
        }

        public int DefaultValue
        {
            get => DefaultSelectedIndex;
            set => DefaultSelectedIndex = value;
        }

        //The Edit flag indicate that the combo box shall include an editable text box as well as a drop-down list.
        //This flag is meaningful only if the Combo flag has been set.
        public bool Editable
        {
            get => GetFlag(FieldFlags.Edit);
            set => SetFlag(FieldFlags.Edit, value);
        }

        public void SetPercentFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle)
        {
            setPercentFormat(decimalPlaces, separatorStyle);
        }

        /// <summary>
        /// Unlike SetPercentFormat, this also takes the value and passes Utils.AdjustFormatAndJsAA
        /// to the helper.
        /// </summary>
        public void SetPercentValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle)
        {
            setPercentValue(value, decimalPlaces, separatorStyle, Utils.AdjustFormatAndJsAA);
        }

        public void SetNumberFormat(int decimalPlaces, NumberSeparatorStyle separatorStyle, NumberNegativeStyle negativeStyle,
            string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
        {
            setNumberFormat(decimalPlaces, separatorStyle, negativeStyle, currencySymbol, currencySymbolStyle);
        }

        public void SetNumberValue(double value, int decimalPlaces, NumberSeparatorStyle separatorStyle,
            NumberNegativeStyle negativeStyle, string currencySymbol, CurrencySymbolStyle currencySymbolStyle)
        {
            setNumberValue(value, decimalPlaces, separatorStyle, negativeStyle,
                currencySymbol, currencySymbolStyle, Utils.AdjustFormatAndJsAA);
        }

        public void SetDateFormat(string format)
        {
            setDateFormat(format);
        }

        public void SetDateValue(System.DateTime value, string format)
        {
            setDateValue(value, format, Utils.AdjustFormatAndJsAA);
        }

        public void SetTimeFormat(string format)
        {
            setTimeFormat(format);
        }

        public void SetTimeValue(System.DateTime value, string format)
        {
            setTimeValue(value, format, Utils.AdjustFormatAndJsAA);
        }

        public void SetSpecialFormat(SpecialFormat specialFormat)
        {
            setSpecialFormat(specialFormat);
        }

        public void SetSpecialFormatValue(string value, SpecialFormat format)
        {
            setSpecialFormatValue(value, format, Utils.AdjustFormatAndJsAA);
        }
    }
}
