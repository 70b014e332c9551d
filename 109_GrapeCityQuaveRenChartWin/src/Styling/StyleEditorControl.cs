/*
 * ListBox that lets the user pick, create or edit named styles for one Type through StyleManager,
 * and raises ValueChanged when the choice changes. Setting Type builds the list: a new-style
 * entry, an edit-styles entry, the saved names for type.Name, and optionally
 * StyleManager.ItemNull. Choosing the new-style entry asks for a name and saves ObjectValue under
 * it. The edit entry opens StyleEditForm, and any other entry becomes Value.
 */
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Styling;
namespace GrapeCity.QuaveRen.Chart.Win.Styling
{
  /// <summary>
  /// <b>DONOT_USE_THIS_TYPE_DIRECTLY.</b>
  /// </summary>
  internal sealed class StyleEditorControl : ListBox
  {
    private String curValue;
    private EventHandler onValueChanged;

    /// <summary>
    /// Captions of the two command entries. Selection is matched against these strings, so a style
    /// with the same name as either caption is treated as that command.
    /// </summary>
    private readonly string NEW_STYLE = strings.StyleEditorControl_NewStyle;
    private readonly string EDIT_STYLES = strings.StyleEditorControl_EditStyles;
    
    private Type type;

    private object theObject;

    /// <summary>
    /// Read only when UpdateItems rebuilds the list, so it must be set before Type to take effect.
    /// </summary>
    private bool shouldAddNullToAvailableValues;
    private IWin32Window dialogOwner;

    /// <include file="./../../doc_en/Win/StyleEditorControl.xml" 
    /// path="//StyleEditorControl/CTor1/*"/>
    public StyleEditorControl( )
    {
      BorderStyle = BorderStyle.None;

      SelectedIndexChanged += new EventHandler( selectedIndexChanged );
    }

    /// <summary>
    /// Gets or sets a value indicating whether a new item with a 
    /// <b>null</b> value of the Style property can appear in the list of 
    /// available styles.
    /// </summary>
    /// <value><b>True</b> if the item with the null value is permitted; 
    /// otherwise <b>false</b>.</value>
    public bool ShouldAddNullToAvailableValues
    {
      get
      {
        return shouldAddNullToAvailableValues;
      }
      set
      {
        shouldAddNullToAvailableValues = value;
      }
    }

    /// <summary>
    /// Gets or sets the dialog's owner window.
    /// </summary>
    public IWin32Window DialogsOwner
    {
      get
      {
        // Falls back to the control itself when no owner was set.
        return dialogOwner ?? this;
      }
      set
      {
        dialogOwner = value;
      }
    }

    /// <include file="./../../doc_en/Win/StyleEditorControl.xml" 
    /// path="//StyleEditorControl/Property[@name='ObjectValue']/*"/>
    public object ObjectValue
    {
      get
      {
        return theObject;
      }
      set
      {
        theObject = value;
      }
    }

    /// <include file="./../../doc_en/Win/StyleEditorControl.xml" 
    /// path="//StyleEditorControl/Property[@name='Value']/*"/>
    public string Value
    {
      get
      {
        return curValue;
      }
      // Assigning SelectedItem can raise SelectedIndexChanged. Its handler sets curValue again
      // from the selection and raises ValueChanged.
      set
      {
        curValue = value;
        SelectedItem = value;

        if ( string.Equals(curValue, "(custom)"))
        {
          Items.Insert( 0, NEW_STYLE );
        }
      }
    }

    /// <include file="./../../doc_en/Win/StyleEditorControl.xml" 
    /// path="//StyleEditorControl/Property[@name='Type']/*"/>
    public Type Type
    {
      get
      {
        return type;
      }
      set
      {
        type = value;
        UpdateItems();
      }
    }

