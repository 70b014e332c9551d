/*
 * Names view commands and delivers them along an element's chain of ancestors. Each
 * ElementCommandManager issues commands whose 32-bit ids are built from its own byte id and a
 * per-manager counter, and it refuses duplicate names. NormalElementCommandService.Perform first
 * sends a PreviewExecuteElementCommand message from the topmost ancestor down to the destination.
 * Then, unless a receiver marked the shared context handled, it sends an ExecuteElementCommand
 * message from the destination back up. ElementCommandMessageTranslator turns either message into
 * a call on the receiving element's IElementCommandExecutable, found directly or through
 * IChaos.Query.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    internal sealed class ElementCommandManager
    {
        /// <summary>
        /// Taken from the static generator shared by all managers; it becomes the high part of
        /// every command id this manager issues.
        /// </summary>
        byte _id;
        IDictionary<string, ElementCommand> _commands;

        static IdGenerator<byte> ManagerIdGenerator = new IdGenerator<byte>();
        /// <summary>
        /// Belongs to this manager only, so command numbering is per manager, and ids from
        /// different managers are told apart by the manager id.
        /// </summary>
        IdGenerator<ushort> _commandIdGenerator;

        public ElementCommandManager()
        {
            _id = ManagerIdGenerator.Generate();
            _commands = new Dictionary<string, ElementCommand>();
            _commandIdGenerator = new IdGenerator<ushort>();
        }

        internal byte Id
        {
            get
            {
                return _id;
            }
        }

        public ElementCommand Register(string commandName)
        {
            return Register(commandName, null);
        }

        /// <summary>
        /// Command names are unique within one manager only. Registering a name that is already
        /// present throws ArgumentException and leaves the dictionary unchanged.
        /// </summary>
        public ElementCommand Register(string commandName, Type commandParameterType)
        {
            if (_commands.ContainsKey(commandName))
                throw new ArgumentException("A command, that has same name, has been registered.");

            // The byte manager id lands in bits 16 to 23 and the ushort counter value fills the
            // low 16 bits. For manager id 2 and counter value 5, the id is 2*65536+5 = 131077.
            uint commandId = (((uint)Id) << 16) + _commandIdGenerator.Generate();
            ElementCommand result = new ElementCommand(commandId, commandName, commandParameterType);
            _commands.Add(commandName, result);
            return result;
        }
    }

    internal sealed class ElementCommand
    {
        uint _id;
        string _name;
        /// <summary>
        /// Type of the parameter the command expects; null when the command was registered through
        /// the one-argument overload.
        /// </summary>
        Type _parameterType;

        internal ElementCommand(uint id, string name, Type parameterType)
        {
            _id = id;
            _name = name;
            _parameterType = parameterType;
        }

        internal uint Id
        {
            get
            {
                return _id;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public Type ParameterType
        {
            get
            {
                return _parameterType;
            }
        }
    }

    internal class ExecuteElementCommandArgs : EventArgs
    {
        ElementCommand _command;
        object _parameter;
       
        public ExecuteElementCommandArgs(ElementCommand command, object parameter)
        {
            _command = command;
            _parameter = parameter;
        }

        public ElementCommand Command
        {
            get
            {
                return _command;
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

    internal sealed class ElementCommandMessageTranslator : IElementMessageTranslator
    {
        /// <summary>
        /// Ignores every message other than the two command messages. For those, it looks up the
        /// receiver's executable and, if one is found, calls the Preview or Execute method
        /// according to which message is being delivered. An argument that is not
        /// ExecuteElementCommandArgs reaches that method as null.
        /// </summary>
        public void Translate(DispatchingElementMessage m, object obj)
        {
            if (m.Message == ElementCommandService.PreviewExecuteElementCommand || m.Message == ElementCommandService.ExecuteElementCommand)
            {
                IElementCommandExecutable ex = null;
                // An IChaos receiver is asked through Query; any other object must implement the
                // interface itself.
                if (obj is IChaos)
                {
                    ex = (obj as IChaos).Query<IElementCommandExecutable>();
                }
                else
                {
                    ex = obj as IElementCommandExecutable;
                }

                if (ex != null)
                {
                    if (m.Message == ElementCommandService.PreviewExecuteElementCommand)
                    {
                        ex.PreviewExecuteElementCommand(m.Arguments as ExecuteElementCommandArgs, m.Context);
                    }
                    else
                    {
                        ex.ExecuteElementCommand(m.Arguments as ExecuteElementCommandArgs, m.Context);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both messages are registered with an ElementCommandMessageTranslator and take
    /// ExecuteElementCommandArgs as their argument type.
    /// </summary>
    internal abstract class ElementCommandService
    {
        public static ElementMessage PreviewExecuteElementCommand = ViewSystem.ElementMessageManager.Register("PreviewExecuteElementCommand", typeof(ExecuteElementCommandArgs), new ElementCommandMessageTranslator());
        public static ElementMessage ExecuteElementCommand = ViewSystem.ElementMessageManager.Register("ExecuteElementCommand", typeof(ExecuteElementCommandArgs), new ElementCommandMessageTranslator());

        public abstract void Perform(IElement destination, ElementCommand command, object parameter);
    }

    internal sealed class NormalElementCommandService : ElementCommandService
    {
        public override void Perform(IElement destination, ElementCommand command, object parameter)
        {
            List<IElement> route = new List<IElement>();

            // route[0] is the destination and the last entry is the topmost ancestor; an element
            // with no parent gives a route of one.
            IElement tmp = destination;
            while (tmp != null)
            {
                route.Add(tmp);
                tmp = tmp.Parent;
            }

            // One args object and one context are shared by every step of both phases, so a
            // Handled flag set during preview decides whether the execute phase runs.
            ExecuteElementCommandArgs args = new ExecuteElementCommandArgs(command, parameter);
            ElementMessageContext context = new ElementMessageContext();
            context.Destination = destination;
            context.Source = destination;

            // The preview phase runs from the topmost ancestor down to the destination. Every
            // element on the route is visited even after one sets Handled; the flag is checked
            // only once this loop ends.
            for (int i = route.Count - 1; i >= 0; i--)
            {
                tmp = route[i];
                // An element with its own message processor handles the message itself. Otherwise
                // the preview message's default translator delivers the message straight to the
                // element.
                IElementMessageProcessor processor = tmp.Query<IElementMessageProcessor>();
                if (processor != null)
                {
                    processor.Process(ElementCommandService.PreviewExecuteElementCommand, args, context);
                }
                else
                {
                    ElementCommandService.PreviewExecuteElementCommand.DefaultTranslator.Translate(new DispatchingElementMessage(ElementCommandService.PreviewExecuteElementCommand, args, context), tmp);
                }
            }

            // The execute phase runs from the destination up to the topmost ancestor, and is
            // skipped entirely when the preview phase handled the command.
            if (!context.Handled)
            {
                for (int i = 0; i < route.Count; i++)
                {
                    tmp = route[i];

                    IElementMessageProcessor processor = tmp.Query<IElementMessageProcessor>();
                    if (processor != null)
                    {
                        processor.Process(ElementCommandService.ExecuteElementCommand, args, context);
                    }
                    else
                    {
                        // The preview message's translator is used here too. The
                        // DispatchingElementMessage carries ExecuteElementCommand, so a translator
                        // that branches on the message, as ElementCommandMessageTranslator does,
                        // calls ExecuteElementCommand.
                        ElementCommandService.PreviewExecuteElementCommand.DefaultTranslator.Translate(new DispatchingElementMessage(ElementCommandService.ExecuteElementCommand, args, context), tmp);
                    }
                }
            }
        }
    }
}
