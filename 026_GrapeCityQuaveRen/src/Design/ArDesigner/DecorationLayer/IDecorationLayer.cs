/*
 * Defines the contracts for a decoration layer, which holds DecorationItem objects, renders them
 * onto a Graphics and is disposable. Its site creates and removes layers and invalidates
 * rectangles. Each item paints itself and reports its screen area by adding rectangles to an
 * IInvalidAreaContainer.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal interface IDecorationItem
    {
        void PaintImpl(Graphics graphics);

        void UpdateScreenArea(IInvalidAreaContainer path);
    }

    internal interface IInvalidAreaContainer
    {
        void AddRectangle(Rectangle rectangle);
    }

    internal interface IDecorationLayerSite
	{
		void Invalidate(Rectangle rect);

		IDecorationLayer CreateDecorationLayer();

		void RemoveDecorationLayer(IDecorationLayer layer);
	}

    internal interface IDecorationLayer : IDisposable
    {
        void Add<T>(T item) where T: DecorationItem;

        void Remove<T>(T item) where T: DecorationItem;

        void Render(Graphics graphics);        

        void Clear();
    }
}
