/*
 * Raises CommandsStateChanged at most once per idle pass, and only after something has marked
 * command state as stale. Component add, change and remove events, selection changes and global
 * property changes set a dirty flag. Windows Forms idle events, and WPF thread filter messages
 * when WindowsBase is loaded, then check that flag. The WPF hook is wired once per process by a
 * static constructor. It uses reflection and a generated method, so there is no compile-time
 * reference to WPF.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using DataDynamics.Globalization;
using EventHandler = System.EventHandler;

namespace GrapeCity.QuaveRen.Design.Services
{
	internal sealed class CommandsStatusService : ICommandsStatusService, IDisposable
	{
		static CommandsStatusService()
		{
			// ThreadFilterMessage returns null when WPF is absent or lookup fails, so the hook is
			// simply not installed.
			if (ThreadFilterMessage != null)
				RegisterHandler(typeof(CommandsStatusService), ThreadFilterMessage, typeof(CommandsStatusService).GetMethod("OnThreadFilterMessage"));
		}

		private static EventInfo ThreadFilterMessage
		{
			get
			{
				try
				{
					// Checks the loaded modules first, so WindowsBase is only looked up when the
					// process already uses it.
					if (!Process.GetCurrentProcess().Modules.Cast<ProcessModule>().Any(
						m => m.ModuleName.StartsWith("WindowsBase",
							StringComparison.InvariantCultureIgnoreCase)))
						return null;

					var assembly = Assembly.LoadWithPartialName("WindowsBase");
					if (assembly == null)
						return null;

					var componentDispatcher =
						assembly.GetType("System.Windows.Interop.ComponentDispatcher", false, true);

					if (componentDispatcher == null)
						return null;

					return componentDispatcher.GetEvent("ThreadFilterMessage");
				}
				catch (Exception)
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Static, so one WPF hook serves every instance; each instance must unsubscribe in Dispose
		/// or stay reachable from this event.
		/// </summary>
		private static event EventHandler OnWpfIdle;

		public static void OnThreadFilterMessage()
		{
			OnWpfIdle?.Invoke(null, EventArgs.Empty);
		}

		private static void RegisterHandler(Type baseType, EventInfo eventInfo, MethodInfo handler)
		{
			try
			{
				// The method takes the event delegate's exact parameters but never loads them. It
				// is owned by baseType so that it may call the handler. It is declared void.
				var dynamicMethod = new DynamicMethod("OnWpfIdleDynamic", null, GetDelegateParameterTypes(eventInfo.EventHandlerType), baseType);

				var generator = dynamicMethod.GetILGenerator();
				// Calls the parameterless handler and returns, discarding whatever the event
				// passed.
				generator.Emit(OpCodes.Call, handler);
				generator.Emit(OpCodes.Ret);

				var onWpfIdle = dynamicMethod.CreateDelegate(eventInfo.EventHandlerType);
				var addMethod = eventInfo.GetAddMethod();
				addMethod.Invoke(eventInfo, new object[] { onWpfIdle });
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Returns the parameter types of the delegate's Invoke method, for example a (object,
		/// EventArgs) delegate gives [object, EventArgs].
		/// </summary>
		private static Type[] GetDelegateParameterTypes(Type type)
		{
			if (type.BaseType != typeof(MulticastDelegate))
				throw new ApplicationException("Not a delegate.");

			var invokeMeth = type.GetMethod("Invoke");

			if (invokeMeth == null)
				throw new ApplicationException("Not a delegate.");

			var parameters = invokeMeth.GetParameters();
			var typeParameters = new Type[parameters.Length];
			for (var i = 0; i < parameters.Length; i++)
				typeParameters[i] = parameters[i].ParameterType;
			return typeParameters;
		}

		private readonly DisposablesCollection _hostDisposables = new DisposablesCollection();
		private System.ComponentModel.Design.IDesignerHost _host;

		public CommandsStatusService(System.ComponentModel.Design.IDesignerHost host)
		{
			ChangeHost(host);
			System.Windows.Forms.Application.Idle += OnApplicationIdle;
			Globals.PropertyChanged += OnGlobalPropertyChanged;
			OnWpfIdle += OnApplicationIdle;
		}

		private void OnGlobalPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			InvalidateCommandsState();
		}

		/// <summary>
		/// Drops the previous host's subscriptions before taking the new one, so repeated calls
		/// never stack handlers; passing null only unsubscribes.
		/// </summary>
		public void ChangeHost(System.ComponentModel.Design.IDesignerHost host)
		{
			_hostDisposables.Dispose();
			_host = host;
			if (_host == null)
				return;

			if (_host.GetService(typeof(System.ComponentModel.Design.IComponentChangeService)) is IComponentChangeService ccs)
			{
				// Handlers are kept in locals so the exact same delegate instances can be removed
				// later.
				ComponentEventHandler addRemoveHandler = (sender, args) => InvalidateCommandsState();
				ComponentChangedEventHandler changedHandler = (sender, args) => InvalidateCommandsState();

				ccs.ComponentAdded += addRemoveHandler;
				ccs.ComponentChanged += changedHandler;
				ccs.ComponentRemoved += addRemoveHandler;

				_hostDisposables.Add(() =>
				{
					ccs.ComponentAdded -= addRemoveHandler;
					ccs.ComponentChanged -= changedHandler;
					ccs.ComponentRemoved -= addRemoveHandler;
				});
			}

			if (_host.GetService(typeof(System.ComponentModel.Design.ISelectionService)) is ISelectionService selectionService)
			{
				EventHandler selectionChangedHandler = (sender, args) => InvalidateCommandsState();
				selectionService.SelectionChanged += selectionChangedHandler;
				_hostDisposables.Add(() => selectionService.SelectionChanged -= selectionChangedHandler);
			}
		}

		public void InvalidateCommandsState()
		{
			_commandsStateDirty = true;
		}

		public event System.EventHandler CommandsStateChanged;

		public void Dispose()
		{
			ChangeHost(null);
			Globals.PropertyChanged -= OnGlobalPropertyChanged;
			System.Windows.Forms.Application.Idle -= OnApplicationIdle;
			OnWpfIdle -= OnApplicationIdle;
		}

		/// <summary>
		/// With no subscribers the flag stays set, so the first subscriber gets notified on the
		/// next idle pass.
		/// </summary>
		internal void OnApplicationIdle(object sender, EventArgs e)
		{
			if (!_commandsStateDirty || CommandsStateChanged == null)
				return;
			try
			{
				CommandsStateChanged(this, new EventArgs());
			}
			catch (Exception ex)
			{
				Trace.TraceError(ex.Message);
			}
			// Cleared even when a handler throws, so a failing handler is not retried on every
			// idle pass.
			_commandsStateDirty = false;
		}

		/// <summary>
		/// Starts false, so nothing is raised until some change calls InvalidateCommandsState.
		/// </summary>
		private bool _commandsStateDirty;
	}
}
