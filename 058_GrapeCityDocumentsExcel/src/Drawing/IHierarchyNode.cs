/*
 * Generic tree-node contract in which items of type T are added, inserted, validated, marked dirty
 * and removed, while child nodes are linked through AddChild, RemoveChild and a settable Parent.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal interface IHierarchyNode<T>
    {
        /// <summary>
        /// TryAdd reports success as a bool and its flag defaults to false; Insert returns nothing.
        /// </summary>
        bool TryAdd(T a, bool b = false);
        void Insert(T a, bool b);

        bool Validate(bool a = false);

        bool Validate(T a, bool b);

        void Dirty(T a);

        void Remove(T a);

        void Remove();

        void Detach();

        void Reset();

        bool IsRoot { get; }
        IHierarchyNode<T> Parent { get; set; }
        IHierarchyNode<T>[] Children { get; }
        void AddChild(IHierarchyNode<T> a);
        void RemoveChild(IHierarchyNode<T> a);
    }
}
