/*
 * Describes command bar entries as plain data. A base item holds text, image, command identifier
 * and two sort priorities. Derived types add a separator, a button with a keyboard shortcut, and a
 * menu that owns a list of child items. CompareTo orders items by group priority first and
 * priority second, so a list of them can be sorted with a standard sort.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Tools
{
	#region CommandBarItem

	/// <summary>
	/// CommandBarItem common base class.
	/// </summary>
	internal abstract class CommandBarItem : IComparable, IDisposable
	{
		#region Fields (1) 

		private bool _isDisposed;

		#endregion Fields 

		#region Constructors (1) 

		protected CommandBarItem(string text)
		{
			Text = text;
		}

		#endregion Constructors 

		#region Properties (5) 

		public Image Image { get; set; }

		public string Text { get; set; }

		internal CommandID CommandId { get; set; }

		/// <summary>
		/// Write-only from outside the class; it is read only inside CompareTo, where it breaks
		/// ties within a group.
		/// </summary>
		internal int Priority { private get; set; }

		internal int GroupPriority { get; set; }

		#endregion Properties 

		#region Methods (2) 

		// Public Methods (2) 

		public void Dispose()
		{
			if (_isDisposed)
			{
				return;
			}

			// Only the image reference is dropped; the flag set below makes repeated Dispose calls
			// return at once.
			Image = null;

			_isDisposed = true;
		}

		public int CompareTo(object obj)
		{
			// This item sorts before any object that is not a CommandBarItem, null included.
			if (!(obj is CommandBarItem))
			{
				return -1;
			}

			var item = obj as CommandBarItem;


			// Example: group 1 priority 5 against group 1 priority 3 gives 1, so the first item
			// sorts after the second; group 0 against group 2 gives -1 whatever the priorities.
			if (GroupPriority == item.GroupPriority)
			{
				if (Priority == item.Priority)
				{
					return 0;
				}
				else if (Priority >= item.Priority)
				{
					return 1;
				}
				else
				{
					return -1;
				}
			}
			else if (GroupPriority >= item.GroupPriority)
			{
				return 1;
			}

			return -1;

		}
		#endregion Methods 
	}

	/// <summary>
	/// CommandBar Separator.
	/// </summary>
	internal sealed class CommandBarSeparator : CommandBarItem
	{
		public CommandBarSeparator() : base("-") { }
	}

	/// <summary>
	/// Commandbar button.
	/// </summary>
	internal sealed class CommandBarButton : CommandBarItem
	{
		#region Constructors (1) 

		public CommandBarButton() : base("None")
		{
			Shortcut = Keys.None;
		}

		#endregion Constructors 

		#region Properties (1) 

		public Keys Shortcut
		{
			get;
			set;
		}

		#endregion Properties 

	}

	/// <summary>
	/// Commandbar menu.
	/// </summary>
	internal sealed class CommandBarMenu : CommandBarItem
	{
		#region Constructors (1) 

		public CommandBarMenu(string text)
			: base(text)
		{
			Items = new List<CommandBarItem>();
		}

		#endregion Constructors 

		#region Properties (1) 

		public List<CommandBarItem> Items { get; private set; }

		#endregion Properties 

		#region Events (1) 

		public event EventHandler DropDown;

		#endregion Events 
	}

	#endregion
}
