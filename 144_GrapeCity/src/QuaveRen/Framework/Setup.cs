using System;
using System.Windows;
using GrapeCity.QuaveRen.Framework.Behaviors;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Framework
{
  ///<summary>
  /// Provides access to attached behaviors.
  ///</summary>
  public static class Setup
  {
    ///<summary>
    /// Identifies the BehaviorsProperty.
    ///</summary>
    public static readonly DependencyProperty BehaviorsProperty =
      DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(UIElement),
                                          new PropertyMetadata(OnBehaviorsChanged));

    /// <summary>
    /// Gets the behaviors attached to the object, creating the collection on first access.
    /// </summary>
    /// <param name="obj">The object the behaviors are attached to.</param>
    /// <returns>The attached behaviors collection.</returns>
    public static BehaviorCollection GetBehaviors(DependencyObject obj)
    {
      // This getter creates a collection on first use so markup can add items without declaring
      // one.
      var result = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
      if (result == null)
      {
        result = new BehaviorCollection();
        // Storing the new collection raises OnBehaviorsChanged, which sets the host.
        obj.SetValue(BehaviorsProperty, result);
      }
      return result;
    }

    /// <summary>
    /// Sets the behaviors attached to the object.
    /// </summary>
    /// <param name="obj">The object to attach the behaviors to.</param>
    /// <param name="behaviors">The behaviors collection.</param>
    public static void SetBehaviors(DependencyObject obj, BehaviorCollection behaviors)
    {
      obj.SetValue(BehaviorsProperty, behaviors);
    }

    private static void OnBehaviorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      // ReSharper disable once AccessToStaticMemberViaDerivedType ReferenceEqualsWithValueType
      var oldBehaviors = (BehaviorCollection)args.OldValue;
      var newBehaviors = (BehaviorCollection)args.NewValue;
      // ReSharper disable once ReferenceEqualsWithValueType
      if (oldBehaviors != newBehaviors)
      {
        // The old collection is detached first so its behaviors release this object before the new
        // ones attach.
        if ((oldBehaviors != null) && (oldBehaviors.HostObject != null))
        {
          oldBehaviors.HostObject = null;
        }
        if ((newBehaviors != null) && (obj != null))
        {
          // One collection cannot serve two objects, since each behavior has a single host.
          if (newBehaviors.HostObject != null)
          {
            throw new InvalidOperationException("Object already has behaviors collection attached");
          }
          newBehaviors.HostObject = obj;
        }
      }
    }
  }
}
