/*
 * Exposes a report's calculated fields as a non-generic IList so designer code can list and edit
 * them. Reads pass straight through to the report's CalculatedFields collection. Each mutating
 * call wraps the underlying edit in changing and changed notifications from the host's component
 * change service, so the designer sees the report's CalculatedFields property as modified. The
 * service and the property descriptor are looked up together, once, on first use.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
  internal class FieldCollection : IList
  {
    private readonly SectionReport rpt;
    private PropertyDescriptor pdCalculatedFields;
    private IComponentChangeService _componentChangeService;
    public FieldCollection(SectionReport rpt) => this.rpt = rpt;

    internal IComponentChangeService ComponentChangeService
    {
      get
      {
        // Fetches the change service from the report's site and caches the CalculatedFields
        // property descriptor at the same time. Each mutator reads this property before using the
        // descriptor, so the descriptor is set by then. If the site returns no service, the lookup
        // repeats on every access, and the null checks skip the notifications.
        if (_componentChangeService == null)
        {
          this.pdCalculatedFields = TypeDescriptor.GetProperties((object) this.rpt)["CalculatedFields"];
          _componentChangeService = this.rpt.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
        }
        return _componentChangeService;
      }
    }

    public bool IsSynchronized => false;

    public int Count => ((CollectionBase) this.rpt.CalculatedFields).Count;

    public void CopyTo(Array array, int index) => ((ICollection) this.rpt.CalculatedFields)?.CopyTo(array, index);

    public object SyncRoot => (object) null;

    public IEnumerator GetEnumerator() => (IEnumerator) ((CollectionBase) this.rpt.CalculatedFields).GetEnumerator();

    public bool IsReadOnly => false;

    public object this[int index]
    {
      get => (object) this.rpt.CalculatedFields[index];
      set
      {
      }
    }

    public void RemoveAt(int index)
    {
      IComponentChangeService changeService = this.ComponentChangeService;
      // Changing must be raised before the edit and changed after it, so listeners can see the
      // before and after states; old and new values are passed as null.
      changeService?.OnComponentChanging((object) this.rpt, this.pdCalculatedFields);
      ((CollectionBase) this.rpt.CalculatedFields).RemoveAt(index);
      changeService?.OnComponentChanged((object) this.rpt, this.pdCalculatedFields, (object) null, (object) null);
    }

    public void Insert(int index, object value)
    {
      IComponentChangeService changeService = this.ComponentChangeService;
      changeService?.OnComponentChanging((object) this.rpt, this.pdCalculatedFields);
      // The value is cast with as, so a non-Field object is passed on as null.
      this.rpt.CalculatedFields.Insert(index, value as GrapeCity.QuaveRen.Data.Field);
      changeService?.OnComponentChanged((object) this.rpt, this.pdCalculatedFields, (object) null, (object) null);
    }

    public void Remove(object value)
    {
      IComponentChangeService changeService = this.ComponentChangeService;
      changeService?.OnComponentChanging((object) this.rpt, this.pdCalculatedFields);
      this.rpt.CalculatedFields.Remove(value as GrapeCity.QuaveRen.Data.Field);
      changeService?.OnComponentChanged((object) this.rpt, this.pdCalculatedFields, (object) null, (object) null);
    }

    public bool Contains(object value) => this.rpt.CalculatedFields.Contains(value as GrapeCity.QuaveRen.Data.Field);

    public void Clear()
    {
      IComponentChangeService changeService = this.ComponentChangeService;
      changeService?.OnComponentChanging((object) this.rpt, this.pdCalculatedFields);
      ((CollectionBase) this.rpt.CalculatedFields).Clear();
      changeService?.OnComponentChanged((object) this.rpt, this.pdCalculatedFields, (object) null, (object) null);
    }

    /// <summary>
    /// Unlike Contains, this passes the raw object to the collection's IList lookup without casting
    /// it.
    /// </summary>
    public int IndexOf(object value) => ((IList) this.rpt.CalculatedFields).IndexOf(value);

    public int Add(object value)
    {
      IComponentChangeService changeService = this.ComponentChangeService;
      changeService?.OnComponentChanging((object) this.rpt, this.pdCalculatedFields);
      // The index reported by the report collection is kept and returned only after the changed
      // notification.
      int num = this.rpt.CalculatedFields.Add(value as GrapeCity.QuaveRen.Data.Field);
      changeService?.OnComponentChanged((object) this.rpt, this.pdCalculatedFields, (object) null, (object) null);
      return num;
    }

    public bool IsFixedSize => false;
  }
}
