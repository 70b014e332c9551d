using System;
using System.ComponentModel;

/// <summary>
/// Viewmodel for font picker.
/// </summary>
internal class FontPickerModel : IFontFamilyPicker, INotifyPropertyChanged
{
    private string _selectedFontFamily;
    private readonly System.Collections.Generic.List<string> _sortedFontFamilyList;
    private readonly int _sortedFontFamilyCount;
    private bool _allowInvalidFontFamily;

    public FontPickerModel(FontCatalog _data)
    {
        _sortedFontFamilyList = _data.FontNames;
        // The count is taken once; the name list is treated as fixed after construction.
        _sortedFontFamilyCount = _sortedFontFamilyList.Count;
    }

    public string SelectedFontFamily
    {
        get { return _selectedFontFamily; }
        set
        {
            // An equal value is ignored, so setting the same name raises no event.
            if (this._selectedFontFamily == value)
                return;

            var index = FindFontFamily(value);
            // Matching ignores case, so the stored name may differ from the input by case.
            if (index > -1)    // Found the font, set to the registered exact font name, instead of the given user input
            {
                _selectedFontFamily = _sortedFontFamilyList[index];
                IsValidFontFamily = true;
                NotifyPropertyChanged();
            }
            else if (AllowInvalidFontFamily)
            {
                _selectedFontFamily = value;
                IsValidFontFamily = false;
                NotifyPropertyChanged();
            }
        }
    }

    /// <summary>
    /// Allow the SelectedFont property to be an unknown font family.
    /// </summary>
    public bool AllowInvalidFontFamily
    {
        get { return _allowInvalidFontFamily; }
        set
        {
            if (_allowInvalidFontFamily == value)
                return;

            // Turning the option off clears the invalid mark and tells listeners the selection is
            // usable again.
            if (!value && !IsValidFontFamily)
            {
                IsValidFontFamily = true;
                NotifyPropertyChanged(nameof(SelectedFontFamily));
            }

            _allowInvalidFontFamily = value;
        }
    }

    /// <summary>
    /// Whether the selected font family is a known font family.
    /// </summary>
    public bool IsValidFontFamily
    {
        get;
        set;
    } = true;

    public void RefreshFonts()
    {
        // From an invalid state both stepping methods jump to the first list entry.
        if (!IsValidFontFamily)
        {
            SelectedFontFamily = _sortedFontFamilyList[0];
            return;
        }

        // An unknown name gives -1 here, so stepping forward lands on the first entry.
        int i = _sortedFontFamilyList.IndexOf(SelectedFontFamily);
        // Steps forward and wraps from the last entry to the first.
        if (i < _sortedFontFamilyCount - 1)
        {
            SelectedFontFamily = _sortedFontFamilyList[i + 1];
        }
        else
        {
            SelectedFontFamily = _sortedFontFamilyList[0];
        }
    }

    public void ResetFonts()
    {
        if (!IsValidFontFamily)
        {
            SelectedFontFamily = _sortedFontFamilyList[0];
            return;
        }

        int i = _sortedFontFamilyList.IndexOf(SelectedFontFamily);

        // Steps back and wraps from the first entry to the last; an index of -1 also lands on the
        // last entry.
        if (i <= 0)
        {
            SelectedFontFamily = _sortedFontFamilyList[_sortedFontFamilyCount - 1];
        }
        else
        {
            SelectedFontFamily = _sortedFontFamilyList[i - 1];
        }
    }

    public int FindFontFamily(string fontFamily)
    {
        string s = fontFamily;
        // A null argument matches nothing and returns -1.
        return _sortedFontFamilyList.FindIndex(e => e.Equals(s, StringComparison.InvariantCultureIgnoreCase));
    }

    public event PropertyChangedEventHandler PropertyChanged;

    public void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        PropertyChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Raises the PropertyChanged event for the given property.
    /// </summary>
    /// <param name="propertyName">The property name.</param>
    public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] String propertyName = null)
    {
        OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
    }
}
