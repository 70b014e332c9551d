using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	#region TransactedPropertyChange class
	/// <summary>
	/// Undo record for one property; each Swap writes the other of the two stored values onto the
	/// component found by name.
	/// </summary>
	internal sealed class TransactedPropertyChange : TransactedChange
	{
		private readonly object _oldValue;
		private readonly object _newValue;
		private bool _flip;

		/// <summary>
		/// The transacted component change ctor
		/// </summary>
		/// <param name="undoService">Undo service the change belongs to</param>
		/// <param name="component">Report item that is changed</param>
		/// <param name="memberDescriptor">Descriptor of the property that has been changed</param>
		/// <param name="oldValue">Original property value</param>
		/// <param name="newValue">New property value</param>
		public TransactedPropertyChange(UndoService undoService,
			IComponent component, MemberDescriptor memberDescriptor, object oldValue, object newValue)
			: base(undoService, component)
		{
			if (component == null)
				throw new ArgumentNullException("component");

			this.PropertyDescriptor = memberDescriptor as PropertyDescriptor;
			if (this.PropertyDescriptor == null)
				throw new ArgumentException("Invalid descriptor", "memberDescriptor");

			this._oldValue = oldValue;
			this._newValue = newValue;

			// List values are cloned so that later edits to the live list cannot change the
			// snapshots.
			if (typeof(IList).IsAssignableFrom(this.PropertyDescriptor.PropertyType))
			{
				// Clone to keep from being changed behind our back.
				if (oldValue != null)
					this._oldValue = Utils.Clone(oldValue);

				if (newValue != null)
					this._newValue = Utils.Clone(newValue);
			}

			this._flip = false;
		}

		#region TransactedChange Members

		/// <summary>
		/// This method handles a request to toggle the transaction.
		/// </summary>
		public override void Swap()
		{
			this.NavigateToComponentPage();

			IComponent cmp = this.GetComponentFromDesigner(this.ComponentName);
			if (cmp != null)
				this.SetComponent(cmp);

			if (this.PropertyDescriptor.Name == "ComponentName")
			{
				// A rename changes the lookup key, so the key is switched to whichever name is not
				// current before the next lookup.
				this.ComponentName = this.ComponentName == this._oldValue.ToString()
					? this._newValue.ToString()
					: this._oldValue.ToString();
			}

			if (this.Component == null || this.Component.Site == null)
			{
				// The flip still happens even when the component is missing, which keeps later
				// Swaps in turn.
				this._flip = !this._flip;
				Trace.TraceError("TransactedPropertyChange.Swap: invalid component state for undo action");
				return;
			}

			if (typeof(IList).IsAssignableFrom(this.PropertyDescriptor.PropertyType))
			{
				// We need to clear the current list and copy the values from the snapshot.
				if (this.PropertyDescriptor.GetValue(this.Component) is IList list && !list.IsReadOnly && !list.IsFixedSize)
				{
					// List component event manually to cause proper behavior notify to adorners
					IComponentChangeService iccSvc = this.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
					if (iccSvc != null)
						iccSvc.OnComponentChanging(this.Component, this.PropertyDescriptor);

					list.Clear();
					// When _flip is false the old value goes in (undo); the changed-event reports
					// the other value as the previous one.
					IList flipped = (this._flip ? this._newValue : this._oldValue) as IList;
					if (flipped != null)
					{
						foreach (object o in flipped)
							list.Add(o);
					}

					if (iccSvc != null)
						iccSvc.OnComponentChanged(this.Component, this.PropertyDescriptor,
							this._flip ? this._oldValue : this._newValue, flipped);
				}
				else
				{
					this.PropertyDescriptor.SetValue(this.Component, this._flip ? this._newValue : this._oldValue);
				}
			}
			else
			{
				this.PropertyDescriptor.SetValue(this.Component, this._flip ? this._newValue : this._oldValue);
			}

			this._flip = !this._flip;
		}

		/// <summary>
		/// This property returns true if the ITransactedChange object should be considered completed. Return false if this is not the end of a transaction
		/// </summary>
		public override bool CompleteComponent
		{
			// false, unlike add/remove and edit records.
			get { return false; }
		}

		public PropertyDescriptor PropertyDescriptor { get; private set; }

		// Flip state for appropriate display properties (friendly work)
		internal bool Flip
		{
			get { return this._flip; }
		}
		#endregion

		#region IUndoUnit Members

		// Properties ActionName to keep friendly name
		public override string ActionName
		{
			get
			{
				if (String.Compare(this.PropertyDescriptor.Name, "ComponentSize", true, CultureInfo.InvariantCulture) == 0
					||
					String.Compare(this.PropertyDescriptor.Name, "ComponentBounds", true, CultureInfo.InvariantCulture) == 0)
				{
					return ActionsName.Size + " '" + this.ComponentDisplayName + "'";
				}
				if (String.Compare(this.PropertyDescriptor.Name, "ComponentLocation", true, CultureInfo.InvariantCulture) == 0)
				{
					return ActionsName.Move + " '" + this.ComponentDisplayName + "'";
				}
				if (String.Compare(this.PropertyDescriptor.Name, "ComponentName", true, CultureInfo.InvariantCulture) == 0)
				{
					return ActionsName.Rename + " '" + this.ComponentDisplayName + "'";
				}
				return string.Format("{0} '{1}' property '{2}'",
					ActionsName.Set, this.ComponentDisplayName, this.PropertyDescriptor.Name);
			}
		}

		#endregion
	}
	#endregion
}
