using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior
{
	/// <summary>
	/// Represents a collection of Glyph objects that are maintained by a designer for a specific UI layer of behavior.
	/// </summary>
	public sealed class Adorner
	{
		/// <summary>
		/// Initializes a new instance of the Adorner class using the specified behavior service.
		/// </summary>
		/// <param name="behaviorService"></param>
		public Adorner(BehaviorService behaviorService) : this()
		{
			BehaviorService = behaviorService;
		}

		/// <summary>
		/// Initializes a new instance of the Adorner class.
		/// </summary>
		public Adorner()
		{
			// Every adorner starts with an empty glyph list and enabled.
			Glyphs = new GlyphCollection();
			Enabled = true;
		}

		/// <summary>
		/// Gets or sets the behavior object that accompanies this Adorner object.
		/// </summary>
		public BehaviorService BehaviorService { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether this Adorner is enabled.
		/// </summary>
		public bool Enabled { get; set; }

		/// <summary>
		/// Gets a collection of all Glyph objects that this Adorner contains.
		/// </summary>
		public GlyphCollection Glyphs { get; private set; }

		/// <summary>
		/// Invalidates the entire Adorner and causes a paint message to be sent to the control.
		/// </summary>
		public void Invalidate()
		{
			Invalidate(Rectangle.Empty);
		}

		/// <summary>
		/// Invalidates the specified region of 
		/// the Adorner by adding it to the Adorner update region
		///which is the region that will be repainted during the next paint operation, and causes a paint message to 
		///be sent to the control.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Invalidate(Rectangle rectangle)
		{
			// An adorner built with the parameterless constructor has no service, so invalidation
			// does nothing until one is assigned.
			if (BehaviorService == null)
				return;
			// Each glyph paints straight onto the adorner window graphics; Rectangle.Empty is
			// passed on as the clip rectangle unchanged.
			Graphics adornerWindowGraphics = BehaviorService.AdornerWindowGraphics;
			foreach (Glyph glyph in Glyphs)
				glyph.Paint(new PaintEventArgs(adornerWindowGraphics, rectangle));
		}

		/// <summary>
		/// Invalidates the specified region of the Adorner by adding it to the Adorner update region.
		/// </summary>
		/// <param name="region"></param>
		public void Invalidate(Region region)
		{
			if (region == null)
				throw new ArgumentNullException("region");
			// Unlike the rectangle overload, this one dereferences BehaviorService without a null
			// check.
			RectangleF bounds = region.GetBounds(BehaviorService.AdornerWindowGraphics);
			// The casts truncate toward zero, so bounds of 2.7,3.9 with size 10.5 by 4.2 become
			// 2,3 with size 10 by 4.
			Rectangle rectangle = new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);
			Invalidate(rectangle);
		}
	}
}
