namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a rectangle report item;
	/// </summary>
	public interface IRectangle : IShape, IReportItemContainer
	{
		/// <summary>
		/// Gets a value that specifies whether the printer can start a new page before processing this instance.
		/// </summary>
		bool PageBreakAtStart { get;  }

		/// <summary>
		/// Gets a value that specifies whether the printer can start a new page after processing this instance.
		/// </summary>
		bool PageBreakAtEnd { get;  }

	}
}
