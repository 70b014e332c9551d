/*
 * Base for chart elements: it keeps the list of objects holding an element, passes dirty marks and
 * Change events up through them, and copies public properties to and from XML by reflection. The
 * first parent in the list serves Parent, RootItem and every upward walk.
 * NotifyOnAnyPropertyChange attaches graph-item values as children, and ToXml and FromXml map each
 * property to a child element of the same name.
 */
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Abstract class for all elements of chart except title.
	/// </summary>
	[Serializable]
	public abstract class Item : IGraphItem, ICloneable, IGraphXmlSerializable
	{
		/// <summary>
		/// NonSerialized, so after binary deserialization this can be null; AttachParent recreates
		/// it, and Parent, RemoveParent and the IsDirty setter check for null.
		/// </summary>
		[NonSerialized]
		private ArrayList _parents = new ArrayList();
		private bool _isAttachable = true;

		/// <summary>
		/// Initializes a new instance of the <see cref='Item'/> class.
		/// </summary>
		public Item()
		{
		}

		#region Destroy

		public void Destroy( bool descrease )
		{
			// Both operands are evaluated. The grid layout shrinks only when the first parent is a
			// ChartAreasCollection and descrease is true, and ingoing references are cleared in
			// every case.
			if ( Parent is ChartAreasCollection & descrease )
				( Parent as ChartAreasCollection ).TryToDecreaseGridLayout();
			ClearIngoingReferences();
		}

		#endregion

		#region IsAttachable

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		bool IGraphItem.IsAttachable
		{
			get
			{
				return IsAttachable;
			}
			set
			{
				IsAttachable = value;
			}
		}

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		protected virtual bool IsAttachable
		{
			get
			{
				return _isAttachable;
			}
			set
			{
				_isAttachable = value;
			}
		}

		#endregion

		#region Change/IsDirty

		/// <summary>
		/// Occurs when any of the item's values changes.
		/// </summary>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public event EventHandler Change;

		private bool isDirty;

		/// <summary>
		/// Follows first parents from the nearest ancestor to the root, excluding this item; an
		/// item without a parent gives an empty list.
		/// </summary>
		public ArrayList InternalGetParents()
		{
			var parents = new ArrayList();
			var parent = Parent;
			while ( parent != null )
			{
				parents.Add( parent );
				parent = parent.Parent;
			}
			return parents;
		}

		#endregion

		#region Parent

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		IGraphItem IGraphItem.Parent
		{
			get { return Parent; }
		}

		internal IGraphItem[] ParentItems
		{
			get { return (IGraphItem[])_parents.ToArray( typeof( IGraphItem ) ); }
		}

		internal virtual IGraphItem Parent
		{
			get
			{
				return _parents != null && _parents.Count > 0 ? (IGraphItem)_parents[0] : null;
			}
		}

		void IGraphItem.AttachParent( IGraphItem parent )
		{
			this.AttachParent( parent );
		}

		/// <summary>
		/// Attaches the parent object to this instance and marks this instance and its parents as dirty.
		/// Passing null clears all parents.
		/// </summary>
		/// <param name="parent">Parent object.</param>
		internal virtual void AttachParent( IGraphItem parent )
		{
			if ( !_isAttachable )
				return;

			if ( _parents == null )
				_parents = new ArrayList();

			if ( parent != null )
			{
				if ( !_parents.Contains( parent ) )
				{
					// Only axes, series, backdrops, chart areas and legends may hold several
					// distinct parents; any other item that already has one throws on a second.
					// Re-attaching the same parent is allowed.
					if ( !( this is AxisBase ) && !( this is Series ) && !( this is GrapeCity.QuaveRen.Chart.Graphics.Backdrop ) && !( this is ChartArea ) && !( this is Legend ) && this._parents.Count >= 1 )
						throw new Exception( StringTable.GetString( 35517 ) );

					_parents.Add( parent );
				}

				// The setter propagates and raises Change on every true assignment, so this pair
				// always ends with the item dirty and all parents notified, even when the parent
				// was already attached.
				IsDirty = false;
				IsDirty = true;
			}
			else
			{
				// Set before clearing so the parents being dropped are still notified.
				IsDirty = true;

				_parents.Clear();
			}

			CheckPropertiesValidity();
		}

		internal void RemoveParent( IGraphItem parent )
		{
			_parents?.Remove( parent );
		}

		public void CheckPropertiesValidity()
		{
			// Climbs first parents to the root; validation runs only when that root is a
			// SharpGraphPropertyHolder whose graph is set and not loading.
			IGraphItem p = this;
			while ( p.Parent != null )
				p = p.Parent;

			SharpGraphPropertyHolder holder = p as SharpGraphPropertyHolder;
			if ( holder?.SharpGraph == null || holder.IsLoading )
				return;

			CheckPropertiesValidityImpl( holder.SharpGraph );
		}

		protected virtual void CheckPropertiesValidityImpl( ISharpGraph control )
		{
		}

		#endregion

		#region IsDirty/NotifyOnAnyPropertyChange

		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		bool IGraphItem.IsDirty
		{
			get
			{
				return IsDirty;
			}
			set
			{
				IsDirty = value;
			}
		}

		protected virtual bool IsDirty
		{
			get
			{
				return isDirty;
			}
			set
			{
				// Clearing an already clear flag does nothing, while a true assignment always
				// propagates. The check reads the virtual getter, so an override that always
				// reports false turns every false assignment into a no-op.
				if ( !value && value == IsDirty )
					return;

				isDirty = value;
				if ( isDirty )
				{
					// Each parent's setter repeats this, so the mark climbs to the root; a parent
					// reachable by two paths is notified twice.
					if ( _parents != null )
					foreach ( object parent in _parents )
					{
						( (IGraphItem)parent ).IsDirty = true;
					}
					Change?.Invoke( this, EventArgs.Empty );
				}
			}
		}

		protected virtual void NotifyOnAnyPropertyChange( object newValue )
		{
			if ( newValue is IGraphItem )
			{
				//NOTE: we can never remove parents, we can only add them, because
				//same object could be used in different contexts (e.g. the same paint in different ChartAreas)
				((IGraphItem)newValue).AttachParent(this);
			}
			else // IsDirty = true will be executed in AttachParent, no need to call it twice
				IsDirty = true;
		}

		/// <summary>
		/// Clears the flag without touching parents or raising Change.
		/// </summary>
		internal void ResetDirty() => isDirty = false;

		#endregion

		#region XML Serialization

		public string ToXmlString()
		{
			XmlDocument doc = new XmlDocument();
			// The root element is named after the full type name; the context includes data and
			// keeps no component table.
			XmlNode node = ToXml( GetType().Namespace + "." + GetType().Name, new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.ToXml, doc, true, false ) );
			doc.AppendChild( node );
			return doc.InnerXml;
		}

		XmlNode IGraphXmlSerializable.ToXml( string nodeName, GraphXmlSerializationContext context )
		{
			return ToXml( nodeName, context );
		}

		internal virtual XmlNode ToXml( string nodeName, GraphXmlSerializationContext context )
		{
			return ToXml( nodeName, context, null );
		}

		protected XmlNode ToXml( string nodeName, GraphXmlSerializationContext context, string[] skipped )
		{
			var xml = context.Doc.CreateElement( nodeName );
			foreach ( PropertyInfo p in GetSerializableProperties( context ) )
			{
				// Properties listed in skipped, the one named SharpGraph, and those marked
				// GraphXmlNonSerializable produce no element.
				if ( ( skipped != null && skipped.Contains( p.Name ) ) || p.Name == "SharpGraph" )
					continue;

				try
				{
					if ( System.Attribute.GetCustomAttribute( p, typeof( GraphXmlNonSerializableAttribute ) ) != null )
						continue;

					var node = ChartSerializer.SerializeToXml( p.GetValue( this, null ), p.Name, context );
					xml.AppendChild( node );
				}
				catch ( System.Reflection.TargetInvocationException tie )
				{
					// Reflection wraps getter exceptions; a getter throwing ArgumentException
					// leaves only that property out, and anything else propagates.
					if ( tie.InnerException is ArgumentException )
						continue;
					else
						throw tie;
				}
			}
			return xml;
		}

		internal virtual PropertyInfo[] GetSerializableProperties( GraphXmlSerializationContext context )
		{
			return GetType().GetProperties( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
		}

		void IGraphXmlSerializable.FromXml( XmlNode node, GraphXmlSerializationContext context )
		{
			FromXml( node, context );
		}

		internal virtual void FromXml( XmlNode node, GraphXmlSerializationContext context )
		{
			foreach ( PropertyInfo p in GetSerializableProperties( context ) )
			{
				// Missing elements leave the property as it is, so partial XML changes only what
				// it names.
				var innerNode = node.SelectSingleNode( p.Name );
				if ( innerNode == null )
					continue;

				try
				{
					var target = p.GetValue( this, null );
					// The current value is passed in so an existing object can be filled; its
					// runtime type is used when it is non-null, otherwise the declared property
					// type.
					ChartSerializer.DeserializeObject(
						ref target,
						innerNode,
						target?.GetType() ?? p.PropertyType,
						context,
						p.PropertyType != typeof( string )
					);
					// Read-only properties and non-array lists are not assigned back; arrays and
					// other values replace the property.
					if ( p.CanWrite && !( target is IList && !target.GetType().IsArray ) )
						p.SetValue( this, target, null );
				}
				catch ( Exception ex )
				{
					// Without StrictImport, any failure, including one from the setter, skips the
					// property and the import continues.
					if ( context.StrictImport )
						throw ex;
				}
			}
		}

		#endregion

		#region ICloneable Members

		public virtual object Clone()
		{
			// Shallow copy: referenced objects and Change subscribers are shared with the
			// original, and the dirty flag is copied.
			Item clone = (Item)MemberwiseClone();
			// A fresh empty list keeps the clone detached from the original's parents.
			clone._parents = new ArrayList();

			return clone;
		}

		/// <summary>
		/// Clears the properties of the parent items that reference this item.
		/// </summary>
		internal virtual void ClearIngoingReferences()
		{
			if ( Parent == null )
				return;

			var parents = this.ParentItems;
			foreach ( var parent in parents )
			{
				var properties = parent.GetType().GetProperties( System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public );
				foreach ( var property in properties )
				{
					// Only non-indexed writable properties holding this very instance are set to
					// null; the parent list itself stays unchanged.
					if( property.GetIndexParameters().Length == 0 && property.CanWrite && property.GetValue( parent, null ) == this )
						property.SetValue( parent, null, null );
				}
			}
		}

		#endregion

		#region GraphXmlNonSerializable Members

		/// <summary>
		/// Non-serializable
		/// Gets the root of the Parent.
		/// </summary>
		[GraphXmlNonSerializable]
		[Browsable( false )]
		internal IGraphItem RootItem
		{
			get
			{
				// An item without a parent is its own root.
				IGraphItem parent = this;
				while ( parent.Parent != null )
				{
					parent = parent.Parent;
				}
				return parent;
			}
		}

		#endregion

	}
}
