/*
 * Collection of extensions for one owner type. It can be enumerated both as plain extensions and
 * as Guid-keyed pairs, and searched by extension type, optionally narrowed to one key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.IO.Exchangeable
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IExtensionCollection<T> : ICollection<IExtension<T>>, IEnumerable<KeyValuePair<Guid, IExtension<T>>> where T : IExtensibleObject<T>
    {
        void Add(Guid key, IExtension<T> item);

        E Find<E>() where E : IExtension<T>;

        E Find<E>(Guid key) where E : IExtension<T>;

        ICollection<E> FindAll<E>() where E : IExtension<T>;
    }
}
