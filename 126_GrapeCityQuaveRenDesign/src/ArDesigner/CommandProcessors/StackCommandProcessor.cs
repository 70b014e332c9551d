/*
 * Chains command processors so the most recently added one is asked first and the constructor's
 * default processor sits last. Key presses, menu commands and state queries walk the list front to
 * back and stop at the first true or non-null result; Clear keeps the default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class StackCommandProcessor : Collection<ICommandProcessor>, ICommandProcessor
	{
		private readonly ICommandProcessor _defaultProcessor;
		public StackCommandProcessor(ICommandProcessor defaultProcessor)
		{
			_defaultProcessor = defaultProcessor;
			Add(_defaultProcessor);
		}

		public IEnumerable<ICommandProcessor> Items => new ReadOnlyCollection<ICommandProcessor>(this);

		public bool ProcessCmdKey(Keys keyCode)
		{
			foreach(var item in Items)
			{
				if(item.ProcessCmdKey(keyCode))
					return true;
			}
			return false;
		}

		public bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters)
		{
			foreach(var item in Items)
			{
				if(item.ProcessMenuCommand(menuCommand, parameters))
					return true;
			}
			return false;
		}

		public CommandState GetCommandState(CommandID menuCommand)
		{
			foreach(var item in Items)
			{
				var state = item.GetCommandState(menuCommand);
				if(state != null)
					return state;
			}
			return null;
		}

		/// <summary>
		/// Hides Collection.Add with a push to index 0; a call made through a
		/// Collection&lt;ICommandProcessor&gt; or ICollection reference still reaches the base Add
		/// and appends at the end instead.
		/// </summary>
		public new void Add(ICommandProcessor item)
		{
			Insert(0, item);
		}

		public new void Clear()
		{
			base.Clear();
			Add(_defaultProcessor);
		}

		public bool Contains(Type itemType)
		{
			foreach(var item in this)
			{
				if(item != _defaultProcessor && item.GetType().Equals(itemType))
					return true;
			}
			return false;
		}
	}
}
