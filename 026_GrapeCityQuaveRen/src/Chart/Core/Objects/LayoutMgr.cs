using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;

using GrapeCity.QuaveRen.Chart.Axes;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Primitives;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Serie;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	#region Class LayoutMgr

	/// <summary>
	/// Arranges visible Region components in a stack along the chosen orientation, while floating
	/// components are placed on their own inside the layout rectangle. Prepare must run before
	/// RecalcLayout, because RecalcLayout reads MinDockSize and each component's MinSize.
	/// </summary>
	internal class LayoutMgr : IElastic
	{
		#region Alignment definition

		internal enum Alignment
		{
			/// <summary>
			/// Align component location to Near edge of the available layout rect.
			/// </summary>
			Near,

			/// <summary>
			/// Align component location to Center of the available layout rect.
			/// </summary>
			Center,

			/// <summary>
			/// Align component location to Far edge of the available layout rect.
			/// </summary>
			Far
		}

		#endregion

		#region Layouting fields

		//Regions and their alignment combined in an Hashtable.
		private Hashtable alignmentArray;

		//Store all chart regions.
		private ObjectsCollection components;

		//Minimal size of the layout area determining by all its subregions.
		private SizeF minSize;

        //Accumulating size of the layout area determining by all its subregions.
        private SizeF minDockSize = (SizeF)Size.Empty;

        //Layout orientation
        private Orientation orientation;
		#endregion

		#region Orientation enum

		internal enum Orientation
		{
			/// <summary>
			/// Area layout components in vertical stack, each component has minimal height and horizontal stretch.
			/// </summary>
			Vertical,

			/// <summary>
			/// Area layout components in horizontal stack, each component has minimal width and vertical stretch.
			/// </summary>
			Horizontal
		}

		#endregion

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="orientation">Component orientation.</param>
		public LayoutMgr(Orientation orientation)
		{
			//Create arrays size 0.
			components = new ObjectsCollection();

			//Save the chart orientation locally.
			this.orientation = orientation;

			//Create hashtable to store component and its alignment.
			alignmentArray = new Hashtable();
		}

		~LayoutMgr()
		{
			components.Clear();
			alignmentArray.Clear();
		}

		#region Component functions

		/// <summary>
		/// Returns collection of components aligned by this LayoutMgr.
		/// </summary>
		public ObjectsCollection Components
		{
			get
			{
				return components;
			}
		}

		/// <summary>
		/// Adds component with certain alignment to internal list.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="alignment"></param>
		public void AddComponent(Region component, AlignmentDef alignment)
		{
			//Add component to our collection
			int index = components.IndexOf(component);
			// An existing component keeps its index, so adding it again only replaces its
			// alignment. Alignments are keyed by collection index, so those indexes must stay
			// stable.
			if(index < 0) index = components.Add(component);

			//Add value to our alignment
			alignmentArray[index] = alignment;
		}

		/// <summary>
		/// Adds component with certain edge alignment to internal list.
		/// </summary>
		/// <param name="component"></param>
		/// <param name="alignment"></param>
		public void AddComponent(Region component, Alignment alignment)
		{
			AddComponent(component, new AlignmentDef(alignment));
		}

		#endregion

		/// <summary>
		/// Recalculates components boundaries within this layout manager.
		/// </summary>
		/// <param name="device"></param>
		/// <param name="layoutRect"></param>
		public void RecalcLayout(Device device, RectangleF layoutRect)
		{
			//Throw exception if not all component sizes are calculated.
			SizeF minDockSize = this.MinDockSize;
			// A NaN size means some component size was never calculated, and the ratio arithmetic
			// below would spread NaN into every rectangle.
			if(Single.IsNaN(minDockSize.Width) || Single.IsNaN(minDockSize.Height))
				throw new NotEnoughSpaceException("NaN value in min size");

			//Check enough space for sub-layouts
			float widthRatio = 1;
			float heightRatio = 1;

			// Shrinking starts only past a 3-unit tolerance. The +1 keeps the scaled total just
			// under the space: a minimum of 303 in a width of 200 gives 200 / 304, about 0.658.
			if(minDockSize.Width > layoutRect.Width + 3)
				widthRatio = layoutRect.Width / (minDockSize.Width + 1);

			if(minDockSize.Height > layoutRect.Height + 3)
				heightRatio = layoutRect.Height / (minDockSize.Height + 1);

			float totalElasticity;
			float leftoverSpace;

			if(this.orientation == Orientation.Vertical)
			{
				totalElasticity = this.VerticalElasticity;
				// Only the space left after the scaled minimum sizes is shared among the elastic
				// components.
				leftoverSpace = layoutRect.Height - minDockSize.Height * heightRatio;
			}
			else // Orientation.Horizontal == orientation
			{
				totalElasticity = this.HorizontalElasticity;
				leftoverSpace = layoutRect.Width - minDockSize.Width * widthRatio;
			}

			//StartPoint is rect from which we could calculate the elastic rectangles.
			RectangleF startPoint = new RectangleF(layoutRect.Location, Size.Empty);

			//Calculate appointed rectangles with extending the elastic rectangles.
			foreach(ChartObject obj in components)
			{
				if (obj.Visible)
				{
					//Get components and its alignment
					Region component = obj as Region;

					// The alignment is looked up by the component's current index in the
					// collection, matching the key set in AddComponent.
					AlignmentDef align = (AlignmentDef)alignmentArray[components.IndexOf(obj)];

					if (align.IsFloating)
					{
						SizeF size = SizeF.Empty;

						// An oversized floating component is cut to the layout size minus its
						// margin, floored, and never made smaller than 2. For example, a minimum
						// of 150 with margin 10 in a width of 120 gives 110, because 160 > 123.
						size.Width	= Math.Max( (float)Math.Floor( (component.MinSize.Width + align.MarginX > layoutRect.Width + 3) ? layoutRect.Width - align.MarginX : component.MinSize.Width), 2);
						size.Height = Math.Max( (float)Math.Floor( (component.MinSize.Height + align.MarginY > layoutRect.Height + 3) ? layoutRect.Height - align.MarginY : component.MinSize.Height), 2);

						RectangleF floatingRect = new RectangleF(layoutRect.Location, size);

						//Calculating the horizontal component rectangle.
						if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Default)
							floatingRect.Offset((float)align.MarginX, 0);
						else if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight)
							floatingRect.Offset(layoutRect.Width - floatingRect.Width - align.MarginX, 0);
            
						
						//Calculating the vertical component rectangle.
						if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopLeft ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top  ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.TopRight ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Default)
							floatingRect.Offset(0, (float)align.MarginY);
						else if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomRight ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.BottomLeft)
							floatingRect.Offset(0, layoutRect.Height - floatingRect.Height - align.MarginY);
            

						//Calculating the constant component rectangle.
						if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Left  ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Right ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center)
							floatingRect.Offset(0, (layoutRect.Height - floatingRect.Height)/ 2);
            
						// Center matches both this and the previous block, so it is centred on
						// both axes. Default is handled like TopLeft, so it is offset by both
						// margins.
						if(align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Top  ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Bottom ||
							align.FloatingAlignment == GrapeCity.QuaveRen.Chart.Core.Objects.Alignment.Center)
							floatingRect.Offset((layoutRect.Width - floatingRect.Width)/ 2, 0);

						// Snapping to whole units keeps edges sharp; the size is rounded up so
						// flooring the location loses no coverage.
						floatingRect.Location = new PointF( (float)Math.Floor(floatingRect.Left), (float)Math.Floor(floatingRect.Top));
						floatingRect.Width = (float)Math.Ceiling(floatingRect.Width);
						floatingRect.Height = (float)Math.Ceiling(floatingRect.Height);
						

						component.SetBoundRect(device, floatingRect);
					
					}
					else
					{
						//Calculate rect for component
						SizeF minSize = new SizeF( (float)Math.Floor(component.MinSize.Width * widthRatio),
							(float)Math.Floor(component.MinSize.Height * heightRatio) );

						Alignment edgeAlignment = align.Alignment;

						//Stack subareas vertically.
						if(this.orientation == LayoutMgr.Orientation.Vertical)
						{
							//empty space extension per an element
							float extension;

							//component has min possible height
							startPoint.Height = minSize.Height;
							startPoint.X = layoutRect.X;

							//extend vertical size if it is vertically elastic
							if (totalElasticity > 0 && component.VerticalElasticity > 0)
							{
								// Each share is floored, and its elasticity is removed from the
								// total. The last elastic component therefore takes everything
								// left over, including rounding remainders. For example, leftover
								// 101 with two components of elasticity 1 gives floor(101 / 2) =
								// 50, then floor(51 / 1) = 51.
								extension = (float)Math.Floor(leftoverSpace * component.VerticalElasticity / totalElasticity);
								startPoint.Height += extension;
								leftoverSpace -= extension;
								totalElasticity -= component.VerticalElasticity;
							}

							//stretch to fit total horizontal size
							if (component.HorizontalElasticity > 0)
							{
								startPoint.Width = layoutRect.Width;
							}
								//rect width = width min
							else
							{
								startPoint.Width = minSize.Width;
								switch (edgeAlignment)
								{
									case Alignment.Center:
										// The centring offset is cut to a whole number here.
										startPoint.X += (int)(layoutRect.Width - minSize.Width)/2;
										break;

									case Alignment.Far:
										startPoint.X += (int)(layoutRect.Width - minSize.Width);
										break;
								}
							}
						}
							//Stack subareas horizontally.
						else // Orientation.Horizontal == orientation
						{
							//empty space extension per an element
							float extension;

							//component has min possible width
							startPoint.Width = minSize.Width;
							startPoint.Y = layoutRect.Y;

							//extend horizontal size if it is horizontally elastic
							if (totalElasticity > 0 && component.HorizontalElasticity > 0)
							{
								extension = (float)Math.Floor(leftoverSpace * component.HorizontalElasticity/totalElasticity);
								startPoint.Width += extension;
								leftoverSpace -= extension;
								totalElasticity -= component.HorizontalElasticity;
							}

							//stretch to fit total vertical size
							if (component.VerticalElasticity > 0)
							{
								startPoint.Height = layoutRect.Height;
							}
								//rect height = height min
							else
							{
								startPoint.Height = minSize.Height;
								switch (edgeAlignment)
								{
									case Alignment.Center:
										startPoint.Y += (layoutRect.Height - minSize.Height)/2;
										break;

									case Alignment.Far:
										startPoint.Y += layoutRect.Height - minSize.Height;
										break;
								}
							}
                        

						}

						//kick negative sizes
						startPoint.Width = Math.Max(startPoint.Width, 2);
						// Rectangles are never smaller than 2 units, even when scaling or negative
						// leftover space would make them smaller.
						startPoint.Height = Math.Max(startPoint.Height, 2);
					
						//Set bounding rectangle of a chart object with calculated value
						component.SetBoundRect(device, startPoint);

						//Relocate start point to layout next available
						if(this.orientation == LayoutMgr.Orientation.Vertical)
						{
							// The next stacked component starts where this one ends along the
							// stacking axis.
							startPoint.Y += startPoint.Height;
							startPoint.Height = 0;
						}
						else // Orientation.Horizontal == orientation
						{
							startPoint.X += startPoint.Width;
							startPoint.Width = 0;
						}
					}
				}
			}
		}

		#region Bounds and sizes

		/// <summary>
		/// Recalculates the components size within this layout manager.
		/// </summary>
		/// <param name="device"></param>
		public void Prepare(Device device)
		{
			// Docked sizes add up along the stacking axis and take the maximum across it. Floating
			// sizes are tracked apart, since they do not stack.
			float width = 0, height = 0, floatingWidth = 0, floatingHeight = 0;

			//Iterate all components size and calculate total size
			foreach(ChartObject obj in components)
			{
				if (obj.Visible)
				{
					//Get component
					Region component = obj as Region;

					//Let a component to prepare its internal parameters
					component.Prepare(device);

					SizeF size = component.MinSize;

					AlignmentDef align = (AlignmentDef)alignmentArray[components.IndexOf(obj)];

					//If floating calculate its sizes differwntly
					if (align.IsFloating)
					{
						// The floating margin counts on both sides.
						floatingWidth = Math.Max(floatingWidth, (size.Width + 2*align.MarginX));
						floatingHeight = Math.Max(floatingHeight, size.Height + 2*align.MarginY);
					}
						//Otherwise as usual
					else
					{
						if (orientation == Orientation.Horizontal)
						{
							width += size.Width;
							height = Math.Max(height, size.Height);
						}
						else
						{
							width = Math.Max(width, size.Width);
							height += size.Height;
						}
					}
				}
				
			}
            // MinDockSize leaves out floating components and drives stacking; MinSize also covers
            // floating ones and is reported to the parent.
            minDockSize = new SizeF(width, height);
			//If we have floating objects
			//calculate sizes by it also
			minSize = new SizeF(Math.Max(width, floatingWidth), Math.Max(height, floatingHeight));
            
		}
        


		/// <summary>
		/// Returns calculated minimal size of the layout area needed to fit all the components.
		/// </summary>
		public SizeF MinSize
		{
			get
			{
				return minSize;
			}
		}

        public SizeF MinDockSize
        {
            get
            {
                return minDockSize;
            }
        }
		#endregion

        /// <summary>
        /// Components this manager does not hold count as not floating.
        /// </summary>
        internal bool isObjectFloating(ChartObject obj)
        {
            int index = components.IndexOf(obj);

            if (index < 0)
                return false;

            return ((AlignmentDef)alignmentArray[index]).IsFloating;
        }

		#region IElastic Members

		/// <summary>
		/// Returns the collective vertical elasticity of the elements in this layout.
		/// </summary>
		public float VerticalElasticity
		{
			get
			{
				float elasticity = 0;

				if(this.orientation == LayoutMgr.Orientation.Vertical)
				{
					foreach(ChartObject obj in components)
					{
						if (obj.Visible && !isObjectFloating(obj))
						{
							IElastic component = obj as IElastic;
							elasticity += component.VerticalElasticity;
						}
					}
				}
				else // Orientation.Horizontal == orientation
				{
					// Across the stacking axis the layout is only as elastic as its least elastic
					// component. With no visible docked components the start value of 100000 is
					// returned.
					elasticity = 100000;
					foreach(ChartObject obj in components)
					{
						if (obj.Visible && !isObjectFloating(obj))
						{
							IElastic component = obj as IElastic;
							elasticity = Math.Min(elasticity, component.VerticalElasticity);
						}
					}
				}

				return elasticity;
			}
		}

		/// <summary>
		/// Returns the collective horizontal elasticity of the elements in this layout.
		/// </summary>
		public float HorizontalElasticity
		{
			get
			{
				float elasticity = 0;

				if(this.orientation == LayoutMgr.Orientation.Horizontal)
				{
					foreach(ChartObject obj in components)
					{
						if (obj.Visible && !isObjectFloating(obj))
						{
							IElastic component = obj as IElastic;
							elasticity += component.HorizontalElasticity;
						}
					}
				}
				else // Orientation.Vertical == orientation
				{
					// Same rule as the vertical case: the minimum across the axis, or 100000 when
					// no visible docked component exists.
					elasticity = 100000;
					foreach(ChartObject obj in components)
					{
						if (obj.Visible && !isObjectFloating(obj))
						{
							IElastic component = obj as IElastic;
							elasticity = Math.Min(elasticity, component.HorizontalElasticity);
						}
					}
				}

				return elasticity;
			}
		}

		#endregion
	}

	#endregion
}
