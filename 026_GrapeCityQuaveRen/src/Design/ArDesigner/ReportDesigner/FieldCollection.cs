/*
 * Presents a SectionReport's CalculatedFields list through IList, so list-editing code works
 * directly on the report's own collection. Reads go straight through to that list. Each mutating
 * call wraps its change in ComponentChanging and ComponentChanged notifications for the report's
 * CalculatedFields property, so designer listeners see the edit. The change service and property
 * descriptor are looked up lazily from the report's site on the first mutation; when no service is
 * found, the change still happens but no notification is sent.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Summary description for FieldCollection.
	/// </summary>
	public class FieldCollection : IList
	{
		/// <summary>
		/// Descriptor for the report's CalculatedFields property. It is filled in by the
		/// ComponentChangeService getter and stays null until that getter first runs.
		/// </summary>
		private PropertyDescriptor pdCalculatedFields;
		private readonly SectionReport rpt;
		private IComponentChangeService _componentChangeService;

		/// <summary>
		/// Creates new field collection
		/// </summary>
		public FieldCollection(SectionReport rpt)
		{
			this.rpt = rpt;
		}

		/// <summary>
		/// Requires rpt to be an IComponent with a non-null Site. If the site returns no service,
		/// the field stays null and the lookup is repeated on every access.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				if (_componentChangeService == null)
				{
					pdCalculatedFields = TypeDescriptor.GetProperties(rpt)["CalculatedFields"];
					IComponent icomp = (IComponent)rpt;
					_componentChangeService =
						icomp.Site.GetService(typeof (IComponentChangeService)) as IComponentChangeService;
				}
				return _componentChangeService;
			}
		}

		#region IList Members

		/// <summary>
		/// IList interface
		/// </summary>
		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public int Count
		{
			get
			{
				// Read live from the report every time; nothing is cached here.
				return rpt.CalculatedFields.Count;
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public void CopyTo(Array array, int index)
		{
			ICollection ic = rpt.CalculatedFields;
			// A null CalculatedFields makes CopyTo a no-op.
			if (ic == null)
				return;
			ic.CopyTo(array, index);
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public object SyncRoot
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return rpt.CalculatedFields.GetEnumerator();
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public object this[int index]
		{
			get
			{
				return rpt.CalculatedFields[index];
			}
			set
			{
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public void RemoveAt(int index)
		{
			// Same pattern as the other mutators: Changing before, Changed after, with null old
			// and new values. If RemoveAt throws, Changed is never raised.
			IComponentChangeService cc = ComponentChangeService;
			if (cc != null)
			{
				cc.OnComponentChanging(rpt, pdCalculatedFields);
			}

			rpt.CalculatedFields.RemoveAt(index);

			if (cc != null)
			{
				cc.OnComponentChanged(rpt, pdCalculatedFields, null, null);
			}

		}

		/// <summary>
		/// IList interface
		/// </summary>
		public void Insert(int index, object value)
		{
			IComponentChangeService cc = ComponentChangeService;
			if (cc != null)
			{
				cc.OnComponentChanging(rpt, pdCalculatedFields);
			}

			// Because of the "as" cast, a value that is not a Field is passed on as null.
			rpt.CalculatedFields.Insert(index, value as Field);

			if (cc != null)
			{
				cc.OnComponentChanged(rpt, pdCalculatedFields, null, null);
			}

		}

		/// <summary>
		/// IList interface
		/// </summary>
		public void Remove(object value)
		{
			IComponentChangeService cc = ComponentChangeService;
			if (cc != null)
			{
				cc.OnComponentChanging(rpt, pdCalculatedFields);
			}

			rpt.CalculatedFields.Remove(value as Field);

			if (cc != null)
			{
				cc.OnComponentChanged(rpt, pdCalculatedFields, null, null);
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public bool Contains(object value)
		{
			// A value that is not a Field is tested as null.
			return rpt.CalculatedFields.Contains(value as Field);
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public void Clear()
		{
			IComponentChangeService cc = ComponentChangeService;
			if (cc != null)
			{
				cc.OnComponentChanging(rpt, pdCalculatedFields);
			}

			rpt.CalculatedFields.Clear();

			if (cc != null)
			{
				cc.OnComponentChanged(rpt, pdCalculatedFields, null, null);
			}
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public int IndexOf(object value)
		{
			// Unlike Contains and Remove, the value is passed through without the Field cast.
			return ((IList)rpt.CalculatedFields).IndexOf(value);
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public int Add(object value)
		{
			IComponentChangeService cc = ComponentChangeService;
			if (cc != null)
			{
				cc.OnComponentChanging(rpt, pdCalculatedFields);
			}

			// Returns whatever index CalculatedFields.Add reports.
			int retval = rpt.CalculatedFields.Add(value as Field);

			if (cc != null)
			{
				cc.OnComponentChanged(rpt, pdCalculatedFields, null, null);
			}

			return retval;
		}

		/// <summary>
		/// IList interface
		/// </summary>
		public bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		#endregion  
	}
}
