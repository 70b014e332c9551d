using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Behaviors;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
  /// <summary>
  /// Represents behavior of the <see cref="TextBox">text box</see> element which is able to update binding source of the text property each time a key is pressed
  /// </summary>
  public class UpdateSourceOnKeyPress : Behavior<TextBox>
  {
    /// <summary>Represents list of keys that will cause a text box to update binding source property.</summary>
    public enum UpdateOnPress
    {
      /// <summary>Update text box binding source property only when the Enter key is pressed.</summary>
      EnterKey,
      /// <summary>Update text box binding source property whenever any key is pressed.</summary>
      AnyKey
    };

    ///<summary>
    /// Identifies the UpdateOn dependency property.
    ///</summary>
    public static readonly DependencyProperty UpdateOnProperty =
      DependencyProperty.Register("UpdateOn", typeof(UpdateOnPress), typeof(UpdateSourceOnKeyPress),
                                  new PropertyMetadata(UpdateOnPress.EnterKey));

    /// <summary>
    /// Gets or sets a value indicating when to update the binding.
    /// </summary>
    public UpdateOnPress UpdateOn
    {
      // EnterKey is the default, so without a setting the source is updated only on Enter.
      get { return (UpdateOnPress) GetValue(UpdateOnProperty); }
      set { SetValue(UpdateOnProperty, value); }
    }

    private void HostOnKeyDown(object sender, KeyEventArgs keyEventArgs)
    {
      // In EnterKey mode the work is done on KeyDown and the KeyUp handler returns at once, and in
      // AnyKey mode the reverse, so each key updates the source once.
      if (UpdateOn != UpdateOnPress.EnterKey)
      {
        return;
      }
      var element = sender as FrameworkElement;
      // ReSharper disable once PossibleUnintendedReferenceComparison
      if (element != null && keyEventArgs.Key == Key.Return)
      {
        // GetBindingExpression returns null when Text is not bound, and UpdateSource then throws
        // NullReferenceException.
        element.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      }
    }

    private void HostOnKeyUp(object sender, KeyEventArgs keyEventArgs)
    {
      if (UpdateOn != UpdateOnPress.AnyKey)
      {
        return;
      }
      // KeyUp is used so the text already holds the typed character when the source is updated.
      var element = sender as FrameworkElement;
      if (element != null)
      {
        element.GetBindingExpression(TextBox.TextProperty).UpdateSource();
      }
    }


    /// <summary>
    /// Connects to the specified associated object.
    /// </summary>
    /// <param name="host">The host object to attach to.</param>
    protected override void Attach(TextBox host)
    {
      // Both handlers are always attached; UpdateOn is read on each key so it can change while
      // attached.
      host.KeyDown += HostOnKeyDown;
      host.KeyUp += HostOnKeyUp;
    }

    /// <summary>
    /// Invokes on host detached event
    /// </summary>
    /// <param name="host">The host object to detach from.</param>
    protected override void Detach(TextBox host)
    {
      // The handlers must be removed here, or a text box that outlives the behavior keeps updating
      // through it.
      host.KeyDown -= HostOnKeyDown;
      host.KeyUp -= HostOnKeyUp;
    }
  }
}
