using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Defines capabilities and contraints for the layout algorithm.
	/// </summary>
	[System.Flags]
	public enum LayoutDirection : byte
	{
		/// <summary>None. </summary>
		None = 0,
		/// <summary>Horizontal. </summary>
		Horizontal = 1,
		/// <summary>Vertical. </summary>
		Vertical = 2,
		/// <summary>Both. </summary>
		Both = Horizontal | Vertical
	}

	/// <summary>
	/// Called by the <see cref="ILayoutManager.Measure"/> and <see cref="ILayoutManager.Layout"/>.
	/// </summary>
	/// <param name="state">Layout state.</param>
	public delegate bool LayoutNotificationCallback(LayoutState state);

	/// <summary>
	/// Generic interface for layout manager.
	/// </summary>
	public interface ILayoutManager
	{
		/// <summary>
		/// Initializes Layout Manager.
		/// </summary>
		/// <param name="forReportItem">report item that corresponds to this Layout Manager.</param>
		/// <param name="targetDevice">Layout destination device</param>
		void Initialize(IReportItem forReportItem, ITargetDevice targetDevice);

		/// <summary>
		/// Gets layout manager features and constraints.
		/// </summary>
		LayoutCapabilities Capabilities { get; }

		/// <summary>
		/// Executes the report generation algorithm in measure mode across all passes of layout runs.
		/// </summary>
		/// <param name="context">Executioin context with container settings.</param>
		/// <returns>
		/// Layout calculations results across all passes,
		/// which can be divided into 2 classes: vertical expansion and horizontal expansion.
		/// </returns>
		LayoutResult Measure(LayoutContext context);

		/// <summary>
		/// Executes the report generation algorithm in layout mode across all passes of layout runs.
		/// </summary>
		/// <param name="context">Execution context with container settings.</param>
		/// <returns>
		/// Layout calculations results across all passes,
		/// which can be divided into 2 classes: vertical expansion and horizontal expansion.
		/// </returns>
		LayoutResult Layout(LayoutContext context);
	}

	/// <summary>
	/// Generic extension interface for layout manager.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public interface ILayoutManagerEx : ILayoutManager
	{
		/// <summary>
		/// Gets or sets a value indicating whether this instance is overflow layout.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if this instance is overflow layout; otherwise, <c>false</c>.
		/// </value>
		bool IsOverflowLayout { get; set; }

		/// <summary>
		/// Conditionals the rollback.
		/// </summary>
		/// <param name="condition">The condition.</param>
		/// <returns>Indicates the success of rollback operation.</returns>
		bool ConditionalRollback(System.Func<IReportItem, bool> condition);
	}
}
