using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework;
using GrapeCity.Framework.Views;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;


internal sealed class CommandRegistry
{
	public CommandRegistry()
	{
		_id = s_registryIdGenerator.Generate();
		_commands = new System.Collections.Generic.Dictionary<string, Command>();
		_commandIdGenerator = new GrapeCity.Framework.IdGenerator<ushort>();
	}
	internal byte Id
	{
		get
		{
			return _id;
		}
	}
	public Command Register(string name)
	{
		return Register(name, null);
	}
	public Command Register(string name, System.Type parameterType)
	{
		// Names are unique within one registry only; another registry may reuse the same name.
		if (_commands.ContainsKey(name))
		{
			throw new System.ArgumentException("A command, that has same name, has been registered.");
		}
		// Command ids pack the registry id into the high 16 bits and the per-registry counter into
		// the low 16. For example, registry 3 with counter 5 gives 3 << 16 + 5 = 196613, so
		// commands from different registries do not collide.
		uint id = ((uint)Id << 16) + _commandIdGenerator.Generate();
		Command command = new Command(id, name, parameterType);
		_commands.Add(name, command);
		return command;
	}
	private static GrapeCity.Framework.IdGenerator<byte> s_registryIdGenerator = new GrapeCity.Framework.IdGenerator<byte>();
	private byte _id;
	private System.Collections.Generic.IDictionary<string, Command> _commands;
	private GrapeCity.Framework.IdGenerator<ushort> _commandIdGenerator;
}
internal sealed class Command
{
	private uint _id;
	private string _name;
	private System.Type _parameterType;
	internal Command(uint id, string name, System.Type parameterType)
	{
		this._id = id;
		this._name = name;
		this._parameterType = parameterType;
	}
	internal uint Id
	{
		get
		{
			return this._id;
		}
	}
	public string Name
	{
		get
		{
			return _name;
		}
	}
	public System.Type ParameterType
	{
		get
		{
			return this._parameterType;
		}
	}
}
internal class CommandEventArgs : System.EventArgs
{
	private Command _command;
	private object _parameter;
	public CommandEventArgs(Command command, object parameter)
	{
		this._command = command;
		this._parameter = parameter;
	}
	public Command Command
	{
		get
		{
			return this._command;
		}
	}
	public object Parameter
	{
		get
		{
			return _parameter;
		}
	}
}
internal sealed class CommandTranslator : MessageTranslator {
    public  void Translate(MessageEventArgs e, object target)
	{
		if (e.Message == CommandPerformer.PreviewExecuteMessage || e.Message == CommandPerformer.ExecuteMessage)
		{
			// An IChaos target is asked for an ICommandTarget speciality; any other target is used
			// only if it implements ICommandTarget itself.
			ICommandTarget commandTarget = target is GrapeCity.Framework.Views.IChaos ? ((GrapeCity.Framework.Views.IChaos)target).Query<ICommandTarget>() : (target as ICommandTarget);
			if (commandTarget != null)
			{
				if (e.Message == CommandPerformer.PreviewExecuteMessage)
				{
					commandTarget.PreviewExecuteElementCommand(e.Arguments as CommandEventArgs, e.Context);
					return;
				}
				commandTarget.ExecuteElementCommand(e.Arguments as CommandEventArgs, e.Context);
			}
		}
	}
}
internal abstract class CommandPerformer
{
	public abstract void Perform(GrapeCity.Framework.Views.IElement element, Command command, object parameter);
	public static ElementMessage PreviewExecuteMessage = SharedEvents.Events.Register("PreviewExecuteElementCommand", typeof(CommandEventArgs), new CommandTranslator());
	public static ElementMessage ExecuteMessage = SharedEvents.Events.Register("ExecuteElementCommand", typeof(CommandEventArgs), new CommandTranslator());
}
/// <summary>
/// Routes a command along the chain from the element to the root. The preview pass runs root first,
/// down to the element; the execute pass runs from the element up to the root, and only if no
/// preview handler marked the context handled.
/// </summary>
internal sealed class RoutedCommandPerformer : CommandPerformer
{
	public override void Perform(GrapeCity.Framework.Views.IElement element, Command command, object parameter)
	{
		System.Collections.Generic.List<GrapeCity.Framework.Views.IElement> route = new System.Collections.Generic.List<GrapeCity.Framework.Views.IElement>();
		GrapeCity.Framework.Views.IElement current = element;
		for (; current != null; current = current.Parent)
		{
			route.Add(current);
		}
		CommandEventArgs commandArgs = new CommandEventArgs(command, parameter);
		RoutingContext context = new RoutingContext();
		context.Destination = element;
		context.Source = element;
		for (int index = route.Count - 1; index >= 0; index--)
		{
			current = route[index];
			// An element with a message processor gets the message through it; otherwise the
			// default translator calls the element's ICommandTarget directly.
			GrapeCity.Framework.Views.IElementMessageProcessor processor = ((GrapeCity.Framework.Views.IChaos)current).Query<GrapeCity.Framework.Views.IElementMessageProcessor>();
			if (processor != null)
			{
				processor.Process(PreviewExecuteMessage, commandArgs, context);
			}
			else
			{
				PreviewExecuteMessage.DefaultTranslator.Translate(new MessageEventArgs(PreviewExecuteMessage, commandArgs, context), current);
			}
		}
		if (!context.Handled)
		{
			for (int index = 0; index < route.Count; index++)
			{
				current = route[index];
				GrapeCity.Framework.Views.IElementMessageProcessor processor = ((GrapeCity.Framework.Views.IChaos)current).Query<GrapeCity.Framework.Views.IElementMessageProcessor>();
				if (processor != null)
				{
					processor.Process(ExecuteMessage, commandArgs, context);
				}
				else
				{
					// The preview message's default translator is used here as well. It is a
					// CommandTranslator, which handles both preview and execute messages by
					// checking e.Message.
					PreviewExecuteMessage.DefaultTranslator.Translate(new MessageEventArgs(ExecuteMessage, commandArgs, context), current);
				}
			}
		}
	}
}
