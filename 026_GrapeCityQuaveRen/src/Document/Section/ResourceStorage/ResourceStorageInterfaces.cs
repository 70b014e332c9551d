/*
 * Contracts for resource storage. They cover binary save and load of items, a cache policy that
 * tracks space used against a capacity, and a disk cache keyed by id. They also cover resources
 * that turn into byte arrays and a factory that builds one from a byte buffer.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section.ResourceStorage
{
    internal interface IBinaryPersist<T>
    {
        void Save(T item, BinaryWriter writer);
        T Load(BinaryReader reader);
    }

    /// <summary>
    /// Add and Subtract take whole cache nodes, and the node type must derive from
    /// CacheNode&lt;TKey, TValue&gt; with the same key and value types as the policy.
    /// </summary>
    internal interface ICachePolicy<TKey, TValue, TCacheNode> where TCacheNode : CacheNode<TKey, TValue>
    {
        void Clear();
        void Add(TCacheNode value);
        void Subtract(TCacheNode value);
        bool IsAboveLimit { get; }
        bool FitsInCache(long requiredSpace);
        long SpaceUsed { get; }
        long Capacity { get; }
        long ItemCount { get; }
    }

    internal interface IDiskCache<TKey, TItem> : IDisposable
    {
        void Add(TKey id, TItem objectToCache);
        void Get(TKey id, out TItem objectToCache);
        bool Contains(TKey id);
        void Remove(TKey key);
        int Count { get; }
        long Size { get; }
    }

    internal interface IResource : IEquatable<IResource>
    {
        byte[] ToByteArray();
        void Release();
    }

    internal interface IResourceFactory<T> where T : IResource
    {
        T CreateFromBuffer(byte[] data);
    }

    /// <summary>
    /// None and Native have the same value as Unmanaged (0), so a switch can list only one of the
    /// three, and any comparison against one matches all of them.
    /// </summary>
    internal enum ResourceStorageType
    {
        Unmanaged,
        Managed,
        ManagedNoDispose,
        // Other names of Unmanaged that the resource manager and the canvas use.
        None = Unmanaged,
        Native = Unmanaged
    }
}
