using System;
using System.ComponentModel;
using System.Linq;
using FarPoint.Win.Spread.Commands;
using GrapeCity.Spreadsheet.Win;
using C1.Win.Ribbon;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Base class for ribbon controls that are placed on ribbon bar.
	/// </summary>
	public abstract class RibbonItem
	{
		private string _commandName;
		private string _description;
		private bool _visible;
		private ICommand _handler;
		private object _tag;

		internal RibbonItem()
		{ }

		internal abstract RibbonItem2 NativeItem { get; }

		/// <summary>
		/// ResourceKeyBase and IsSuspended only hold their fields here and do not touch the native item.
		/// </summary>
		internal string ResourceKeyBase
		{
			get { return _description; }
			set { _description = value; }
		}

		internal bool IsSuspended
		{
			get { return _visible; }
			set { _visible = value; }
		}

		internal RibbonBar OwnerBar
		{
			// Null while the native item has no ribbon. The cast requires that ribbon to be a
			// SpreadC1Ribbon.
			get { return ( ( SpreadC1Ribbon )NativeItem.Ribbon )?.RibbonBar; }
		}

		#region Properties

		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		public string Name
		{
			get { return NativeItem.Name; }
			set
			{
				var oldName = NativeItem.Name;
				NativeItem.Name = value;
				// setting CommandName relies on Name, so it can be unassigned when we changing it; leave it the same
				if (CommandName == null || CommandName == oldName)
					CommandName = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object is visible.
		/// </summary>
		[DefaultValue(true)]
		public virtual bool Visible
		{
			get { return NativeItem.Visible; }
			set { NativeItem.Visible = value; }
		}

		/// <summary>
		/// Gets or sets the description of the object.
		/// </summary>
		[DefaultValue("")]
		[Localizable(true)]
		public string Description
		{
			get { return NativeItem.Description; }
			set { NativeItem.Description = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return NativeItem.Enabled; }
			set { NativeItem.Enabled = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the object supports group size or direction specifying.
		/// </summary>
		[DefaultValue(typeof(SupportedGroupSizing), "Any")]
		public SupportedGroupSizing SupportedGroupSizing
		{
			get { return (SupportedGroupSizing)NativeItem.SupportedGroupSizing; }
			set { NativeItem.SupportedGroupSizing = (C1.Win.Ribbon.SupportedGroupSizing)value; }
		}

		/// <summary>
		/// Gets or sets the tooltip for the object.
		/// </summary>
		[Localizable(true)]
		public string ToolTip
		{
			get { return NativeItem.ToolTip; }
			set { NativeItem.ToolTip = value; }
		}

		/// <summary>
		/// Gets an ribbon group that the object is being stored in.
		/// </summary>
		public RibbonGroup Group
		{
			// Null when the item belongs to no group.
			get { return ( RibbonGroup )NativeItem.Group?.Tag; }
		}

		/// <summary>
		/// Gets or sets instance of <see cref="T:FarPoint.Win.Spread.Commands.ICommand"/> type.
		/// Command handler is used to enable/disable ribbon and update its buttons state.
		/// </summary>
		public ICommand Handler
		{
			get { return _handler; }
			set { _handler = value; }
		}

		/// <summary>
		/// Adjusts ribbon items depending on command implementation.
		/// </summary>
		internal virtual void OnCommandNameCleared()
		{ }

		/// <summary>
		/// Adjusts ribbon item depending on handling of commands it.
		/// </summary>
		internal virtual void OnCommandNameSet()
		{ }

		/// <summary>
		/// Gets or sets the checked mark of the item (a menu or gallery choice). The native plain button has no
		/// checked state, so the value is kept here; check boxes and toggle buttons use their native state.
		/// </summary>
		internal virtual bool IsChecked { get; set; }

		internal object TagData
		{
			get { return _tag; }
			set { _tag = value; }
		}

		/// <summary>
		/// Gets or sets the name of the command to associate with this control.
		/// This provides a convenient way to implement your own command dispatching.
		/// </summary>
		public virtual string CommandName
		{
			get { return _commandName; }
			set
			{
				// The hooks fire only on a change between empty and non-empty. Null or empty to a
				// name calls OnCommandNameSet, and a name to null or empty calls
				// OnCommandNameCleared. Renaming, or null to empty, calls neither, so
				// subscriptions made in the hooks happen once.
				if (_commandName != value)
				{
					if (string.IsNullOrEmpty( value ))
					{
						if (!string.IsNullOrEmpty( _commandName ))
						{
							OnCommandNameCleared();
						}
					}
					else if (string.IsNullOrEmpty( _commandName ))
					{
						OnCommandNameSet();
					}
					// Assigned after the hooks run, so they still see the previous value in
					// _commandName.
					_commandName = value;
				}
			}
		}

		/// <summary>
		/// Default Click event handler that executes command.
		/// </summary>
		/// <param name="sender">Control being clicked</param>
		/// <param name="e">e, not used here</param>
		internal virtual void OnNativeClick( object sender, System.EventArgs e )
		{
			TryExecuteCommand();
		}

		/// <summary>
		/// Returns true only if the Handler ran or the bar reports success. Nothing runs while the
		/// owner bar is updating its state.
		/// </summary>
		private protected bool TryExecuteCommand()
		{
			var ribbonBar = OwnerBar;
			if (!ribbonBar.IsUpdatingState)
			{
				var cmdName = CommandName;
				var parameter = ResolvedParameter;
				var cmd = Handler;
				// A Handler takes precedence over CommandName. If it cannot execute, false is
				// returned with no fallback to the bar and no OnBeforeExecute call.
				if (cmd != null)
				{
					if (cmd.CanExecute( parameter, ribbonBar.Spread ))
					{
						cmd.Execute( parameter, ribbonBar.Spread );
						return true;
					}
				}
				else
				{
					// OnBeforeExecute runs only on the bar path, just before the named command.
					OnBeforeExecute();
					return ribbonBar.ExecuteCommand( cmdName, parameter );
				}
			}
			return false;
		}

		/// <summary>
		/// Virtual method for derived classes to implement farther actions when <see cref="M:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItem.OnNativeClick"/> called.
		/// </summary>
		internal virtual void OnBeforeExecute()
		{ }

		/// <summary>
		/// Override if the control can be clicked,
		/// for example, RibbonButton
		/// </summary>
		internal virtual object ResolvedParameter
		{
			// Defaults to CommandParameter. Overrides may derive the value from the control's
			// state.
			get { return CommandParameter; }
		}

		/// <summary>
		/// Gets or sets an object providing information from user, e.g. text from ribbon text box.
		/// Context of retreiving parameter depends on CommandName property value. 
		/// Override implementation to handle own way deifferentiating of such parameters.
		/// </summary>
		public object CommandParameter { get; set; }

		#endregion
	}
}
