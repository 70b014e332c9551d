/*
 * Maps keyboard shortcuts to designer commands and dispatches them to per-instance handler tables
 * that subclasses fill in their constructors. ProcessCmdKey looks the key up in one static
 * key-to-command map shared by every processor. It then calls ProcessMenuCommand with the key
 * itself as the parameter, so a single ArrowKey handler can tell which key was pressed.
 * GetCommandState and CanProcessCommand read a separate table of state factories that build a
 * fresh CommandState on each query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using Keys = System.Windows.Forms.Keys;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    internal abstract class StandardCommandProcessor : ICommandProcessor
    {
        /// <summary>
        /// Returns false when the key is unmapped or the subclass registered no handler for its
        /// command, leaving the key to the caller.
        /// </summary>
        public bool ProcessCmdKey(Keys keyCode)
        {
            return _commandsMap.TryGetValue(keyCode, out var cmd) && ProcessMenuCommand(cmd, keyCode);
        }

        /// <summary>
        /// Built once by the static constructor and only read afterwards.
        /// </summary>
        private static IDictionary<Keys, CommandID> _commandsMap;
        private readonly IDictionary<CommandID, Action<object>> _menuCommandHandlers;
        private readonly IDictionary<CommandID, Func<CommandState>> _stateHandlers;

        static StandardCommandProcessor() => InitializeStandardKeysMap();

        protected StandardCommandProcessor()
        {
            _menuCommandHandlers = new Dictionary<CommandID, Action<object>>();
            _stateHandlers = new Dictionary<CommandID, Func<CommandState>>();
        }

        /// <summary>
        /// Only the first parameter reaches the handler; with none, it gets null. True means a
        /// handler exists, not that it ran: a false execution condition skips the action but still
        /// returns true.
        /// </summary>
        public bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters)
        {
            if (!_menuCommandHandlers.TryGetValue(menuCommand, out var handler))
                return false;
            var param = parameters.Length > 0 ? parameters[0] : null;
            handler(param);
            return true;
        }

        /// <summary>
        /// Null for a command with no registered state handler.
        /// </summary>
        public virtual CommandState GetCommandState(CommandID menuCommand)
        {
            return _stateHandlers.TryGetValue(menuCommand, out var handler) ? handler() : null;
        }

        private static void InitializeStandardKeysMap()
        {
            // The flag combinations mapped to ArrowKey are the same values that
            // TextEditCommandProcessor.ArrowKeyDown groups with Down, Up, Left and Right. Each key
            // value must be distinct, because the collection initializer calls Dictionary.Add,
            // which throws on a repeated key inside the static constructor.
            _commandsMap = new Dictionary<Keys, CommandID>
            {
                { Keys.B | Keys.Control, ARMenuCommands.Bold },
                { Keys.I | Keys.Control, ARMenuCommands.Italic },
                { Keys.U | Keys.Control, ARMenuCommands.Underline },
                { Keys.L | Keys.Control, ARMenuCommands.LeftJustify },
                { Keys.E | Keys.Control, ARMenuCommands.CenterJustify },
                { Keys.R | Keys.Control, ARMenuCommands.RightJustify },
                { Keys.J | Keys.Control, ARMenuCommands.FullJustify },
                { Keys.C | Keys.Control, StandardCommands.Copy },
                { Keys.V | Keys.Control, StandardCommands.Paste },
                { Keys.X | Keys.Control, StandardCommands.Cut },
                { Keys.A | Keys.Control, StandardCommands.SelectAll },
                { Keys.Z | Keys.Control, StandardCommands.Undo },
                { Keys.Y | Keys.Control, StandardCommands.Redo },
                { Keys.Delete, StandardCommands.Delete },
                { Keys.Down, ARMenuCommands.ArrowKey },
                { Keys.Back | Keys.Space | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.Back | Keys.Space | Keys.Shift, ARMenuCommands.ArrowKey },
                { Keys.Back | Keys.Space | Keys.Shift | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.Up, ARMenuCommands.ArrowKey },
                { Keys.RButton | Keys.MButton | Keys.Space | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift, ARMenuCommands.ArrowKey },
                { Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.Left, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.MButton | Keys.Space | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.Right, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift, ARMenuCommands.ArrowKey },
                { Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control, ARMenuCommands.ArrowKey },
                { Keys.Tab, ARMenuCommands.ChangeSelection },
                { Keys.LButton | Keys.Back | Keys.Shift, ARMenuCommands.ChangeSelection },
                { Keys.Escape, ARMenuCommands.ParentSelection },
                { Keys.F2, ARMenuCommands.ToggleEditMode },
                { Keys.LButton | Keys.MButton | Keys.Back | Keys.Alt, ARMenuCommands.ToggleEditMode },
                { Keys.Add | Keys.Control, ARMenuCommands.ZoomIn },
                { Keys.LButton | Keys.RButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control, ARMenuCommands.ZoomIn },
                { Keys.Subtract | Keys.Control, ARMenuCommands.ZoomOut },
                { Keys.LButton | Keys.MButton | Keys.Back | Keys.ShiftKey | Keys.Space | Keys.F17 | Keys.Control, ARMenuCommands.ZoomOut },
                { Keys.ShiftKey | Keys.Space | Keys.Control, ARMenuCommands.ZoomActual },
                { Keys.NumPad0 | Keys.Control, ARMenuCommands.ZoomActual },
                { Keys.F11 | Keys.Shift, DdrCommands.InsertFixedPage }
            };
        }

        /// <summary>
        /// Registers a handler whose action always runs.
        /// </summary>
        protected void AddMenuCommandHandler(CommandID cmd, Action<object> exec)
        {
            AddMenuCommandHandler(cmd, exec, ConstantGetter(true));
        }

        /// <summary>
        /// The condition is evaluated on each invocation, not at registration. Registering the same
        /// command twice on one instance throws from Dictionary.Add.
        /// </summary>
        protected void AddMenuCommandHandler(CommandID cmd, Action<object> exec, Func<bool> execCondition)
        {
            _menuCommandHandlers.Add(cmd, param =>
            {
                if (execCondition())
                    exec(param);
            });
        }

        /// <summary>
        /// The enabled state and value are read anew on each GetCommandState call.
        /// </summary>
        protected void AddStateHandler<T>(CommandID cmd, Func<bool> enabled, Func<T> getter)
        {
            _stateHandlers.Add(cmd, () => new CommandState(enabled(), getter()));
        }

        /// <summary>
        /// Same as above, with an added visibility callback.
        /// </summary>
        protected void AddStateHandler<T>(CommandID cmd, Func<bool> visible, Func<bool> enabled, Func<T> getter)
        {
            _stateHandlers.Add(cmd, () => new CommandState(visible(), enabled(), getter()));
        }

        /// <summary>
        /// Wraps a fixed value as a callback, for states that never change, such as a checked value
        /// of false.
        /// </summary>
        protected static Func<T> ConstantGetter<T>(T value) => () => value;

        /// <summary>
        /// Checks only the state table. A command with an execute handler but no state handler,
        /// such as Undo in TextEditCommandProcessor, reports false here yet still runs through
        /// ProcessMenuCommand.
        /// </summary>
        public bool CanProcessCommand(CommandID id) => _stateHandlers.ContainsKey(id);
    }
}
