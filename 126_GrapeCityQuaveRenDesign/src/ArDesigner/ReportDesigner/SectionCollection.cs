using System;
using System.ComponentModel;
using System.Collections;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Wraps the report's Sections as an IList so that every mutation is announced to the design
	/// environment as a change of the Sections property.
	/// </summary>
	internal sealed class SectionCollection : ICollection, IList
	{
		// Ref to SectionReport
		private readonly SectionReport _rpt;

		//pdSections is the PropertyDescriptor for the Report.Sections property.  
		//We need this so that we can raise OnComponentChanging and OnComponentChanged correctly.  
		//We cache this for performamce. 
		PropertyDescriptor _pdSections;

		//_componentChangeService holds the IComponentChangeService taken from the report's site.  
		//We cache the reference so that we don't have to fetch it multiple times at runtime. 
		private IComponentChangeService _componentChangeService;
		/// <summary>
		/// Null when the site offers no change service; every mutator then skips both notifications
		/// and only changes the list.
		/// </summary>
		internal IComponentChangeService ComponentChangeService
		{
			get
			{
				// Both the property descriptor and the service are fetched here together, so
				// _pdSections is set before any notification uses it. If the site offers no
				// service, this stays null and is looked up again on every access.
				if (_componentChangeService == null)
				{
					_pdSections = TypeDescriptor.GetProperties(_rpt)["Sections"];

					if (_rpt != null && _rpt.Site != null)
					{
						_componentChangeService = _rpt.Site.GetService(typeof(IComponentChangeService))
							as IComponentChangeService;
					}
				}
				return _componentChangeService;
			}
		}

		internal SectionCollection(SectionReport rpt)
		{
			_rpt = rpt;
		}

		public void InsertReportHF()
		{
			// Changing must come before the mutation so the designer can record the old Sections
			// state for undo; Changed after it tells it to record the new state.
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);
			_rpt.Sections.InsertReportHF();
			// Old and new values are passed as null, so listeners must read the report's current
			// Sections themselves.
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		public void Remove(int index)
		{
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);
			_rpt.Sections.Remove(index);
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		#region ICollection Members

		public bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		public int Count
		{
			get
			{
				return _rpt.Sections.Count;
			}
		}

		public void CopyTo(Array array, int index)
		{
			((ICollection)_rpt.Sections)?.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IEnumerable Members

		public IEnumerator GetEnumerator()
		{
			return _rpt.Sections.GetEnumerator();
		}

		#endregion

		#region IList Members

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public object this[int index]
		{
			get
			{
				return _rpt.Sections[index];
			}
			set
			{
			}
		}

		public void RemoveAt(int index)
		{
			//Notify that the value is about to change
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);

			// remove value from list
			_rpt.Sections.RemoveAt(index);

			//Notify that the change is complete
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);

		}

		/// <summary>
		/// A value that is not a Section is passed on as null by the "as" cast.
		/// </summary>
		void System.Collections.IList.Insert(int index, object value)
		{
			//Notify that the value is about to change
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);

			// insert value in list
			_rpt.Sections.Insert(index, value as Section);

			//Notify that the change is complete
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		void System.Collections.IList.Remove(object value)
		{
			//Notify that the value is about to change
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);

			// remove value from list
			_rpt.Sections.Remove(value as Section);

			//Notify that the change is complete
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);
		}

		/// <summary>
		/// Lookups and reads send no notifications, because they change nothing.
		/// </summary>
		public bool Contains(object value)
		{
			return _rpt.Sections.Contains(value as Section);
		}

		public void Clear()
		{
			//Notify that the value is about to change
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);
			// Clear sends one Changing/Changed pair for the whole list, not one pair per section.
			_rpt.Sections.Clear();
			//Notify that the change is complete

			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);

		}

		public int IndexOf(object value)
		{
			return _rpt.Sections.IndexOf(value as Section);
		}

		/// <summary>
		/// Returns the index reported by the report's own Sections.Add, after both notifications.
		/// </summary>
		int System.Collections.IList.Add(object value)
		{
			//Notify that the value is about to change
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanging(_rpt, _pdSections);

			// add value to list
			int result = _rpt.Sections.Add(value as Section);

			//Notify that the change is complete
			if (ComponentChangeService != null)
				ComponentChangeService.OnComponentChanged(_rpt, _pdSections, null, null);

			return result;
		}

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
