/*
 * Base class for items in the virtual views control that turns changes of its IsSelected
 * dependency property into internal Selected or Unselected notifications. While InternalSelection
 * is true, changes stay silent, so the owner can set selection without getting callbacks. Index
 * records the item's position; the viewer uses it to find highlight data.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
	/// <include file='Doc/VirtualViewsControlItem.xml' path='doc/*' />
	[DesignTimeVisible(false)]
	public abstract class VirtualViewsControlItem : Control, IDisposable
	{
		public static readonly DependencyProperty IsSelectedProperty =
			DependencyProperty.Register ("IsSelected", typeof (bool), typeof (VirtualViewsControlItem),
				new PropertyMetadata (false, IsSelectedChanged));

#region public

		/// <include file='Doc/VirtualViewsControlItem.xml' path='doc/Property[@name="IsSelected"]/*' />
		public bool IsSelected
		{
			get { return (bool) GetValue (IsSelectedProperty); }
			set { SetValue (IsSelectedProperty, value); }
		}

#endregion

		/// <summary>
		/// Setting IsSelected to true raises Selected and setting it to false raises Unselected; a
		/// missing handler is skipped. Nothing is raised while InternalSelection is set.
		/// </summary>
		private static void IsSelectedChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var item = (VirtualViewsControlItem) d;
			if (item.InternalSelection)
				return;
			if ((bool) e.NewValue)
			{
				if (item.Selected != null)
					item.Selected (item, EventArgs.Empty);
			}
			else
			{
				if (item.Unselected != null)
					item.Unselected (item, EventArgs.Empty);
			}
		}

		public virtual void Dispose ()
		{
		}

		/// <summary>
		/// While true, IsSelected changes do not raise Selected or Unselected.
		/// </summary>
		internal bool InternalSelection { get; set; }

		internal EventHandler Selected;
		internal EventHandler Unselected;
		internal int Index { get; set; }

		protected VirtualViewsControlItem ()
		{
		}
	}
}
