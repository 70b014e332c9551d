/*
 * Defines the standard chart axis, a sealed AxisBase whose name can be assigned only by
 * AxesCollection through SetNameInternal. It caches its rendering model between draws and can be
 * compared with another axis property by property. DrawCore rebuilds the cached model only when
 * needed. Any change of the dirty flag is passed to the owning AxesCollection so that its custom
 * axes are rebuilt as well.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Represents an axis of a chart.
	/// </summary>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.Axis"/>
	/// <seealso cref="GrapeCity.QuaveRen.Chart.CustomAxis"/>
	/// <include file='Doc\Objects.uex' path='docs/doc[@for="Axis"]/AxisBase/*'/>
	/// <include file='Doc\Objects.uex' path='docs/doc[@for="Axis"]/AxisType/*'/>
	/// <include file="Doc/Axis.uex" path="docs/doc[@for='Axis']/ctor/*" />
	/// <include file="Doc/Axis.uex" path="docs/doc[@for='Axis']/CtorString/*" />
	/// <include file='Doc\AxisBase.uex' path='docs/doc[@for="Axis"]/Example/*'/>
	/// <include file='Doc\FigureBase.uex' path='docs/doc[@for="Axis"]/See/*' />
	/// <include file="Doc/Objects.uex" path="docs/doc[@for='Axis']/AxesCollection/*" />
	/// <seealso cref="CustomAxis"/>
	[Serializable]
	[TypeConverter( typeof( AxisConverter ) )]
	[DesignerSerializer( "GrapeCity.QuaveRen.Chart.Win.Serialization.NodeSerializer, GrapeCity.QuaveRen.Chart.Win, Version=15.0.1.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design" )]
	public sealed class Axis : AxisBase, IComparableByProperties
	{
		/// <summary>
		/// The dirtyOption used for the last rebuild. It is not serialized, so a deserialized axis
		/// starts at 0 and decides whether to rebuild only from its other conditions.
		/// </summary>
		[NonSerialized]
		private int lastDirtyOption = 0;

		/// <include file='Doc\Axis.uex' path='docs/doc[@for="Axis.Ctor"]/*'/>
		public Axis( )
		{}

		/// <include file='Doc\Axis.uex' path='docs/doc[@for="Axis.Ctor_String"]/*'/>
		public Axis( string xml ) : this( xml, null )
		{}

		/// <include file='Doc\Axis.uex' path='docs/doc[@for="Axis.Ctor_String_Context"]/*'/>
		public Axis( string xml, GraphXmlSerializationContext context ) : this()
		{
			// Parses the XML string and loads the axis from its root element. Without a context, a
			// new FromXml context is created for this document.
			var doc = new XmlDocument();
			doc.Load( new StringReader( xml ) );
			FromXml( doc.DocumentElement, context == null ? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) : context );
		}

		#region bugDesignTime
		/// <exclude/>
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		[GraphXmlNonSerializable]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// Public renaming always throws because AxesCollection ties each standard axis's
				// name to its slot; the collection names axes through SetNameInternal instead.
				throw new InvalidOperationException( StringTable.GetString( 34010 ) );
			}
		}

		internal void SetNameInternal( String value )
		{
			base.Name = value;
		}
		#endregion

		#region ICloneable Members

		/// <exclude/>
		public override object Clone()
		{
			// Resetting lastDirtyOption and PlotContext makes the copy build its own model on its
			// first draw instead of sharing the source's.
			var c = (Axis)base.Clone();
			CloneTo( c );
			c.lastDirtyOption = 0;
			c.PlotContext = null;
			return c;
		}

		#endregion

		#region cachedChartAxis

		/// <exclude/>
		protected override bool IsDirty
		{
			set
			{
				// Only a real change is handled, so repeated dirty signals coming back from custom
				// axes do not notify the collection again.
				if ( this.IsDirty == value )
					return;
				base.IsDirty = value;
				// The parent is an AxesCollection only once the axis has been added to one;
				// otherwise no other item is notified.
				var axes = ( (IGraphItem)this ).Parent as AxesCollection;
				if ( axes != null )
					axes.MarkCustomAxesDirty();
			}
		}

		/// <exclude/>
		internal override ElementBase DrawCore( int dirtyOption )
		{
			// The cached model is rebuilt when the axis is dirty, when no model exists yet, or
			// when a nonzero dirtyOption differs from the last one used; a zero option never
			// forces a rebuild. For example, after a build with 2, calling with 0 or 2 reuses
			// PlotContext, while calling with 3 rebuilds it.
			if ( ( (IGraphItem)this ).IsDirty || PlotContext == null || ( dirtyOption != 0 && dirtyOption != lastDirtyOption ) )
			{
				// A standard axis builds its model with no parent model, unlike a custom axis,
				// which passes its parent's.
				PlotContext = CreateAxisModel( null, dirtyOption );
				( (IGraphItem)this ).IsDirty = false;
				lastDirtyOption = dirtyOption;

				// Anti-aliasing is applied only to a freshly built model; a reused model is
				// returned as it is.
				ApplyAntiAliasMode( PlotContext );
			}

			return PlotContext;
		}

		#endregion

		#region IComparable members

		bool IComparableByProperties.MatchesProperties( object obj )
		{
			// Against anything other than an Axis, null included, the result falls back to base
			// Equals.
			var other = obj as Axis;
			if ( other == null )
				return base.Equals( obj );
			// Labels must be both null or both present. Lists that are present must have the same
			// count and the same item at each index, compared with !=.
			if ( ( this.Labels != null || other.Labels != null ) && ( this.Labels == null || other.Labels == null ) )
			{
				return false;
			}

			if ( this.Labels != null && other.Labels != null )
				if ( this.Labels.Count == other.Labels.Count )
				{
					for ( int i = 0; i < this.Labels.Count; i++ )
						if ( this.Labels[i] != other.Labels[i] )
							return false;
				}
				else
					return false;

			// The remaining checks compare scalar and style properties one by one and stop at the
			// first difference. Name and Direction are not part of the match.
			if ( !this.AxisType.Equals( other.AxisType ) )
				return false;

			if ( !this.Min.Equals( other.Min ) )
				return false;

			if ( !this.Max.Equals( other.Max ) )
				return false;

			if ( !this.Title.Equals( other.Title ) )
				return false;

			if ( !this.TitleFont.Equals( other.TitleFont ) )
				return false;

			if ( this.MajorTick.Equals( other.MajorTick ) == false )
				return false;

			if ( !this.MinorTick.Equals( other.MinorTick ) )
				return false;

			if ( !this.Line.Equals( other.Line ) )
				return false;

			if ( !this.LabelFont.Equals( other.LabelFont ) )
				return false;

			if ( !this.LabelsGap.Equals( other.LabelsGap ) )
				return false;

			// LabelFormat is compared with != rather than Equals, so two null formats count as
			// equal here.
			if ( this.LabelFormat != other.LabelFormat )
				return false;

			if ( !this.LabelsInside.Equals( other.LabelsInside ) )
				return false;

			if ( !this.LabelsAtBottom.Equals( other.LabelsAtBottom ) )
				return false;

			if ( !this.Scale.Equals( other.Scale ) )
				return false;

			if ( !this.DisplayScale.Equals( other.DisplayScale ) )
				return false;

			if ( !this.Visible.Equals( other.Visible ) )
				return false;

			if ( !this.LabelsVisible.Equals( other.LabelsVisible ) )
				return false;

			return true;
		}

		#endregion
	}
}
