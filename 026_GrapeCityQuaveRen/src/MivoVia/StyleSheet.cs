namespace MivoVia
{
  using System;
  using System.Drawing;
  using System.Collections;
  using GrapeCity.QuaveRen;
  using GrapeCity.QuaveRen.CSS;

  /// <summary>
  /// The StyleSheet class represents a style sheet
  /// </summary>
  public class StyleSheet : IDisposable , ICollection , IList
  {
    /// <summary>
    /// Names are compared case-insensitively, so "Heading1" and "heading1" refer to the same rule.
    /// </summary>
    private Hashtable m_stylesTable = new Hashtable (CaseInsensitiveHashCodeProvider.Default, CaseInsensitiveComparer.Default);
    /// <summary>
    /// Keeps rules in insertion order for index access and enumeration. The named table holds the
    /// same rules for lookup.
    /// </summary>
    private ArrayList m_list = new ArrayList();

    /// <summary>
    /// Constructor to create an instance of StyleSheet
    /// </summary>
    public StyleSheet()
    {
    }

    /// <summary>
    /// Constructor to create an instance of StyleSheet. Creates the default styles.
    /// </summary>
    /// <example>
    ///   StyleSheet m_StyleSheet = new StyleSheet(true);
    /// </example>
    public StyleSheet (bool CreateDefault) : this ()
    {
      // When false, the sheet starts empty.
      if (CreateDefault)
      {
        CreateStandardARStyleSheet ();
      }
    }

    /// <summary>
    /// Builds Normal and three heading rules from resource strings. Each heading has Normal as its
    /// ParentStyleSheetRule, so properties it does not set come from Normal. Enum.Parse and
    /// float.Parse throw if a resource string does not match. Sizes are parsed with the invariant
    /// culture so the decimal separator does not depend on the machine.
    /// </summary>
    private void CreateStandardARStyleSheet ()
    {
      StyleSheetRule ssRule;
      StyleSheetRule ssRuleHead1,ssRuleHead2,ssRuleHead3;
      ssRule = this.Add (CSSResources.NormalStyle_Name,"");
      ssRule.FontFamily = CSSResources.NormalStyle_FontFamily;
      ssRule.FontStyle= (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes),CSSResources.NormalStyle_FontStyle);
      ssRule.TextDecoration = (ddTextDecorationTypes)Enum.Parse(typeof(ddTextDecorationTypes),CSSResources.NormalStyle_FontDecoration);
      ssRule.FontWeight = (ddFontWeightTypes) Enum.Parse(typeof(ddFontWeightTypes),CSSResources.NormalStyle_FontWeight);
      ssRule.FontSize = float.Parse(CSSResources.NormalStyle_FontSize,System.Globalization.CultureInfo.InvariantCulture);
      ssRule.BackColor = Color.FromName(CSSResources.NormalStyle_BackColor);
      ssRule.ForeColor = Color.FromName(CSSResources.NormalStyle_ForeColor);
      ssRule.TextAlign = (ddTextAlignTypes)Enum.Parse(typeof(ddTextAlignTypes),CSSResources.NormalStyle_TextAlignment);
      ssRule.VerticalAlign = (ddVerticalAlignTypes)Enum.Parse(typeof(ddVerticalAlignTypes),CSSResources.NormalStyle_VerticalAlignment);
      ssRule.DdCharset = CSSResources.NormalStyle_GdiCharSet;

      ssRuleHead1 = this.Add (CSSResources.Heading1Style_Name, "");
      ssRuleHead1.ParentStyleSheetRule = ssRule;
      ssRuleHead1.FontFamily = CSSResources.Heading1Style_FontFamily;
      ssRuleHead1.FontSize = float.Parse(CSSResources.Heading1Style_FontSize,System.Globalization.CultureInfo.InvariantCulture);
      ssRuleHead1.FontStyle= (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes),CSSResources.Heading1Style_FontStyle);
      ssRuleHead1.FontWeight = (ddFontWeightTypes) Enum.Parse(typeof(ddFontWeightTypes),CSSResources.Heading1Style_FontWeight);

      ssRuleHead2 = this.Add (CSSResources.Heading2Style_Name, "");
      ssRuleHead2.ParentStyleSheetRule = ssRule;
      ssRuleHead2.FontFamily = CSSResources.Heading2Style_FontFamily;
      ssRuleHead2.FontSize = float.Parse(CSSResources.Heading2Style_FontSize,System.Globalization.CultureInfo.InvariantCulture);
      ssRuleHead2.FontStyle= (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes),CSSResources.Heading2Style_FontStyle);
      ssRuleHead2.FontWeight = (ddFontWeightTypes) Enum.Parse(typeof(ddFontWeightTypes),CSSResources.Heading2Style_FontWeight);

      ssRuleHead3 = this.Add (CSSResources.Heading3Style_Name, "");
      ssRuleHead3.ParentStyleSheetRule = ssRule;
      ssRuleHead3.FontFamily = CSSResources.Heading3Style_FontFamily;
      ssRuleHead3.FontSize = float.Parse(CSSResources.Heading3Style_FontSize,System.Globalization.CultureInfo.InvariantCulture);
      ssRuleHead3.FontStyle= (ddFontStyleTypes)Enum.Parse(typeof(ddFontStyleTypes),CSSResources.Heading3Style_FontStyle);
      ssRuleHead3.FontWeight = (ddFontWeightTypes) Enum.Parse(typeof(ddFontWeightTypes),CSSResources.Heading3Style_FontWeight);
    }

    #region Add

    /// <summary>
    /// Create a style in the stylesheet.
    /// </summary>
    /// <param name="className">The name of the class to add</param>
    /// <param name="cssText">The CSS string to set the default values of the style.</param>
    /// <returns>The new StyleSheetRule. Or throws an exception if the class name is empty or if the cssText contains '{' or '}'</returns>
    public StyleSheetRule Add (string className, string cssText)
    {
      return Add (className, cssText, null);
    }

    /// <summary>
    /// Create a style in the stylesheet.
    /// </summary>
    /// <param name="className">The name of the class to add</param>
    /// <param name="cssText">The CSS string to set the default values of the style.</param>
    /// <param name="parentStyle">The css style to inherit from</param>
    /// <returns>The new StyleSheetRule. Or throws an exception if the class name is empty or if the cssText contains '{' or '}'</returns>
    public StyleSheetRule Add (string className, string cssText, string parentStyle)
    {
      // A null name throws from Trim. A name that is empty or only whitespace is rejected.
      if (string.Empty == className.Trim ())
        throw new ArgumentException(Resources.CSSException10, Resources.CSSException11);

      // cssText must be a declaration body only, so any brace is rejected. A null cssText skips
      // the check.
      if (cssText != null)
      {
        if (-1 != cssText.IndexOf ('{'))
          throw new ArgumentException (Resources.CSSException12, Resources.CSSException12);

        if (-1 != cssText.IndexOf ('}'))
          throw new ArgumentException (Resources.CSSException12, Resources.CSSException12);
      }

      StyleSheetRule rslt;
      // Without a parent name the rule is bound to this sheet. With one, the constructor receives
      // the parent name instead.
      if (parentStyle == null)
        rslt = new StyleSheetRule (cssText, className, this);
      else
        rslt = new StyleSheetRule (cssText, className, parentStyle);
      // The name table is filled first. A duplicate name throws here, before the list is touched,
      // so the table and the list stay in step.
      m_stylesTable.Add(className, rslt);
      m_list.Add(rslt);

      return rslt;
    }


    /// <summary>
    /// The number of rules that are in this instance of the stylesheet
    /// </summary>
    /// <value>Returns an int</value>
    public int Count
    {
      get
      {
        return m_list.Count;
      }
    }

    /// <summary>
    /// Gets or sets a StyleSheetRule at the specified index.
    /// </summary>
    /// <returns>Returns a StyleSheetRule object</returns>
    public StyleSheetRule this[int index]
    {
      get
      {
        // The as cast returns null for a non-rule object placed at this index through IList.
        return m_list[index] as StyleSheetRule;
      }
      set
      {
        m_list[index] = value;
      }
    }

    /// <summary>
    /// Gets the StyleSheetRule with the specified name.
    /// </summary>
    /// <returns>Returns the StyleSheetRule with the specified name.</returns>
    public StyleSheetRule GetRuleByClassName (string className)
    {
      // A null name looks up the rule named "Normal".
      return (StyleSheetRule)m_stylesTable[className == null ? "Normal" : className];
    }

    /// <summary>
    /// Removes the StyleSheetRule with the specified name from the StyleSheet.
    /// </summary>
    /// <returns>None.</returns>
    public void RemoveRule (string className)
    {
      // The rule is fetched from the table before the name is removed, because the list removal
      // needs the object. An unknown name changes nothing.
      m_list.Remove (m_stylesTable[className]);
      m_stylesTable.Remove (className);
    }

      /// <summary>
      /// Removes all the StyleSheetRules from the StyleSheet.
      /// </summary>
      /// <returns>None.</returns>
      public void Clear ()
      {
          // Clears both stores so that counts and name lookups agree.
          m_stylesTable.Clear();
          m_list.Clear();
      }

    #region Implement IDisposable

    ///<summary>
    /// Implement the IDisposable interface so that users can call the Dispose() method to explicitly
    /// and immediately finalize this instance of the StyleSheet class.
    ///</summary>
    protected virtual void Dispose (bool disposing)
    {
      // Disposes rules from the list and then from the table, and sets both fields to null. Only
      // the disposing path does any work.
      if (disposing)
      {
        if (m_list != null)
        {
          int nCount = m_list.Count;
          for (int i = 0; i < nCount; i++)
          {
            ((IDisposable) m_list[i]).Dispose();
          }
          m_list.Clear ();
          m_list = null;
        }

        if (m_stylesTable != null)
        {
          foreach (StyleSheetRule sSheet in m_stylesTable.Values)
          {
            if (sSheet != null)
              ((IDisposable) sSheet).Dispose ();
          }
          m_stylesTable.Clear ();
          m_stylesTable = null;
        }
      }
    }

    /// <summary>
    /// Implement the IDisposable interface so that users can call the Dispose() method to explicitly
    /// and immediately finalize this instance of the StyleSheet class.
    /// </summary>
    public void Dispose()
    {
      Dispose (true);
    }
    #endregion

    #endregion

    #region ICollection Members

    public bool IsSynchronized
    {
      get {return false;}
    }

    public void CopyTo(Array array, int index)
    {
      m_list.CopyTo (array, index);
    }

    public object SyncRoot
    {
      // Returns null, so it cannot be used as a lock object.
      get { return null; }
    }

    #endregion

    #region IEnumerable Members

    public IEnumerator GetEnumerator()
    {
      return m_list.GetEnumerator ();
    }

    #endregion

    #region IList Members

    public bool IsReadOnly
    {
      get { return false;}
    }

    /// <summary>
    /// Like the typed indexer, this changes only the ordered list. Lookup by name is unaffected.
    /// </summary>
    object IList.this[int index]
    {
      get
      {
        return m_list[index];
      }
      set
      {
        m_list[index] = value;
      }
    }

    public void RemoveAt(int index)
    {
      StyleSheetRule ssRule = m_list[index] as StyleSheetRule;
      m_list.RemoveAt (index);
      RemoveFromTable(ssRule);
    }

    /// <summary>
    /// Insert acts only on the ordered list, so rules added this way are not found by name.
    /// </summary>
    public void Insert(int index, object value)
    {
      m_list.Insert (index, value);
    }

    public void Remove(object value)
    {
      m_list.Remove (value);
      RemoveFromTable(value as StyleSheetRule);
    }

    private void RemoveFromTable(StyleSheetRule ssRule)
    {
      if (null != ssRule && null != ssRule.ClassName && (object)ssRule == m_stylesTable[ssRule.ClassName])
        m_stylesTable.Remove(ssRule.ClassName);
    }

    public bool Contains(object value)
    {
      return m_list.Contains (value);
    }

      public int IndexOf(object value)
    {
      return m_list.IndexOf (value);
    }

    /// <summary>
    /// Add the style sheet rule to this instance of the StyleSheet
    /// </summary>
    /// <param name="value">An instance of StyleSheetRule.</param>
    /// <returns>Returns the index at which the StyleSheetRule was inserted</returns>
    public int Add(object value)
    {
      // A value that is not a StyleSheetRule returns -1 instead of throwing.
      StyleSheetRule ssRule = value as StyleSheetRule;

      if (ssRule == null)
        return - 1;

      // Set its parent
      ssRule.ParentStyleSheet = this;

      // An existing name replaces the table entry, and the rule keeps its list position when found
      // there.
      if (m_stylesTable.ContainsKey (ssRule.ClassName))
      {
        // Replace the current StyleSheetRule with the new StyleSheetRule
        m_stylesTable[ssRule.ClassName] = ssRule;
        bool found = false;
        int i = 0;
        foreach (object val in m_list)
        {
          // This list search ignores case, like the table, so a name that differs only in case
          // finds the existing rule.
          if (CaseInsensitiveComparer.Default.Compare(((StyleSheetRule)(val)).ClassName, ssRule.ClassName) == 0)
          {
            found = true;
            break;
          }
          i++;
        }
        if (found)
        {
          m_list[i] = ssRule;
          return i;
        }
        else
          return m_list.Add(ssRule);
      }
      else
      {
        m_stylesTable.Add(ssRule.ClassName, ssRule);
        return m_list.Add(ssRule);
      }
    }


    public bool IsFixedSize
    {
      get { return false; }
    }
    #endregion
  }
}
