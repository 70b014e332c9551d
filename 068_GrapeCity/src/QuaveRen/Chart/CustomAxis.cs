/*
 * Defines a secondary axis that is drawn against the standard Axis set as its Parent. The parent's
 * model is built first and passed in when this axis builds its own, and the placement and
 * derived-range settings are then copied onto the new model. Setting a parent copies its
 * direction, and marking a custom axis dirty also marks its parent. When the axis is removed from
 * a controlling collection, any series bound to it are moved back to the parent.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents a custom axis of a chart.
	/// </summary>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.Axis"/>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.CustomAxis"/>
	/// <include file='Doc\Objects.uex' path='docs/doc[@for="CustomAxis"]/AxisBase/*'/>
	/// <include file='Doc\Objects.uex' path='docs/doc[@for="CustomAxis"]/AxisType/*'/>
	/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis']/ctor/*" />
	/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis']/CtorString/*" />
	/// <include file='Doc\AxisBase.uex' path='docs/doc[@for="CustomAxis"]/Example/*'/>
	/// <include file='Doc\FigureBase.uex' path='docs/doc[@for="CustomAxis"]/See/*' />
	/// <include file="Doc/Objects.uex" path="docs/doc[@for='CustomAxis']/AxesCollection/*" />
	[Serializable]
	[TypeConverter( typeof( CustomAxisConverter ) )]
	[DesignerSerializer( "GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design" )]
	public sealed class CustomAxis : AxisBase
	{
		/// <summary>
		/// Not serialized, so after deserialization a custom axis has no parent until one is set or
		/// AxesCollection.Add assigns the item at index 0.
		/// </summary>
		[NonSerialized]
		private Axis parentAxis;
		[NonSerialized]
		private int lastDirtyOption = 0;
		/// <summary>
		/// Both flags start true and are copied to the model's IsMinFixed and IsMaxFixed flags each
		/// time it is built.
		/// </summary>
		private bool minDerived = true;
		private bool maxDerived = true;
		/// <summary>
		/// NaN is the default for both placement values; they are copied to the model's Span and
		/// ExplicitMin.
		/// </summary>
		private double placementLength = double.NaN;
		private double placementLocation = double.NaN;

		/// <include file='Doc\CustomAxis.uex' path='docs/doc[@for="CustomAxis.Ctor"]/*'/>
		public CustomAxis( )
		{
		}

		/// <include file='Doc\CustomAxis.uex' path='docs/doc[@for="CustomAxis.Ctor_String"]/*'/>
		public CustomAxis( string xml ) : this( xml, null )
		{
		}

		/// <include file='Doc\CustomAxis.uex' path='docs/doc[@for="CustomAxis.Ctor_String_Context"]/*'/>
		public CustomAxis( string xml, GraphXmlSerializationContext context ) : this()
		{
			var doc = new XmlDocument();
			doc.Load( new StringReader( xml ) );
			FromXml( doc.DocumentElement, context == null ? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) : context );
		}

		#region custom axis

		/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis.Parent']/*" />
		[DefaultValue( null )]
		[RefreshProperties( RefreshProperties.All )]
		public Axis Parent
		{
			get
			{
				return this.parentAxis;
			}
			set
			{
				// Reassigning the same parent does nothing. A new non-null parent overwrites
				// Direction with its own, while null leaves the current Direction as it is.
				if ( this.parentAxis == value )
					return;
				this.parentAxis = value;
				if ( value != null )
					this.Direction = value.Direction;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis.MinDerived']/*" />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[DefaultValue( true )]
		[RefreshProperties( RefreshProperties.All )]
		public bool MinDerived
		{
			get
			{
				return this.minDerived;
			}
			set
			{
				bool old = this.minDerived;
				// Equal values skip notification, so only an actual change is reported through
				// NotifyOnAnyPropertyChange; the other setters below follow the same rule.
				if ( old == value )
					return;

				this.minDerived = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis.MaxDerived']/*" />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[DefaultValue( true )]
		[RefreshProperties( RefreshProperties.All )]
		public bool MaxDerived
		{
			get
			{
				return this.maxDerived;
			}
			set
			{
				bool old = this.maxDerived;
				if ( old == value )
					return;

				this.maxDerived = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis.PlacementLength']/*" />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[DefaultValue( double.NaN )]
		[TypeConverter( typeof( DoubleConverterWithAuto ) )]
		[RefreshProperties( RefreshProperties.All )]
		public double PlacementLength
		{
			get
			{
				return this.placementLength;
			}
			set
			{
				// Negative lengths throw; NaN, the default, passes because NaN < 0 is false.
				if ( value < 0 )
				{
					throw new ArgumentException( String.Format( strings.LocalizedText332, value,
						StringTable.GetString( 34046 ) ), StringTable.GetString( 34046 ) );
				}

				double old = this.placementLength;
				if ( old == value )
					return;

				this.placementLength = value;
				NotifyOnAnyPropertyChange( value );
			}
		}

		/// <include file="Doc/CustomAxis.uex" path="docs/doc[@for='CustomAxis.PlacementLocation']/*" />
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[DefaultValue( double.NaN )]
		[TypeConverter( typeof( DoubleConverterWithAuto ) )]
		[RefreshProperties( RefreshProperties.All )]
		public double PlacementLocation
		{
			get
			{
				return this.placementLocation;
			}
			set
			{
				double old = this.placementLocation;
				if ( old == value )
					return;

				this.placementLocation = value;
				NotifyOnAnyPropertyChange( value );
			}
		}
		#endregion

		#region ICloneable Members

		/// <exclude/>
		public override object Clone()
		{
			// As in Axis, the copy drops the cached model and the last dirtyOption so it builds
			// its own model on its first draw.
			var c = (CustomAxis)base.Clone();
			CloneTo( c );
			c.lastDirtyOption = 0;
			c.PlotContext = null;
			return c;
		}

		#endregion


		#region IGraphItem Members

		/// <exclude/>
		protected override bool IsDirty
		{
			get
			{
				return base.IsDirty;
			}
			set
			{
				// Marking a custom axis dirty also marks its parent. If the parent was clean, its
				// setter then marks every clean custom axis in the collection, so custom axes
				// sharing that parent rebuild too.
				base.IsDirty = value;
				if ( value && this.parentAxis != null )
					( (IGraphItem)this.parentAxis ).IsDirty = true;
			}
		}

		#endregion

		#region cachedChartAxis

		internal override ElementBase DrawCore( int dirtyOption )
		{
			// Same rebuild rule as Axis: the axis is dirty, there is no cached model, or a nonzero
			// dirtyOption differs from the last one.
			if ( ( (IGraphItem)this ).IsDirty || PlotContext == null || ( dirtyOption != 0 && dirtyOption != lastDirtyOption ) )
			{
				// Without a parent nothing can be built, so null is returned and the dirty flag
				// stays set.
				if ( Parent == null )
					return null;
				// The parent's model is fetched with the same dirtyOption first, so it is current
				// before this axis builds on top of it.
				AxisBase2 parent = (AxisBase2)Parent.__nbc07fdc0d074166add6118ab( dirtyOption );
				PlotContext = CreateAxisModel( parent, dirtyOption );

				// maxDerived goes to IsMaxFixed, minDerived to IsMinFixed, placementLength to Span
				// and PlacementLocation to ExplicitMin, all after CreateAxisModel has run.
				PlotContext.IsMaxFixed = maxDerived;
				PlotContext.IsMinFixed = minDerived;
				PlotContext.Span = placementLength;
				PlotContext.ExplicitMin = PlacementLocation;

				( (IGraphItem)this ).IsDirty = false;
				lastDirtyOption = dirtyOption;

			}
			// Unlike Axis, anti-aliasing is applied on every call, including when the cached model
			// is returned.
			ApplyAntiAliasMode( PlotContext );
			return PlotContext;
		}

		/// <exclude/>
		internal override void ClearIngoingReferences()
		{
			// A custom axis with no parent has nothing to fall back to, so its references are left
			// untouched and the base cleanup is skipped as well.
			if ( this.parentAxis == null )
				return;
			// Each series among ParentItems that uses this axis for X or Y is switched to the
			// parent axis. A throw from either setter is ignored and the loop moves on to the next
			// item.
			foreach ( var item in this.ParentItems )
			{
				var series = item as Series;
				if ( series != null )
				{
					try
					{
						if ( series.AxisX == this )
							series.AxisX = this.parentAxis;
						if ( series.AxisY == this )
							series.AxisY = this.parentAxis;
					}
					catch
					{}
				}
			}
			// The base cleanup runs only after the series have been moved to the parent axis.
			base.ClearIngoingReferences();
		}

		#endregion

	}
}
