/*
 * A combo box that lists SQL Server names and raises SqlServerChanged when the user commits a
 * server name that differs from the last one seen. When its window handle is created it starts an
 * asynchronous server lookup, and the callback fills the drop-down. _previousValue is shared by
 * the focus, selection and validation handlers. OnGotFocus records the current text. The commit,
 * lost-focus and validated paths compare against it, raise the event on a difference, and then
 * store the new value.
 */
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  /// <summary>
  /// UI Control for working with the SQL Server Connection Builder in the DataSource Designer
  /// </summary>
  internal sealed class SqlServerComboBox : ComboBoxEx
  {
    /// <summary>
    /// Last name reported or seen on focus; while it is null no comparison can match, so the first
    /// commit, focus loss or validation always raises SqlServerChanged.
    /// </summary>
    private string _previousValue = null;

    public SqlServerComboBox(IServiceProvider serviceProvider)
      : base(serviceProvider, null)
    {
      return;
    }

    protected override void OnHandleCreated(EventArgs e)
    {
      base.OnHandleCreated(e);

      // The busy cursor stays until the lookup callback restores the default cursor in its finally
      // block.
      this.Cursor = Cursors.AppStarting;
      SqlServerBrowser.GetServerNamesAsync(this.GetServerNamesCallbackHandler, this);
      return;
    }

    /// <summary>
    /// Receives the lookup result as state; anything other than a string[] adds no items, but the
    /// cursor is still reset and EndUpdate still runs.
    /// </summary>
    private void GetServerNamesCallbackHandler(object state)
    {
      string[] serverNames = state as string[];

      BeginUpdate();
      try
      {
        if (serverNames != null)
        {
          Items.AddRange(serverNames);
        }
      }
      finally
      {
        this.Cursor = Cursors.Default;
        EndUpdate();
      }
    }

    #region Events, Event-Handling, and Event-Notifying

    public event EventHandler SqlServerChanged;

    protected override void OnSelectionChangeCommitted(EventArgs e)
    {
      base.OnSelectionChangeCommitted(e);

      // A committed selection equal to the stored string is ignored; a null previous value or no
      // selection always falls through and raises the event.
      if ((_previousValue != null) && (this.SelectedIndex >= 0)
        && (this.SelectedItem is string) && (_previousValue == (string)this.SelectedItem))
      {
        return;
      }

      this.Validate();
      _previousValue = (string)this.SelectedItem;
      return;
    }

    protected override void OnLostFocus(EventArgs e)
    {
      base.OnLostFocus(e);

      // Compares the typed text, not the selected item, so a manually entered name is also
      // reported.
      if ((_previousValue != null) && (_previousValue == this.Text))
      {
        return;
      }

      this.Validate();
      _previousValue = this.Text;
      return;
    }

    protected override void OnGotFocus(EventArgs e)
    {
      _previousValue = this.Text;
      base.OnGotFocus(e);
      return;
    }

    protected override void OnValidated(EventArgs e)
    {
      base.OnValidated(e);

      if ((_previousValue != null) && (_previousValue == this.Text))
      {
        return;
      }

      this.Validate();
      _previousValue = this.Text;
      return;
    }

    /// <summary>
    /// Raises SqlServerChanged only when there are subscribers; callers update _previousValue
    /// afterwards.
    /// </summary>
    private void Validate()
    {
      if (this.SqlServerChanged != null)
      {
        this.SqlServerChanged(this, EventArgs.Empty);
      }
      return;
    }

    #endregion

  } // class SqlServerComboBox
} // namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
