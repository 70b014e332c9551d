/*
 * Chains command processors as a stack in which the most recently added one is asked first and the
 * constructor's default processor sits last. Key, menu and state requests walk the list in order.
 * They stop at the first processor that handles the key or command, or that returns a non-null
 * state. Clear removes everything and then re-adds the default.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class StackCommandProcessor : Collection<ICommandProcessor>, ICommandProcessor
	{
		/// <summary>
		/// Kept at the bottom of the stack; Contains ignores it.
		/// </summary>
		private readonly ICommandProcessor _defaultProcessor;

		public StackCommandProcessor(ICommandProcessor defaultProcessor)
		{
			_defaultProcessor = defaultProcessor;

			Add(_defaultProcessor);
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public IEnumerable<ICommandProcessor> Items
		{
			get
			{
				return new ReadOnlyCollection<ICommandProcessor>(this);
			}
		}

		public bool ProcessCmdKey(Keys keyCode)
		{
			foreach (ICommandProcessor cmd in Items)
			{
				if (cmd.ProcessCmdKey(keyCode))
				{
					return true;
				}
			}
			return false;
		}

		public bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters)
		{
			foreach (ICommandProcessor cmd in Items)
			{
				if (cmd.ProcessMenuCommand(menuCommand, parameters))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns null when no processor has a state for the command.
		/// </summary>
		public CommandState GetCommandState(CommandID menuCommand)
		{
			foreach (ICommandProcessor cmd in Items)
			{
				CommandState state = cmd.GetCommandState(menuCommand);
				if (state != null)
				{
					return state;
				}
			}

			return null;
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public void Add(ICommandProcessor item)
		{
			Insert(0, item);
		}

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public void Clear()
		{
			base.Clear();
			Add(_defaultProcessor);
		}

		/// <summary>
		/// Matches the exact runtime type only, so a subclass of itemType does not count, and the
		/// default processor is skipped even when its type matches.
		/// </summary>
		public bool Contains(System.Type itemType)
		{
			foreach (ICommandProcessor item in this)
			{
				if (item != _defaultProcessor && item.GetType().Equals(itemType))
				{
					return true;
				}
			}

			return false;
		}
	}
}
