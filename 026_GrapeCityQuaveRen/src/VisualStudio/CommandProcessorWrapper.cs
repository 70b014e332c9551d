/*
 * Wraps an untyped command processor object and reaches its members by name through CallMethod and
 * GetField, mapping each DesignerAction with Designer.Map first. Both state getters go through
 * GetCommandState, so a null processor or a null state gives null or false instead of an
 * exception.
 */
using GrapeCity.QuaveRen.Design;

namespace GrapeCity.QuaveRen.VisualStudio
{
	internal class CommandProcessorWrapper
	{
		private readonly object _commandProcessor;

		public CommandProcessorWrapper(object commandProcessor)
		{
			_commandProcessor = commandProcessor;
		}

		public bool ProcessMenuCommand(DesignerAction action, params object[] parameters)
		{
			var result = _commandProcessor?.CallMethod<object>(
				"ProcessMenuCommand",
				Designer.Map(action),
				parameters);

			// Any null result, including one from a missing processor, counts as not handled.
			return result != null && (bool)result;
		}

		public object GetCommandStateValue(DesignerAction action)
		{
			var state = GetCommandState(action);

			return state?.GetField<object>("Value");
		}

		public bool GetCommandStateEnabled(DesignerAction action)
		{
			var state = GetCommandState(action);

			var enabled = state?.GetField<object>("Enabled");

			return enabled != null && (bool)enabled;
		}

		private object GetCommandState(DesignerAction action)
		{
			return _commandProcessor?.CallMethod<object>("GetCommandState", Designer.Map(action));
		}
	}
}
