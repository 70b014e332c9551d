/*
 * Abstract base that gives every field a Name, empty by default; assigning null throws
 * ArgumentNullException.
 */
using System;
using System.ComponentModel;

namespace C1.Win.Input.GrapeCity.Editors.Fields
{
  internal abstract class Field
  {
    private string a = string.Empty;

    [DefaultValue("")]
    public string Name
    {
      get => this.a;
      set
      {
        this.a = value != null ? value : throw new ArgumentNullException(nameof (value));
      }
    }
  }
}
