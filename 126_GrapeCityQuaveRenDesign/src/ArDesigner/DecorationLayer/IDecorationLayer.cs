/*
 * Disposable layer of DecorationItem instances that can be added, removed, rendered together onto
 * a Graphics, or cleared.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer
{
    internal interface IDecorationLayer : IDisposable
    {
        void Add<T>(T item) where T : DecorationItem;
        void Remove<T>(T item) where T : DecorationItem;
        void Render(Graphics graphics);
        void Clear();
    }
}
