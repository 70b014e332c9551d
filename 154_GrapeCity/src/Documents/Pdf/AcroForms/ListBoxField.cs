using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
  /// <summary>
  /// Represents a PDF AcroForms list box field or
  /// a PDF AcroForms combo box field. 
  /// </summary>
  /// <remarks>In PDF, list and combo box fields are kind of choice fields. 
  /// Both have the same underlying type - /FT /Ch - and the same PdfDictionary structure. The presence of 
  /// <see cref="FieldFlags.Combo"/> flag in <see cref="Field.Flags"/> is what makes a list
  /// box field different from the combo box field. Use <see cref="ChoiceField.ComboBox"/> to check whether this object
  /// is a combo box.</remarks>
  /// <seealso cref="ComboBoxField"/>
  /// <seealso cref="ChoiceField"/>
  internal class ListBoxField : ChoiceField
  {
    /// <summary>
    /// Initializes an instance of the <see cref="ListBoxField"/> class based on the specified PDF dictionary.
    /// </summary>
    /// <param name="pdfObject">Pdf object describing a choice field.</param>
    internal ListBoxField(IPdfDict pdfObject)
      : base(pdfObject)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ListBoxField"/>.
    /// </summary>
    public ListBoxField()
    {
      // A new list box carries no flags of its own, so the Combo flag is clear and the field is a
      // list rather than a combo box.
      OwnFlags = FieldFlags.None;
    }

    /// <inheritdoc />
    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData context)
    {
      // The merge copy wraps no dictionary yet; the merge fills it in afterwards.
      return new ListBoxField(null);
    }

    /// <summary>
    /// Gets or sets the index of the first visible item in a scrollable list.
    /// The index specified by this property is the first to be visible when 
    /// the field is opened. 
    /// </summary>
    public int TopIndex
    {
      get
      {
        // A missing /TI entry reads as 0, meaning the list opens scrolled to its first item.
        return m_PdfObject.GetInt(PdfName.Std.TI, 0);
      }
      set
      {
        // Skipping an unchanged value avoids touching the dictionary when nothing differs.
        var oldVal = TopIndex;
        if (oldVal == value)
          return;

        // Writing 0, the default, is passed as the fallback value to SetInt along with the key.
        m_PdfObject.SetInt(PdfName.Std.TI, value, 0);
      }
    }

    /// <summary>
    /// Gets or sets the indexes of the currently selected items.
    /// </summary>
    public int[] SelectedIndexes
    {
      // The stored value is turned into an array of item indexes, which may hold several entries
      // when MultiSelect is on.
      get { return ChoiceField.ToIndexArray(GetCustomValue()); }
      set { SetCustomValue(value); }
    }

    /// <summary>
    /// Gets or sets the default selected indexes.
    /// </summary>
    public int[] DefaultSelectedIndexes
    {
      get { return ChoiceField.ToIndexArray(GetCustomDefaultValue()); }
      set { SetCustomDefaultValue(value); }
    }

    /// <summary>
    /// Maps straight onto the MultiSelect field flag; clearing it does not trim an existing
    /// multi-item selection.
    /// </summary>
    public bool MultiSelect
    {
      get { return HasFlag(FieldFlags.MultiSelect); }
      set { SetFlag(FieldFlags.MultiSelect, value); }
    }
  }
}
