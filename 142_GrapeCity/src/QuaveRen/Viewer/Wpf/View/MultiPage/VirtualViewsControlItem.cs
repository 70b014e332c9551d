namespace GrapeCity.QuaveRen.Viewer.Wpf.View.MultiPage
{
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Represents the base control item of the <see cref="MultiPageViewer" />.
	/// </summary>
	[DesignTimeVisible(false)]
	public abstract class VirtualViewsControlItem : Control, System.IDisposable
	{
		/// <summary>
		/// Item Is Selected Dependency Property.
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty =
			 DependencyProperty.Register("IsSelected", typeof(bool), typeof(VirtualViewsControlItem), new PropertyMetadata(false, IsSelectedChanged));

		/// <summary>
		/// Gets or sets selected state of the item.
		/// </summary>
		public bool IsSelected
		{
			get => (bool)GetValue(IsSelectedProperty);
			set => SetValue(IsSelectedProperty, value);
		}

		/// <summary>
		/// Selected or Unselected is raised only for changes made from outside. While
		/// InternalSelection is set, the new value is stored and neither event fires.
		/// </summary>
		private static void IsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var vi = (VirtualViewsControlItem)d;
			if (vi.InternalSelection)
				return;
			var value = (bool)e.NewValue;
			if (value)
				vi.Selected?.Invoke(vi, System.EventArgs.Empty);
			else
				vi.Unselected?.Invoke(vi, System.EventArgs.Empty);
		}

		internal System.EventHandler Selected;
		internal System.EventHandler Unselected;

		/// <summary>
		/// Frees resources.
		/// </summary>
		public virtual void Dispose()
		{
		}

		/// <summary>
		/// While true, setting IsSelected changes the value without raising Selected or Unselected.
		/// </summary>
		internal bool InternalSelection
		{
			get;
			set;
		}

		internal int Index
		{
			get;
			set;
		}
	}
}
