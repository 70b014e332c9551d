/*
 * Declares the items and views of the section report design surface. The item interfaces wrap
 * report components through IReportItem, and the typed IReportItem<T> narrows the component. The
 * report item holds the section items, each section item holds control items, and each control
 * item points back to its section. The view interfaces render controls and their adornments,
 * hit-test points, give cursors and decorations, and supply snap points through
 * ISnapPointProvider.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
    internal interface IReportItem
    {
        IComponent ReportItem { get;}
    }

    internal interface IReportItem<T> : IReportItem
        where T : IComponent
    {
        /// <summary>
        /// Hides the untyped IComponent property with a typed one, so callers holding the typed
        /// interface get T without a cast.
        /// </summary>
        new T ReportItem { get; }
    }

    internal interface IRenderContext
    {       
        Graphics Graphics { get; }        
    }

    internal interface IDesignSurfaceItem
    {
        void Render(Graphics graphics);

        Rectangle Bounds { get; set; }

        IBehavior Behavior { get; }
    }

	/// <summary>
	/// Shared by items that contain control items; ISectionItem inherits it.
	/// </summary>
	internal interface IControlsContainerItem
	{
		IEnumerable<IControlItem> Controls { get; }
	}

    internal interface ISectionItem : IControlsContainerItem, IReportItem<Section>
    {
        float Height { get; }

        Color BackColor { get; }        

        IActiveReportItem Report { get; }

        bool IsInherited { get; }

        void UpdateHeight(float newHeight);
    }

	internal interface IControlItem : IReportItem<ARControl>
	{
		RectangleF Bounds { get; }

        RectangleF EffectiveBoundsWithinSection { get; }

		ISectionItem Section { get; }

		void UpdateBounds(HitTestPoints hitTestPoints, SizeF delta);

		RectangleF AdjustNewBounds(HitTestPoints hitTestPoints, SizeF delta);

		PointF GetMovingPoint(HitTestPoints hitTestPoints);
	}

    internal interface ISectionItemView
    {
        void HighlightControls(IEnumerable<IControlItem> controls);

        void RemoveHighlight();

		IEnumerable<IControlItemView> ControlViews { get; }
    }

    /// <summary>
    /// A control view is also a snap point provider, so its moving and fixed points can be
    /// collected like those of any other provider.
    /// </summary>
    internal interface IControlItemView : ISnapPointProvider
    {
        /// <summary>
        /// View bounds are an integer Rectangle, while the control item behind the view reports its
        /// bounds as a RectangleF.
        /// </summary>
        Rectangle Bounds { get; }

		List<RectangleF> AdornmentBoundsCollection { get; }

        void Render(IRenderContext context);

        void RenderAdornments(IRenderContext context, bool isPrimary);

		HitTestPoints HitTest(Point p);

		/// <remarks>
		///  Called from main thread.
		/// </remarks>
		HitTestPoints AdornmentHitTest(Point p);

		/// <remarks>
		///  Called from main thread.
		/// </remarks>
		Cursor GetCursor(HitTestPoints hitTestPoint);

        /// <summary>
        /// This overload works from a start and an end point; the one below works from hit-test
        /// points, an offset and view options.
        /// </summary>
        IEnumerable<DecorationItem> GetDecorations(PointF start, PointF end);

		/// <summary>
		/// Gets decorations that ought to be painted considering view bounds.
		/// </summary>
		/// <remarks>
		/// Could be called from paint thread or from main thread 
		/// while painting phase sleeps.
		/// </remarks>
		IEnumerable<DecorationItem> GetDecorations(HitTestPoints hitTestPoints, SizeF offset, DecorationViewOptions options);

		IControlItem ControlItem { get; }

		SectionSurface Surface { get; }
    }

	internal interface ILineControlItem
	{
		PointF StartPoint { get; }

		PointF EndPoint { get; }
	}

	internal interface IPageBreakControlItem
	{
		float Position { get; }
	}

	/// <summary>
	/// Top of the item tree. It exposes its section items as an IList, so they can be reached by
	/// index.
	/// </summary>
	internal interface IActiveReportItem : IReportItem<SectionReport>
	{
		float PrintWidth { get; }

		IList<ISectionItem> Sections { get; }

		void UpdateWidth(float newWidth);
	}
}
