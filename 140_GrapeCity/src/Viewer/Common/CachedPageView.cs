using System;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Rendering.Core;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Represents an instance of rendered page used by viewers.<br></br> 
	/// This class must be inherited. It has paramterless protected constructor
	/// that designates page device <see cref="DeviceKind.Preview"/> which is most commonly used in WinForms viewers. 
	/// Sibling class <see cref="PreviewParallelPageView"/> is the example of inheritor class:
	/// server-side part of QuaveRen Preview. 
	/// </summary>
	public abstract class CachedPageView: PageView, IDisposable
	{
		/// <summary>
		/// Disposes internal resources allocated to store the page contents.
		/// </summary>
		public abstract void Dispose();

		/// <summary>
		/// Initializes a new instance of the <see cref="CachedPageView"/> class for <see cref="DeviceKind.Preview"/>.
		/// </summary>
		protected CachedPageView():base()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CachedPageView"/> class for the specified device.
		/// </summary>
		/// <param name="device">Output device for this page view.</param>
		protected CachedPageView(DeviceKind device): base(device)
		{
		}
	}
}
