/*
 * Gives the current document map and raises an event when it changes.
 */
using System;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ToC
{
    internal interface IDocumentMapProvider
    {
        DocumentMapNode DocumentMap { get; }

        event EventHandler DocumentMapChanged;
    }
}
