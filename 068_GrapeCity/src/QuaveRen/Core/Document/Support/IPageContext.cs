/*
 * Page context with an evaluation level, a resource manager, a pages-changed event and a bookmark
 * trigger.
 */
using System;

namespace GrapeCity.QuaveRen.Core.Document.Support {
    internal interface IPageContext {
        Page.EvaluationLevel Eval { get; set; }
        ResourceStorage.ResourceManager Resources { get; }
        event EventHandler<PagesChangedEventArgs> PagesChanged;
        void TriggerBookmarkEvent(Page value);
    }
}
