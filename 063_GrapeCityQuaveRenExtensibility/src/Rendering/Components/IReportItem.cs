using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a ReportItem for rendering.
	/// </summary>
	public interface IReportItem : IRenderComponent, IServiceProvider, IDocumentMapItem
	{
        #region public
        #region methods
        /// <summary>
        /// Returns a renderer object for the requested type; the caller casts the object to that
        /// type.
        /// </summary>
        object GetRenderer(Type rendererType);
        #endregion
        #region properties
        /// <summary>
				/// Name.
				/// </summary>
				string Name { get; }
                 /// <summary>
                 /// Data element name.
                 /// </summary>
                 string DataElementName { get; }
                 /// <summary>
                 /// Data element output.
                 /// </summary>
                 DataElementOutput DataElementOutput { get; }

                /// <summary>
                /// Top and Left are lengths, so a renderer has to convert them to its own device
                /// units before drawing.
                /// </summary>
                PageReportModel.Length Top { get; }
                PageReportModel.Length Left { get; }
                /// <summary>
                /// Width and Height are the laid-out size of the item, kept separate from the
                /// padding and borders that IStyle gives.
                /// </summary>
                PageReportModel.Length Width { get; }
                PageReportModel.Length Height { get; }
                /// <summary>
                /// Bookmark and ToolTip are strings that go to interactive and export output.
                /// </summary>
                string Bookmark { get; }
                string ToolTip { get; }
                /// <summary>
                /// ZIndex is an int that sets the paint order of items that overlap.
                /// </summary>
                int ZIndex { get; }
                IStyle Style { get; }
               /// <summary>
               /// Hidden tells whether the item is hidden.
               /// </summary>
               bool Hidden { get; }
               /// <summary>
               /// Action is the interaction that is linked to the item.
               /// </summary>
               IAction Action { get; }

                #region Toggle

                /// <summary>
                /// Name of the report item whose toggle shows or hides this item.
                /// </summary>
                string ToggleItem { get; }

                #endregion
        #endregion
        #endregion
       /// <summary>
        /// Initializes this ReportItem instance.
        /// </summary>
        /// <param name="dataContext">
        /// Data context.
        /// </param>
        /// <param name="properties">
        /// Property bag that contains the properties of this instance.
        /// </param>
        void Initialize(IDataScope dataContext, IPropertyBag properties);

        #region event handling
        /// <summary>
        /// OnClick event.
        /// </summary>
        /// <param name="reportItem">
        /// Itself.
        /// </param>
        /// <param name="xPosition">
        /// xPosition.
        /// </param>
        /// <param name="yPosition">
        /// yPosition.
        /// </param>
        /// <param name="imageMapId">
        /// imageMapId.
        /// </param>
        /// <param name="button">
        /// button.
        /// </param>
        ChangeResult OnClick(IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button);

        #endregion

        #region internal
        #region properties
        /// <summary>
        /// Flag for visibility decided at run time, kept separate from Hidden.
        /// </summary>
        bool IsDynamicallyHidden { get; }
        #endregion
        /// <summary>
        /// Context name(PivotName or PivotGroupName) is precedence over style name in case of a key.
        /// </summary>
        string StyleName { get; }
        /// <summary>
        /// Const Target Device Kind.
        /// </summary>
        PageReportModel.TargetDeviceKind TargetDevice { get; }
        /// <summary>
        /// Controls the page-breaking behavior.
        /// </summary>
        bool KeepTogether { get; }
        #endregion


    }
}