    /// <summary>
    /// Dereferences type, so Type must be non-null. The new-style entry sits at index 0 and the
    /// edit-styles entry at index 1.
    /// </summary>
    private void UpdateItems()
    {
      Items.Clear();
      Items.Insert( 0, NEW_STYLE );
      this.Items.Add( EDIT_STYLES );
      foreach (object s in StyleManager.GetNames(type.Name))
      {
        this.Items.Add(s);
      }
      if (this.ShouldAddNullToAvailableValues)
      {
        this.Items.Add(StyleManager.ItemNull);
      }
    }

    /// <include file="./../../doc_en/Win/StyleEditorControl.xml" 
    /// path="//StyleEditorControl/Event[@name='ValueChanged']/*"/>
    public event EventHandler ValueChanged
    {
      add
      {
        onValueChanged += value;
      }
      remove
      {
        onValueChanged -= value;
      }
    }

    /// <summary>
    /// Runs on every selection change, and all three branches end by raising ValueChanged. After a
    /// new style is created the list is rebuilt so the name appears.
    /// </summary>
    private void selectedIndexChanged( object sender, EventArgs e )
    {
      String s = SelectedItem as string;
      if ( string.Equals(s, NEW_STYLE) )
      {
        HandleNewStyle();
        UpdateItems();
      }
      else if ( string.Equals(s, EDIT_STYLES) )
      {
        StyleEditForm form = new StyleEditForm( type );
        form.ShowDialog( this.DialogsOwner );

        // Without an object, curValue and the list are left as they were.
        if ( theObject != null )
        {
          curValue = StyleManager.GetName( theObject, null );
          UpdateItems();
        }
      }
      else
      {
        curValue = (string) this.SelectedItem;
      }

      if ( onValueChanged != null )
      {
        onValueChanged( this, e );
      }
    }

    /// <summary>
    /// A blank or cancelled name saves nothing. If the name is taken, the user confirms either
    /// dropping the object's existing name or overwriting the taken name. If the name is new but
    /// the object already has another name, the user confirms dropping that one. For example,
    /// "Blue" for an object with no saved name is saved at once without a prompt. Only a Yes result
    /// saves the style and makes the name the current value.
    /// </summary>
    void HandleNewStyle( )
    {
      StyleNameForm nameForm = new StyleNameForm( );
      nameForm.ShowDialog( this.DialogsOwner );
      string styleName = nameForm.NameFormResult;

      if ( styleName.Length > 0 )
      {
        DialogResult res;
        if ( StyleManager.ContainsValue( this.Type, styleName ) )
        {
          string overwritten;
          if ( StyleManager.ContainsValue( this.type.Name, theObject, out overwritten ) )
          {
            res = MessageBox.Show( this.DialogsOwner,
              string.Format( strings.StyleEditorControl_StyleAlreadyExistsMessageBox, overwritten ),
              strings.StyleEditorControl_StyleAlreadyExists,
              MessageBoxButtons.YesNo );

            if ( res == DialogResult.Yes )
              StyleManager.RemoveValue( this.Type.Name, theObject );
          }
          else
          {
            res = MessageBox.Show( this.DialogsOwner,
              string.Format( strings.StyleEditorControl_OverwriteStyleMessageBox, styleName ),
              strings.StyleEditorControl_StyleAlreadyExists,
              MessageBoxButtons.YesNo );
          }

          if ( res == DialogResult.Yes )
            StyleManager.RemoveValue( this.Type, styleName );
        }
        else
        {
          string overwritten;
          if ( StyleManager.ContainsValue( this.type.Name, theObject, out overwritten ) )
          {
            res = MessageBox.Show( this.DialogsOwner,
              string.Format( strings.StyleEditorControl_OverwriteStyleNameError, overwritten ),
              strings.StyleEditorControl_StyleAlreadyExists,
              MessageBoxButtons.YesNo );

            if ( res == DialogResult.Yes )
              StyleManager.RemoveValue( this.Type.Name, theObject );
          }
          else
            res = DialogResult.Yes;
        }

        if ( res == DialogResult.Yes )
        {
          StyleManager.SaveValue( theObject, styleName );
          curValue = styleName;
        }
      }

      if ( onValueChanged != null )
      {
        onValueChanged( this, EventArgs.Empty );
      }
    }
  }
}
