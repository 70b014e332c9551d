/*
 * Defines an attached Behaviors property that gives a DependencyObject a BehaviorCollection and
 * links that collection to its host.
 */
using System.Windows;
using GrapeCity.QuaveRen.Framework.Behaviors;

namespace GrapeCity.QuaveRen.Framework
{
	public static class Setup
	{
		public static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("Behaviors", typeof(BehaviorCollection), typeof(UIElement), new PropertyMetadata(OnBehaviorsChanged));
		/// <summary>
		/// Creates and stores a collection on first read, so callers never get null; storing it
		/// raises OnBehaviorsChanged, which sets its HostObject.
		/// </summary>
		public static BehaviorCollection GetBehaviors(DependencyObject obj)
		{
			var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
			if (behaviors == null)
			{
				behaviors = new BehaviorCollection();
				obj.SetValue(BehaviorsProperty, behaviors);
			}
			return behaviors;
		}

		public static void SetBehaviors(DependencyObject obj, BehaviorCollection behaviors)
		{
			obj.SetValue(BehaviorsProperty, behaviors);
		}

		/// <summary>
		/// Clears the old collection's host and binds the new one to obj; a collection that already
		/// has a host throws, so one collection can't serve two objects.
		/// </summary>
		private static void OnBehaviorsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
		{
			var oldCollection = (BehaviorCollection)args.OldValue;
			var newCollection = (BehaviorCollection)args.NewValue;
			if (oldCollection != newCollection)
			{
				if (oldCollection != null && oldCollection.HostObject != null)
					oldCollection.HostObject = null;
				if (newCollection != null && obj != null)
				{
					if (newCollection.HostObject != null)
						throw new System.InvalidOperationException("Object already has behaviors collection attached");
					newCollection.HostObject = obj;
				}
			}
		}
	}
}
