/*
 * An IList that also carries a settable Changed flag and a BeginUpdate and EndUpdate pair of
 * calls.
 */
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.Documents.Common
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal interface IObservableCollectionEx : IList
    {
        bool Changed { get; set; }

        void BeginUpdate();

        void EndUpdate();
    }
}
