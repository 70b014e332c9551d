/*
 * Selection tracking contract: show the frame, handle selection changes, refresh the property
 * browser, and raise SelectionChange.
 */
using System;

namespace GrapeCity.QuaveRen.Design
{
    public interface ITrackSelectionService
    {
        void ShowFrame();
        int OnSelectChange();
        void RefreshPropertyBrowser();
        event EventHandler SelectionChange;
    }
}
