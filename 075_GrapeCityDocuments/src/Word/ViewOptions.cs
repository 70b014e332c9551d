using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies the view settings for a document.
    /// </summary>
    public class ViewOptions : FormattingBag
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewOptions"/> class with the specified document.
        /// </summary>
        /// <param name="doc">The document belonging to this settings.</param>
        /// <param name="parenKey">The parent key.</param>
        internal ViewOptions(IFormattingSource2 doc, string parenKey) : base(doc, parenKey)
        {
        }

        /// <summary>
        /// Specifies if the document background should be displayed.
        /// </summary>
        public bool DisplayBackground
        {
            get
            {
                return GetPropertyFormatting(false, "DisplayBackground");
            }
            set
            {
                SetPropertyFormatting(value, "DisplayBackground");
            }
        }

        /// <summary>
        /// Specifies if page boundaries should be shown in a document.
        /// </summary>
        public bool DoNotDisplayPageBoundaries
        {
            get
            {
                return GetPropertyFormatting(false, "DoNotDisplayPageBoundaries");
            }
            set
            {
                SetPropertyFormatting(value, "DoNotDisplayPageBoundaries");
            }
        }

        /// <summary>
        /// Specifies whether the document should be displayed by the application in design mode.
        /// </summary>
        internal bool FormsDesign
        {
            get
            {
                return GetPropertyFormatting(false, "FormsDesign");
            }
            set
            {
                SetPropertyFormatting(value, "FormsDesign");
            }
        }

        /// <summary>
        /// Gets or sets how the document is displayed in the Word application.
        /// </summary>
        public ViewType ViewType
        {
            get
            {
                return GetPropertyFormatting(ViewType.None, "ViewType");
            }
            set
            {
                SetPropertyFormatting(value, "ViewType");
            }
        }

        /// <summary>
        /// Gets or sets the zoom percentage at which the document should be displayed in the Word application.
        /// </summary>
        public int Zoom
        {
            get
            {
                return GetPropertyFormatting(100, "Zoom");
            }
            set
            {
                SetPropertyFormatting(value, "Zoom");
            }
        }

        /// <summary>
        /// Gets or sets the value indicating the zoom action that is defined on this view of the document.
        /// </summary>
        public ZoomType ZoomType
        {
            get
            {
                return GetPropertyFormatting(ZoomType.None, "ZoomType");
            }
            set
            {
                SetPropertyFormatting(value, "ZoomType");
            }
        }

        internal void RemoveAllDirectFormatting()
        {
            RemoveDirectFormatting(nameof(DisplayBackground));
            RemoveDirectFormatting(nameof(DoNotDisplayPageBoundaries));
            RemoveDirectFormatting(nameof(FormsDesign));
            RemoveDirectFormatting(nameof(ViewType));
            RemoveDirectFormatting(nameof(Zoom));
            RemoveDirectFormatting(nameof(ZoomType));
        }

        internal bool HasDirectZoom => HasDirectPropertyFormatting(nameof(HasDirectZoom));

        internal bool HasDirectZoomType => HasDirectPropertyFormatting(nameof(HasDirectZoomType));
    }
}
