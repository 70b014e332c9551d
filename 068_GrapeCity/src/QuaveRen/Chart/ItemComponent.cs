using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Base class for all elements of chart except values.
	/// </summary>
	[Serializable]
	public abstract class ItemComponent : Item, INamedComponent, IDisposable
	{
		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref='ItemComponent'/> class.
		/// </summary>
		public ItemComponent()
		{
		}

		#endregion

		#region Properties
		/// <summary>
		/// A null name makes ToString fall back to the type name.
		/// </summary>
		string name;

		[DefaultValue( null )]
		[LocalizedDescription( "Description_Item_Name" )]
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		#endregion

		#region Events

		public event EventHandler Disposed;

		/// <summary>
		/// Only raises Disposed; the instance holds no resources of its own here.
		/// </summary>
		public virtual void Dispose()
		{
			Disposed?.Invoke( this, EventArgs.Empty );
		}

		public override string ToString()
		{
			if ( name != null )
				return name;
			else
				return GetType().Name;
		}

		#endregion


	}
}
