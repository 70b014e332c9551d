#region Using directives
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Graphics.Extensions;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using System.Drawing.Drawing2D;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Reprezent object that support custom pre- and post-drawing</summary>
	internal abstract class ControlDrawCallback : CoreObject, CustomizableDrawer
	{
		/// <summary>Custom pre-drawing handler</summary>
		public event DrawEventHandler PreDraw;

		/// <summary>Custom post-drawing handler</summary>
		public event DrawEventHandler PostDraw;

		protected AntiAliasMode aaMode;
		/// <summary>Gets and sets antialiased drawing mode</summary>
		public AntiAliasMode AAMode
		{
			get
			{
				return aaMode;
			}
			set
			{
				aaMode = value;
			}
		}
		
		/// <summary>Invokes custom pre-draw method</summary>
		protected void OnPreDraw(Device device)
		{
			// Every push must be matched by the pop in OnPostDraw. Callers pair them through
			// try/finally.
			device.PushAntiAliasingMode( aaMode );
			if( PreDraw != null)
				PreDraw(this, device);
		}

		/// <summary>Invokes custom post-draw method</summary>
		protected void OnPostDraw(Device device)
		{
			try
			{
				if( PostDraw != null)
					PostDraw(this, device);
			}
			finally
			{
				// The pop runs even if a PostDraw handler throws, so the device's anti-aliasing
				// stack stays balanced.
				device.PopAntiAliasingMode( aaMode );
			}
		}


	}
}
