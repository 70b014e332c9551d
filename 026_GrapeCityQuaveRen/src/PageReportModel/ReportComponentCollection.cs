using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A strongly typed collection of ReportComponents
    /// </summary>
    public sealed class ReportComponentCollection : ICollection, IEnumerable, IEnumerable<IReportComponent>
  {
    readonly IReportComponent[] _components;

    /// <summary>
    /// Constructs a collection from an array of ReportComponents
    /// </summary>
    /// <param name="components"></param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#")]
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "1#")]
    public ReportComponentCollection(IReportComponent[] components)
    {
      if (components == null)
        throw new ArgumentNullException("components");
      // The array is kept by reference, not copied, so changes made by the caller later show
      // through this collection.
      _components = components;
    }
    #region ICollection implementation
    /// <summary>
    /// Lets you know of the object is syncrhonized.  For ReportComponentCollection, 
    /// syncrhonization is not supported.
    /// </summary>
    public bool IsSynchronized
    {
      // A plain array is never synchronized, so this always returns false.
      get { return _components.IsSynchronized; }
    }

    /// <summary>
    /// Number of elements in the collection
    /// </summary>
    public int Count
    {
      get { return _components.Length; }
    }

    /// <summary>
    /// Copy the ReportComponentCollection to the array.
    /// </summary>
    /// <param name="array"></param>
    /// <param name="index"></param>
    [SuppressMessage("Microsoft.Design", "CA1062:ValidateArgumentsOfPublicMethods", MessageId = "0#")]
    public void CopyTo(Array array, int index)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      // Bounds and type checks are left to Array.CopyTo, which throws when the target is too
      // small.
      _components.CopyTo(array, index);
    }

    public object SyncRoot
    {
      get { return _components.SyncRoot; }
    }
      #endregion

        #region Implementation of IEnumerable<IReportComponent>
        /// <summary>
        /// The array is cast to the generic interface so enumeration is typed without copying the
        /// items.
        /// </summary>
        System.Collections.Generic.IEnumerator<IReportComponent> IEnumerable<IReportComponent>.GetEnumerator()
        {
            return ((IEnumerable<IReportComponent>)_components).GetEnumerator();
        }

        #endregion

        #region IEnumerable implementation
        public IEnumerator GetEnumerator()
    {
      return _components.GetEnumerator();
    }
    #endregion
  }
}
