using System;

using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Layout page template.
    /// </summary>
    public interface ILayoutPage
    {
        /// <summary>
        /// Indicates that page is cached and requires rendering again.
        /// </summary>
        bool IsDirty { get; set;  }
        
        /// <summary>
        /// Physical page number.
        /// </summary>
        int PageNumber { get; }

        /// <summary>
        /// Root area of page body.
        /// </summary>
        ILayoutArea BodyArea { get; }

        /// <summary>
        /// Page width in points.
        /// </summary>
        float Width { get; }
        
        /// <summary>
        /// Page height in points.
        /// </summary>
        float Height { get; }

        /// <summary>
        /// Max page width in points.
        /// </summary>
        float MaxWidth { get; }

        /// <summary>
        /// Max page height in points.
        /// </summary>
        float MaxHeight { get; }

        /// <summary>
        /// Root area of page header.
        /// </summary>
        ILayoutArea Header { get; }

        /// <summary>
        /// Root area of page footer.
        /// </summary>
        ILayoutArea Footer { get; }

        /// <summary>
        /// Check for object at specified point.
        /// </summary>
        /// <param name="point">Point parameter.</param>
        /// <returns>Checked area.</returns>
        /// <remarks>
        /// Provides search through page body, header and footer.
        /// </remarks>
        HitTestInfo HitTest(PointFEx point);

        /// <summary>
        /// Page is horizontal/landscape.
        /// </summary>
        bool IsHorizontal { get; set; }

        /// <summary>
        /// Enables rendering context for the page.
        /// </summary>
        /// <returns>An object that switches off rendering context on Dispose.</returns>
        IDisposable EnterRenderingContext();
        
        /// <summary>
        /// Leaves rendering context
        /// </summary>
        void LeaveRenderingContext();

        /// <summary>
        /// Gets fixed page group index.
        /// </summary>
        /// <remarks>
        /// Returns -1 when it is not fixed page.
        /// </remarks>
        int GroupIndex { get; }
    }
}
