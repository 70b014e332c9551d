namespace GrapeCity.Documents.Excel.ViewModel
{
    /// <summary>
    /// A text box field of a rendered page: the AcroForm text field flags and the form properties
    /// PdfFormWriter writes into the field. Written from its callers (TextBoxBuilder, PdfFormWriter).
    /// </summary>
    internal class TextFieldModel : FormFieldModel
    {
        public bool Password;
        public bool SpellCheck;
        public bool Scrollable;
        public bool RichText;
        public bool Multiline;
        public bool Comb;
        public TextAlignment2 TextAlign;

        // Form properties of the field, written as they are.
        public string autocomplete;
        public bool autofocus;
        public bool disabled;
        public string placeholder;
        public bool autoinit;
        public string dataCharset;
        public string dataValidExample;
        public string type;
        public int MaxLength;
        public int MinLength;
        public string max;
        public string min;
        public string pattern;
        public string validationMessage;
        public bool validateOnInput;
    }

    /// <summary>A number text field: the step between values.</summary>
    internal class NumberFieldModel : TextFieldModel
    {
        public int step;
    }

    /// <summary>A select text field: multiple choice and the number of rows shown.</summary>
    internal class ListFieldModel : TextFieldModel
    {
        public bool multiple;
        public int size;
    }

    /// <summary>A text area field: the number of rows shown.</summary>
    internal class SizedFieldModel : TextFieldModel
    {
        public int size;
    }
}
