/*
 * Models one legend entry that holds series views, style settings and a back-reference to its
 * owning layer, plus a typed collection that keeps that back-reference in step. GetLine and
 * GetBackdrop take the style stored for an index, fall back to the defaults object otherwise, and
 * return null unless the chosen style is a LineStyle3.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using ParentClass = GrapeCity.QuaveRen.Chart.Rendering.ElementBase;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LegendItem3 : ParentClass
	{
		private IMouseHandler mouseHandler;
		private bool visible = true;
		private SeriesCollection2 points = new SeriesCollection2();
		private ISeriesRange[] items;
		private SeriesStyleSettings settings = new SeriesStyleSettings();
		private IValueProvider layout = new DefaultValueProvider();
		private bool isSelected;
		private string tag;
		private SeriesLayer owner;

		public LegendItem3()
		{
		}

		public LegendItem3(ISeriesRange range)
		{
			this.points.Add(new SeriesView(range));
		}

		public IMouseHandler MouseHandler
		{
			get
			{
				return mouseHandler;
			}
			set
			{
				mouseHandler = value;
			}
		}

		public bool Visible
		{
			get
			{
				return visible;
			}
			set
			{
				visible = value;
			}
		}

		public SeriesCollection2 Points
		{
			get
			{
				return points;
			}
		}

		public ISeriesRange[] Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
			}
		}

		/// <summary>
		/// Reads element 0 with no count check, so callers rely on at least one view having been
		/// added.
		/// </summary>
		public SeriesView FirstPoint
		{
			get
			{
				return points[0];
			}
		}

		/// <summary>
		/// Smallest Count over all views, or 0 when there are none; views with counts 5, 3 and 8
		/// yield 3, and the int.MaxValue seed never escapes because the empty case returns first.
		/// </summary>
		public int MinimumOffset
		{
			get
			{
				if (points.Count == 0)
				{
					return 0;
				}

				int minimum = int.MaxValue;

				foreach (SeriesView view in points)
				{
					minimum = Math.Min(minimum, view.Count);
				}

				return minimum;
			}
		}

		public DataPointMarker Appearance
		{
			get
			{
				return settings.Marker;
			}
			set
			{
				settings.Marker = value;
			}
		}

		public SeriesStyleSettings Settings
		{
			get
			{
				return settings;
			}
		}

		public IValueProvider Layout
		{
			get
			{
				return layout;
			}
			set
			{
				layout = value;
			}
		}

		public ChartObjectBase Defaults
		{
			get
			{
				return settings.Defaults;
			}
			set
			{
				settings.Defaults = value;
			}
		}

		public bool IsDefaultEnabled
		{
			get
			{
				return Defaults.Visible;
			}
			set
			{
				Defaults.Visible = value;
			}
		}

		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				isSelected = value;
			}
		}

		public string Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		public string DefaultLabel
		{
			get
			{
				return Defaults.Name;
			}
			set
			{
				Defaults.Name = value;
			}
		}

		internal SeriesLayer Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		public Line GetLine(int index)
		{
			LineStyle3 style = (Settings != null && Settings.Contains(index) ? Settings[index].Style : Defaults) as LineStyle3;
			if (style == null)
			{
				return null;
			}
			else if (style.StrokeLine != null)
			{
				return style.StrokeLine;
			}

			return null;
		}

		/// <summary>
		/// Same index-or-defaults lookup as GetLine; a fill's backdrop gets the flip flag and is
		/// fitted to bounds before it is returned, and a fill without a backdrop yields null.
		/// </summary>
		public Backdrop GetBackdrop(int index, RectangleF bounds, bool flipped)
		{
			LineStyle3 style = (Settings != null && Settings.Contains(index) ? Settings[index].Style : Defaults) as LineStyle3;
			if (style == null)
			{
				return null;
			}
			else if (style.Fill != null)
			{
				GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop = style.Fill.Backdrop;
				if (backdrop != null)
				{
					backdrop.IsFlipped = flipped;
					backdrop.FitToRectangle(bounds);
				}

				return backdrop;
			}

			return null;
		}
	}

	/// <summary>
	/// When built with an owner layer, keeps each item's Owner pointing at that layer as items come
	/// and go.
	/// </summary>
	internal class SeriesCollection : System.Collections.CollectionBase
	{
		private SeriesLayer owner;

		public SeriesCollection()
		{
			this.owner = null;
		}

		public SeriesCollection(SeriesLayer owner)
		{
			this.owner = owner;
		}

		public int Add(LegendItem3 anObject)
		{
			return List.Add(anObject);
		}

		public LegendItem3 this[int index]
		{
			get
			{
				return (LegendItem3)(base.List[index]);
			}
		}

		public void Remove(LegendItem3 item)
		{
			List.Remove(item);
		}

		public int IndexOf(LegendItem3 item)
		{
			return List.IndexOf(item);
		}

		/// <summary>
		/// An item still listed under a different layer is first removed from that layer's Series,
		/// so it ends up with only the new owner.
		/// </summary>
		protected override void OnInsertComplete(int index, object value)
		{
			base.OnInsertComplete(index, value);
			LegendItem3 item = value as LegendItem3;
			if (owner != null && item != null)
			{
				if (item.Owner != null && !object.ReferenceEquals(item.Owner, owner))
				{
					item.Owner.Series.Remove(item);
				}

				item.Owner = owner;
			}
		}

		/// <summary>
		/// Clears Owner only when this collection has an owner, matching the insert hook.
		/// </summary>
		protected override void OnRemoveComplete(int index, object value)
		{
			base.OnRemoveComplete(index, value);
			LegendItem3 item = value as LegendItem3;
			if (owner != null && item != null)
			{
				item.Owner = null;
			}
		}

		/// <summary>
		/// Clear does not run the per-item remove hook, so each Owner is reset here before the list
		/// empties, even when this collection has no owner.
		/// </summary>
		protected override void OnClear()
		{
			foreach (object item in this)
			{
				((LegendItem3)(item)).Owner = null;
			}

			base.OnClear();
		}
	};
}
