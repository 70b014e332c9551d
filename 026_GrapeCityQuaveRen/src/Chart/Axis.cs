/*
 * Represents a standard chart axis that can be created empty or from an XML string, and caches the
 * core-layer axis object it produces for rendering. ToCoreObject rebuilds that cached object only
 * when the axis is dirty, has no cached object yet, or is asked for a nonzero generation different
 * from the last one used. Clone resets both the cache and the generation, so a copy always builds
 * its own core object. Marking the axis dirty also makes a parent AxesCollection notify its custom
 * axes. The public Name setter always throws, so renaming goes only through the internal SetName.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using System.Xml;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.InternalC;
using System.IO;

namespace GrapeCity.QuaveRen.Chart
{
	[DesignerSerializer( "GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof( CodeDomSerializer ) )]
	[TypeConverter( typeof( AxisTypeConverter ) )]
	[Serializable]
	public sealed class Axis : AxisBase, IComparableByProperties
	{
		#region constructors
		public Axis()
			: base()
		{ }

		public Axis( string xml )
			: this( xml, null )
		{ }

		/// <summary>
		/// Runs the parameterless constructor first so defaults exist, then parses the whole string
		/// and reads only its root element. When no context is passed, a new FromXml context over
		/// the parsed document is created. Malformed XML throws from Load before FromXml runs.
		/// </summary>
		public Axis( string xml, GraphXmlSerializationContext context )
			: this()
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( new StringReader( xml ) );
			FromXml( doc.DocumentElement, context ?? new GraphXmlSerializationContext( GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false ) );
		}
		#endregion

		/// <summary>
		/// CloneTo gives the clone its own copies of the fonts, ticks, line, scroll and labels.
		/// Clearing coreAxis and curGeneration stops the clone from returning the original's cached
		/// core object on its first ToCoreObject call.
		/// </summary>
		public override object Clone()
		{
			Axis clone = (Axis)base.Clone();
			CloneTo( clone );
			clone.curGeneration = 0;
			clone.coreAxis = null;

			return clone;
		}

		#region overriden properties
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[GraphXmlNonSerializable]
		public override string Name
		{
			get
			{
				return base.Name;
			}
			// Every assignment throws, even one that repeats the current name; internal code
			// renames through SetName instead.
			set
			{
				// we prevent changing name of V_AxisX1, see AT-56378
				throw new InvalidOperationException( "Can't change name for standard axis" );
			}
		}

		/// <summary>
		/// Internal access to SetName method.
		/// </summary>
		/// <param name="name">New name value.</param>
		internal void SetName( string name )
		{
			base.Name = name;
		}

		protected override bool IsDirty
		{
			set
			{
				#region
				// Returning early on an unchanged value means custom axes are notified only when
				// the flag really flips.
				if ( IsDirty == value )
					return;

				base.IsDirty = value;

				// Parent is read through IGraphItem. When the axis is not inside an
				// AxesCollection, no notification is sent.
				AxesCollection axes = ( (IGraphItem)this ).Parent as AxesCollection;
				if ( axes != null )
					axes.NotifyAllCustomAxes();
				#endregion
			}
		}
		#endregion


		#region additional methods



		internal override Core.Objects.CoreObject ToCoreObject( int generation )
		{
			#region
			// Say curGeneration is 3 and the axis is clean and cached: generation 0 or 3 returns
			// the cache, and generation 4 rebuilds. A dirty flag or a missing cache forces a
			// rebuild for any generation.
			if ( ( (IGraphItem)this ).IsDirty || coreAxis == null || ( ( generation != 0 && generation != curGeneration ) ) )
			{
				// The top-level axis is built with no parent axis. The dirty flag is cleared and
				// the generation recorded afterwards, so a rebuild requested with generation 0
				// stores 0.
				coreAxis = convertToCore( null, generation );

				( (IGraphItem)this ).IsDirty = false;
				curGeneration = generation;
				ApplyAASettingsToCoreObject( coreAxis );
			}
			return coreAxis;
			#endregion
		}

		#endregion			

		#region IComparableByProperties Members

		/// <summary>
		/// Labels must be null on both sides, or match in count and order. After that, each listed
		/// property is compared with Equals, and LabelFormat with string inequality. Arrow,
		/// Position, TickOffset, SmartLabels, StaggerLabels and Scroll are not compared. Objects
		/// that are not an Axis fall back to base Equals.
		/// </summary>
		bool IComparableByProperties.EqualsByProperties( object obj )
		{
			#region
			if ( obj is Axis )
			{
				Axis axis2 = (Axis)obj;
				if ( ( this.Labels == null && axis2.Labels != null ) || ( axis2.Labels == null && this.Labels != null ) )
					return false;

				if ( this.Labels != null && axis2.Labels != null )
				{
					if ( this.Labels.Count == axis2.Labels.Count )
					{
						for ( int i = 0; i < this.Labels.Count; i++ )
						{
							// Uses the element type's != operator, which compares references
							// unless that type overloads it.
							if ( this.Labels[i] != axis2.Labels[i] )
								return false;
						}
					}
					else
						return false;
				}

				if ( !this.AxisType.Equals( axis2.AxisType ) )
					return false;
				if ( !this.Min.Equals( axis2.Min ) )
					return false;
				if ( !this.Max.Equals( axis2.Max ) )
					return false;
				if ( !this.Title.Equals( axis2.Title ) )
					return false;
				if ( !this.TitleFont.Equals( axis2.TitleFont ) )
					return false;
				if ( !this.MajorTick.Equals( axis2.MajorTick ) )
					return false;
				if ( !this.MinorTick.Equals( axis2.MinorTick ) )
					return false;
				if ( !this.Line.Equals( axis2.Line ) )
					return false;
				if ( !this.LabelFont.Equals( axis2.LabelFont ) )
					return false;
				if ( !this.LabelsGap.Equals( axis2.LabelsGap ) )
					return false;
				if ( this.LabelFormat != axis2.LabelFormat )
					return false;
				if ( !this.LabelsInside.Equals( axis2.LabelsInside ) )
					return false;
				if ( !this.LabelsAtBottom.Equals( axis2.LabelsAtBottom ) )
					return false;
				if ( !this.Scale.Equals( axis2.Scale ) )
					return false;
				if ( !this.DisplayScale.Equals( axis2.DisplayScale ) )
					return false;
				if ( !this.Visible.Equals( axis2.Visible ) )
					return false;
				if ( !this.LabelsVisible.Equals( axis2.LabelsVisible ) )
					return false;

				return true;
			}
			else
				return base.Equals( obj );
			#endregion
		}
		#endregion

		#region extra fields
		/// <summary>
		/// Unique numeration of ordered clone to check whether or not does it really need recloning.
		/// </summary>
		[NonSerialized]
		private int curGeneration = 0;
		#endregion
	}
}
