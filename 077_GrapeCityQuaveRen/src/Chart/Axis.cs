/*
 * Implements the standard chart axes, which share AxisBase's settings but have a fixed name and
 * keep a cached core axis built from those settings. ToCoreObject rebuilds the cached core axis
 * through convertToCore only when the axis is dirty, has no cache yet, or a new nonzero generation
 * is requested. Marking the axis dirty also notifies every custom axis in the owning
 * AxesCollection. Clone copies the settings but drops the cache, and EqualsByProperties compares
 * two axes by their labels and a fixed set of display properties.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.InternalC;
using GrapeCity.QuaveRen.Chart.Core.Objects;


namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Specified standard axes types.
	/// </summary>
	public enum StandardAxis
	{
		/// <summary>
		/// Standard X axis.
		/// </summary>
		AxisX,
		/// <summary>
		/// Second X axis (top).
		/// </summary>
		AxisX2,
		/// <summary>
		/// Standard Y axis.
		/// </summary>
		AxisY,
		/// <summary>
		/// Second Y axis (right).
		/// </summary>
		AxisY2
	}

	/// <summary>
	/// Represents standard axis in SharpGraph.
	/// </summary>
	[Serializable]
	[DesignerSerializer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.NodeSerializer, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
	[TypeConverter(typeof(InternalC.AxisTypeConverter))]
	public sealed class Axis: AxisBase, IComparableByProperties
	{
		/// <summary>
		/// Generation the cached coreAxis was last built for. It is set on each rebuild in
		/// ToCoreObject and reset to zero on clone.
		/// </summary>
		[NonSerialized]
		private int curGeneration;
		/// <summary>
		/// Initializes an instance of the Axis class
		/// </summary>
		public Axis()
		{}

		/// <summary>
		/// Initializes an instance of the Axis class using specified standard axis type and xml description as parameters
		/// </summary>
		public Axis(string xml):this(xml, null)
		{}
		/// <summary>
		/// Parses the XML text into a document and loads this axis from its root element. If no
		/// context is passed, a fresh FromXml context over the parsed document is used. AxisBase's
		/// constructor runs first, so FromXml starts from the default sub-objects.
		/// </summary>
		public Axis(string xml, GraphXmlSerializationContext context):this()

		{
			System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						
			doc.Load(new System.IO.StringReader(xml));

			FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
		}

		/// <summary>
		/// Clone correct axis
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			// CloneTo gives the clone its own fonts, ticks, line, scroll and labels. The cached
			// core axis and its generation are cleared, so the clone's first ToCoreObject builds
			// its own core axis instead of sharing this one's.
			Axis clone = (Axis)base.Clone();
			this.CloneTo(clone);
			clone.curGeneration = 0;
			clone.coreAxis = null;
			return clone;
		}

        /// <summary>
        /// Gets name of the standard axis.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [GraphXmlNonSerializable]
        public override string Name
		{
			get
			{
				return base.Name;
			}
			set
			{
				// A standard axis name can only be assigned internally through SetName; any public
				// assignment throws.
				throw new InvalidOperationException("Can't change name for standard axis");
			}
		}

		internal void SetName(string name)
		{
			base.Name = name;
		}

        /// <summary>
        /// Invalidation cuztom axes with different tag. Standart axes invlaidation just invalidate all custom axes
        /// </summary>
        protected override bool IsDirty
        {
            set
            {
                // Returning on an unchanged value keeps repeated dirty or clean marks from
                // re-notifying. A real change goes to the base and then to every custom axis of
                // the parent, but only if that parent is an AxesCollection.
                if (IsDirty == value)
                    return;

                    base.IsDirty = value;
                    AxesCollection owner = Parent as AxesCollection;
                    if (owner != null)
                        owner.NotifyAllCustomAxes();
            }
        }

        internal override CoreObject ToCoreObject(int generation)
		{
			// Rebuilds when dirty, when nothing is cached, or when a nonzero generation differs
			// from the cached one. For example, with curGeneration 3 and a clean axis, a call with
			// 0 or 3 returns the cached axis, while a call with 4 rebuilds it and stores 4.
			if (((IGraphItem)this).IsDirty || coreAxis == null || generation != 0 && generation != curGeneration)
			{
				coreAxis = convertToCore(null, generation);
				((IGraphItem)this).IsDirty = false;
				curGeneration = generation;
				// ApplyAASettingsToCoreObject runs only on a freshly built core axis; a cached one
				// is returned as is.
				ApplyAASettingsToCoreObject(coreAxis);
			}

			return coreAxis;
		}

		bool IComparableByProperties.EqualsByProperties(object obj)
		{	
			if (obj is Axis)
			{
				Axis axis = (Axis)obj;
				// A null Labels on exactly one side means the axes are unequal. Labels are then
				// compared pairwise in order, so the same labels in a different order are also
				// unequal.
				if (this.Labels == null && (axis.Labels != null) || axis.Labels == null && (this.Labels != null))
				{
					return false;
				}
				if (this.Labels != null && axis.Labels != null)
				{
					if (this.Labels.Count == axis.Labels.Count)
					{
						for (int i = 0; i < this.Labels.Count; i++)
						{
							if (this.Labels[i] != axis.Labels[i])
							{
								return false;
							}
						}
					}
					else return false;
				}
				// Arrow, Position, TickOffset, SmartLabels and StaggerLabels are not part of this
				// comparison.
				if (!this.AxisType.Equals(axis.AxisType))
					return false;
				if (!this.Min.Equals(axis.Min))
					return false;
				if (!this.Max.Equals(axis.Max))
					return false;
				if (!this.Title.Equals(axis.Title))
					return false;
				if (!this.TitleFont.Equals(axis.TitleFont))
					return false;
				if (!this.MajorTick.Equals(axis.MajorTick))
					return false;
				if (!this.MinorTick.Equals(axis.MinorTick))
					return false;
				if (!this.Line.Equals(axis.Line))
					return false;
				if (!this.LabelFont.Equals(axis.LabelFont))
					return false;
				if (!this.LabelsGap.Equals(axis.LabelsGap))
					return false;
				if (this.LabelFormat != axis.LabelFormat)
					return false;
				if (!this.LabelsInside.Equals(axis.LabelsInside))
					return false;
				if (!this.LabelsAtBottom.Equals(axis.LabelsAtBottom))
					return false;
				if (!this.Scale.Equals(axis.Scale))			
					return false;
				if (!this.DisplayScale.Equals(axis.DisplayScale))
					return false;
				if (!this.Visible.Equals(axis.Visible))				
					return false;
				if (!this.LabelsVisible.Equals(axis.LabelsVisible))
					return false;
				return true;
			}
			// For an argument that is not an Axis, the result falls back to base.Equals.
			return base.Equals(obj);
		}
	}
}
