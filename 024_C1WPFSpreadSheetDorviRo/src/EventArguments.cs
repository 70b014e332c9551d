using System;
using System.Windows;

namespace C1.WPF.SpreadSheet.DorviRo
{
	// The event data of chart annotations, which no part holds: nothing raises these events and
	// their Annotation class is missing, so they stay out. AnnoCreatedEventArgs below is also
	// another version of the axis-label one in ValueLabel.cs, which is the one built.
#if ANNOTATION_EVENTS
	/// <summary>
	/// Provides data for the <see cref="AnnotationChanged"/> event.
	/// </summary>
	public class AnnotationChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of <see cref="AnnotationChangedEventArgs"/>.
		/// </summary>
		/// <param name="anno">Changed annotation.</param>
		/// <param name="index">Changed annotation index.</param>
		public AnnotationChangedEventArgs(Annotation anno, int index)
		{
			// Both values are stored as given, with no checks.
			Annotation = anno;
			Index = index;
		}

		/// <summary>
		/// Changed annotation.
		/// </summary>
		public Annotation Annotation { get; private set; }

		/// <summary>
		/// Changed annotation index.
		/// </summary>
		public int Index { get; private set; }
	}

	/// <summary>
	/// Provides data for the <see cref="AnnoCreatedEventHandler"/>.
	/// </summary>
	public class AnnoCreatedEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="AnnoCreatedEventArgs"/> class.
		/// </summary>
		/// <param name="anno">The new annotation.</param>
		public AnnoCreatedEventArgs(Annotation anno)
		{
			// The setter is internal, so code in this assembly can replace the annotation.
			// AnnotationChangedEventArgs keeps its setters private.
			Annotation = anno;
		}

		/// <summary>
		/// The new annotation.
		/// </summary>
		public Annotation Annotation { get; internal set; }
	}
#endif

	/// <summary>
	/// Provides data for the <see cref="AxisRangeChanged"/> event.
	/// </summary>
	public class AxisRangeChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Gets the X-axis maximum value.
		/// </summary>
		public double XAxisMax { get; private set; }

		/// <summary>
		/// Gets the X-axis minimum value.
		/// </summary>
		public double XAxisMin { get; private set; }

		/// <summary>
		/// Gets the Y-axis maximum value.
		/// </summary>
		public double YAxisMax { get; private set; }

		/// <summary>
		/// Gets the Y-axis minimum value.
		/// </summary>
		public double YAxisMin { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="AxisRangeChangedEventArgs"/> class.
		/// </summary>
		/// <param name="xAxisMax">The X-axis maximum value.</param> 
		/// <param name="xAxisMin">The X-axis minimum value.</param> 
		/// <param name="yAxisMax">The Y-axis maximum value.</param> 
		/// <param name="yAxisMin">The Y-axis minimum value.</param> 
		public AxisRangeChangedEventArgs(double xAxisMax, double xAxisMin, double yAxisMax, double yAxisMin)
		{
			// Each axis takes its maximum before its minimum. Swapping arguments at a call site
			// reverses the reported range without any error.
			this.XAxisMax = xAxisMax;
			this.XAxisMin = xAxisMin;
			this.YAxisMax = yAxisMax;
			this.YAxisMin = yAxisMin;
		}
	}
}
