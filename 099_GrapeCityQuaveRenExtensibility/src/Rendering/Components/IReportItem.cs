using System;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Report Item.
	/// </summary>
	public interface IReportItem : IRenderComponent
	{
        /// <summary>
        /// To access platform specific renderer.
        /// </summary>
        /// <param name="rendererType">Type of rendere.r</param>
        /// <returns>Renderer.</returns>
        object GetRenderer(Type rendererType);
		
		/// <summary>
		/// Gets the name of the Report Item.
		/// </summary>
		string Name {get;}
		
		/// <summary>
		/// Gets the XML Data Element name.
		/// </summary>
		string DataElementName{get;}
		
		/// <summary>
		/// Gets the <see cref="DataElementOutput" /> enum specifying whether to include the render item content in the XML output.
		/// </summary>
		DataElementOutput DataElementOutput{get;}

		/// <summary>
		/// Gets this ReportItem's Top coordinate relative to its top-level container
		/// </summary>
		Length TopFromRootContainer {get;}

		/// <summary>
		/// Gets this ReportItem's Top coordinate relative to its container
		/// </summary>
		Length Top {get;}
		
		/// <summary>
		/// Gets this ReportItem's Left coordinate relative to its container
		/// </summary>
		Length Left{get;}

		/// <summary>
		/// Gets this ReportItem's Width
		/// </summary>
		Length Width{get;}

		/// <summary>
		/// Gets this ReportItem's Height
		/// </summary>
		Length Height{get;}

		/// <summary>
		/// Gets the expression that specifies the bookmark label.
		/// </summary>
		string Bookmark{get;}

		/// <summary>
		/// Gets the expression that specifies the tooltip.
		/// </summary>
		string ToolTip{get;}

		/// <summary>
		/// Gets the expression that specifies the label for this ReportItem.
		/// If there is no label, then you must use DataElementName. We choose to ignore DataElementName, rather
		/// than error-out, just to make the user-experience better.
		/// </summary>
		string Label{get;}

		/// <summary>
		/// Gets the ZIndex for this ReportItem.
		/// </summary>
		int ZIndex{get;}

		/// <summary>
		/// Gets the <see cref="IStyle">Style object</see> specifying the style of the ReportItem.
		/// </summary>		
		IStyle Style{get;}

		/// <summary>
		/// Whether or not this ReportItem is visible.
		/// </summary>
		bool Hidden{get;}

		/// <summary>
		/// Gets the <see cref="IAction">IAction object</see> specifying the user-interaction for dynamic behavior, such as 
		/// a hyperlink.
		/// </summary>
		IAction Action{get;}
		
		/// <summary>
		/// Gets the name of the ReportItem where the ability to toggle is stored.
		/// Note that the render process will fail if the ToggleItem's TextBox is not defined above the ToggledItem.
		/// </summary>
		/// <value>The name of the ToggledItem.</value>
		string ToggleItem {get; }

		/// <summary>
		/// Sets the Size of the ReportItem.
		/// </summary>
		/// <param name="width">Input the width of the ReportItem.</param>
		/// <param name="height">Input the height of the ReportItem.</param>
		void SetSize(Length width, Length height);

		/// <summary>
		/// Sets the location coordinates of the ReportItem.
		/// </summary>
		/// <param name="left">Input the x coordinate of the ReportItem.</param>
		/// <param name="top">Input the y coordinate of the ReportItem.</param>
		void SetLocation(Length left, Length top);

		/// <summary>
		/// Used by MatrixPivot and ListSharedData to pass DataContext and Properties to the cells within them.
		/// </summary>
		/// <param name="dataContext">IDataScope instance being passed from the host process to use during rendering.</param>
		/// <param name="properties">IPropertyBag instance being passed from the host process to use during rendering.</param>
		void Initialize(IDataScope dataContext, IPropertyBag properties);
        /// <summary>
        /// Executes client-post handler.
        /// </summary>
        /// <param name="reportItem">
        /// Source end item.
        /// </param>
        /// <param name="xPosition">
        /// Mouse  X screen position.
        /// </param>
        /// <param name="yPosition">
        /// Mouse  Y screen position.
        /// </param>
        /// <param name="imageMapId">
        /// Container image map ID.
        /// </param>
        /// <param name="button">
        /// Mouse left/right button.
        /// </param>
        /// <returns>
        /// Client changes wrapped into ChangeResult object.
        /// </returns>
		ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);

        /// <summary>
        /// Executes client-post handler.
        /// </summary>
        /// <param name="reportItem">
        /// Source end item.
        /// </param>
        /// <param name="xPosition">
        /// Mouse  X screen position.
        /// </param>
        /// <param name="yPosition">
        /// Mouse  Y screen position.
        /// </param>
        /// <param name="imageMapId">
        /// Container image map ID.
        /// </param>
        /// <param name="button">
        /// Mouse left/right button.
        /// </param>
        /// <returns>
        /// Client changes wrapped into ChangeResult object.
        /// </returns>
        ChangeResult OnDoubleClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);

        /// <summary>
        /// Executes client-post handler.
        /// </summary>
        /// <param name="reportItem">
        /// Source end item.
        /// </param>
        /// <param name="newValues">
        /// New values to associate with destination end.
        /// </param>
        /// <returns>
        /// Client changes wrapped into ChangeResult object.
        /// </returns>
        ChangeResult OnValueChange(IReportItem reportItem, IValueCollection newValues);

        /// <summary>
        /// Executes client-post handler.
        /// </summary>
        /// <param name="reportItem">
        /// Source end item.
        /// </param>
        /// <param name="target">
        /// Item being moved.
        /// </param>
        /// <param name="xPosition">
        /// Mouse  X screen position.
        /// </param>
        /// <param name="yPosition">
        /// Mouse Y ssceen position.
        /// </param>
        /// <returns>
        /// Client changes wrapped into ChangeResult object.
        /// </returns>
        /// <remarks>
        /// Either destination item should have any non-null move id or parent should have.
        /// </remarks>
		ChangeResult OnMove(IReportItem reportItem, IReportItem target, int xPosition, int yPosition); 

        /// <summary>
        /// Gets value indicating whether the item is hidden by its 'dynamic hide" expression.
        /// </summary>
		bool IsDynamicallyHidden { get;}
	}
}
