using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	/// <summary>
	/// Provides a panel that handles all drawing internally (using Double Buffering)
	/// to prevent flickering.
	/// </summary>
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	class FlickerFreePanel
		: Panel
	{
		/// <summary>
		/// The three styles together give double-buffered, owner-handled painting with no separate
		/// background erase, so the panel doesn't flicker.
		/// </summary>
		public FlickerFreePanel() :
			base()
		{
			this.SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			this.SetStyle( ControlStyles.UserPaint, true );
			this.SetStyle( ControlStyles.DoubleBuffer, true );
		}
	}
}
