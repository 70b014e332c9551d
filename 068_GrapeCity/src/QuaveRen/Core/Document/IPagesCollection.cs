/*
 * Covariant page list that is also disposable and cloneable, with fonts, a back reference to its
 * document and change events.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Core.Document {
    public interface IPagesCollection<out T> : IList, ICollection, IEnumerable, IDisposable, ICloneable where T : Page, new() {
        FontsCollection Fonts { get; }
        IDocument<T> Document { get; }

        event EventHandler FetchItem;
        event ChangedEventHandler Changed;

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        T GetPageByIdentifier(Guid pageIdentifier);

        /// <summary>
        /// Pairs with GetPageByIdentifier: this maps an index to a Guid and that maps a Guid to a
        /// page; both are hidden from editors.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        Guid GetIdentifierByIndexInternal(int pageIndex);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        void InternalPurgeImageResources();
    }
}
