using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Win;
using winf = System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
	/// <summary>
	/// Represents one group in a ribbon tab. Ribbon groups may be added to 
	/// <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonTab"/> objects.
	/// </summary>
	public sealed class RibbonGroup
	{
		private IconSet _iconSet;
		private RibbonItemCollection _items;
		private EventHandler _dialogLanucherClick;
		private bool? _enabledBeforeUpdate;
		private string _name;

		/// <summary>
		/// Backing event for DialogLauncherClick. Add and remove use a compare-exchange loop, so
		/// two threads changing handlers at the same time do not lose each other's change.
		/// </summary>
		event EventHandler dialogLanucherClick
		{
			add
			{
				var original = _dialogLanucherClick;
				var comparand = original;
				do
				{
					original = comparand;
					var combined = (EventHandler)Delegate.Combine(original, value);
					// CompareExchange returns the value the field held. If that differs from what
					// was read, another change got there first, and the loop retries on top of
					// that newer value.
					comparand = System.Threading.Interlocked.CompareExchange(ref _dialogLanucherClick, combined, original);
				} while (!ReferenceEquals(comparand, original));
			}
			remove
			{
				var original = _dialogLanucherClick;
				var comparand = original;
				do
				{
					original = comparand;
					var combined = (EventHandler)Delegate.Remove(original, value);
					comparand = System.Threading.Interlocked.CompareExchange(ref _dialogLanucherClick, combined, original);
				} while (!ReferenceEquals(comparand, original));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="RibbonGroup"/>.
		/// </summary>
		public RibbonGroup()
		{
			// The native group's Tag points back to this wrapper. The collections cast Tag to
			// RibbonGroup to map native groups back, so each native group reached through them
			// must carry it.
			NativeGroup = new RibbonGroup2();
			NativeGroup.Tag = this;
		}

		internal RibbonGroup(string name) : this()
		{
			Name = name;
		}

		#region Methods

		/// <summary>
		/// Saves the current Enabled state before forcing it off. A second call before
		/// RestoreEnabled saves false over the first value, so calls must be paired.
		/// </summary>
		internal void DisableTemporarily()
		{
			_enabledBeforeUpdate = Enabled;
			Enabled = false;
		}

		internal void RestoreEnabled()
		{
			// Restores at most once. With nothing saved (no prior DisableTemporarily, or already
			// restored) Enabled is left as it is.
			if (_enabledBeforeUpdate.HasValue)
			{
				Enabled = _enabledBeforeUpdate.Value;
				_enabledBeforeUpdate = null;
			}
		}

		/// <summary>
		/// Kept in the wrapper only, separate from Name, which lives on the native group.
		/// </summary>
		internal string ResourceKeyBase
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Adds the item to the group.
		/// </summary>
		/// <param name="item"><b>RibbonItem</b> type.</param>
		public void Add(RibbonItem item)
		{
			NativeGroup.Items.Add(item.NativeItem);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the name of the object.
		/// </summary>
		public string Name
		{
			get { return NativeGroup.Name; }
			set { NativeGroup.Name = value; }
		}

		/// <summary>
		/// Gets or sets the text of the object.
		/// </summary>
		public string Text
		{
			get { return NativeGroup.Text; }
			set { NativeGroup.Text = value; }
		}

		/// <summary>
		/// Gets an instance of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonItemCollection"/> type.
		/// Returns the part of the major control that contains child elements of the ribbon tab:
		/// - ribbon button;
		/// - ribbon toggle button;
		/// - ribbon menu;
		/// - ribbon separator;
		/// - ribbon button combo;
		/// - ribbon list;
		/// - ribbon check box;
		/// - ribbon label.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RibbonItemCollection Items
		{
			// Wrapper over the native item list, created on first access and then reused.
			get { return _items ?? (_items = new RibbonItemCollection(NativeGroup.Items)); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control is enabled.
		/// </summary>
		[DefaultValue(true)]
		public bool Enabled
		{
			get { return NativeGroup.Enabled; }
			set { NativeGroup.Enabled = value; }
		}

		/// <summary>
		/// Gets or sets the key tip for group.
		/// On keyboard pressing acceelerator clue (group key tip) shows
		/// the representation of a group. 
		/// Clicking these keys will activate the link in quick access toolbar or ribbon tab.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string GroupKeyTip
		{
			get { return NativeGroup.GroupKeyTip; }
			set { NativeGroup.GroupKeyTip = value; }
		}

		/// <summary>
		/// Sets or gets the text of the tooltip for group.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string GroupToolTip
		{
			get { return NativeGroup.GroupToolTip; }
			set { NativeGroup.GroupToolTip = value; }
		}

		/// <summary>
		/// Gets or sets key tip for ribbon dialog launcher button.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string LauncherKeyTip
		{
			get { return NativeGroup.LauncherKeyTip; }
			set { NativeGroup.LauncherKeyTip = value; }
		}

		/// <summary>
		/// Gets or sets text of the tooltip for ribbon dialog launcher button.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		public string LauncherToolTip
		{
			get { return NativeGroup.LauncherToolTip; }
			set { NativeGroup.LauncherToolTip = value; }
		}

		internal RibbonGroup2 NativeGroup { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether ribbon dialog launcher button 
		/// should be shown on a group.
		/// </summary>
		[global::System.ComponentModel.DefaultValue(false)]
		public bool HasLauncherButton
		{
			get { return NativeGroup.HasLauncherButton; }
			set { NativeGroup.HasLauncherButton = value; }
		}

		/// <summary>
		/// Occurs when ribbon dialog launcher button is clicked.
		/// </summary>
		public event EventHandler DialogLauncherClick
		{
			add
			{
				// The native event is hooked only when the first handler arrives. While nobody
				// listens, the native group holds no delegate to this wrapper.
				if (_dialogLanucherClick == null)
				{
					NativeGroup.DialogLauncherClick += OnDialogLauncherClick;
				}
				dialogLanucherClick += value;
			}
			remove
			{
				dialogLanucherClick -= value;
				// Unhooks the native event once the last handler is gone, mirroring the add path.
				if (_dialogLanucherClick == null)
				{
					NativeGroup.DialogLauncherClick -= OnDialogLauncherClick;
				}
			}
		}

		void OnDialogLauncherClick(object sender, EventArgs e)
		{
			// Raised with this wrapper as sender, not the native group.
			_dialogLanucherClick?.Invoke(this, e);
		}

		/// <summary>
		/// Gets or sets a value indicating whether ribbon dialog launcher button is enabled.
		/// </summary>
		[global::System.ComponentModel.DefaultValue(false)]
		public bool LauncherEnabled
		{
			get { return NativeGroup.LauncherEnabled; }
			set { NativeGroup.LauncherEnabled = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the group may shrink its size and change 
		/// appearance to large icon when width of group buttons is very compressed.
		/// Related to high resolution, medium view usage mode and group compression.
		/// Default value is 'false'.
		/// </summary>
		[DefaultValue(false)]
		public bool TrimLongCaption
		{
			get { return NativeGroup.TrimLongCaption; }
			set { NativeGroup.TrimLongCaption = value; }
		}

		#endregion

		/// <summary>
		/// A separator added with visible false stays in the item list, only hidden.
		/// hide_on_minimized goes to the core's HiddenMode.
		/// </summary>
		internal void AddSeparator(bool visible = true, bool hide_on_minimized = false)
		{
			var space = new RibbonSeparator();
			space.Visible = visible;
			space.Core.HiddenMode = hide_on_minimized;
			Add(space);
		}

		/// <summary>
		/// Gets an instance of <see cref="T:GrapeCity.Spreadsheet.WinForms.Ribbon.IconSet"/> type from a wrapped object. 
		/// </summary>
		public IconSet IconSet
		{
			get { return _iconSet ?? (_iconSet = new IconSet(NativeGroup.IconSet)); }
		}

		internal bool IsUpdating
		{
			get;
			set;
		}
	}
}
