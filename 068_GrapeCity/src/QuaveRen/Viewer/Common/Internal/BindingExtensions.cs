/*
 * Extension methods that bind INotifyPropertyChanged models to WinForms controls and commands,
 * each returning an IDisposable that detaches what it attached. One-way binds compile the property
 * expression and write its current value into the control at once. They also register a callback
 * through Listen that writes the value again. Two-way binds also send the adapter's ContentChanged
 * values back through the property setter. Command binds route Click to Execute and keep Enabled
 * in step with CanExecute, evaluating it once up front so the control starts in the right state.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public static class BindingExtensions
	{
		/// <summary>
		/// Model-first argument order; forwards unchanged to BindImpl, as the control-first
		/// overload below does.
		/// </summary>
		public static IDisposable Bind<T, TR, TCtl>(this T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
			where T : System.ComponentModel.INotifyPropertyChanged
		{
			return BindImpl(model, propertyGetter, field, fieldSetter);
		}

		public static IDisposable Bind<T, TR, TCtl>(this TCtl field, T model, Expression<Func<T, TR>> propertyGetter, Action<TCtl, TR> fieldSetter)
			where T : System.ComponentModel.INotifyPropertyChanged
		{
			return BindImpl(model, propertyGetter, field, fieldSetter);
		}

		public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TModel model, TControl ctrl, Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter, ControlAdapter<TProperty> adapter) where TModel : System.ComponentModel.INotifyPropertyChanged
		{
			// Swaps the first two arguments and forwards to the control-first overload.
			return TwoWayBind(ctrl, model, propertyGetter, propertySetter, adapter);
		}

		public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TControl ctrl, TModel model, Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter, ControlAdapter<TProperty> adapter)
			where TModel : System.ComponentModel.INotifyPropertyChanged
		{
			// Compiled once and shared by the Listen callback and the initial write below.
			var propGet = propertyGetter.Compile();

			var unbind = model.Listen(propertyGetter, () => adapter.SetValue(propGet(model)));
			// Initial write, so the control shows the current value before any change is reported.
			adapter.SetValue(propGet(model));

			EventHandler<ContentChangedEventArgs<TProperty>> contentChangedHandler =
				(sender, args) => propertySetter(model, args.Value);

			adapter.ContentChanged += contentChangedHandler;

			// The binding owns the adapter: disposal detaches the ContentChanged handler, disposes
			// the adapter, then drops the model listener.
			return new DisposeAction(() =>
			{
				adapter.ContentChanged -= contentChangedHandler;

				adapter.Dispose();
				unbind.Dispose();
			});
		}

		public static IDisposable Bind(this ToolStripItem button, IDelegateCommand command)
		{
			// A null value makes the command receive null on both Execute and CanExecute.
			return Bind<object>(button, command, null);
		}

		public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, T value)
		{
			// The value is captured once, so every click and every CanExecute check gets that same
			// value.
			return Bind(button, command, () => value);
		}

		public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, Func<T> getter)
		{
			// A null getter makes both handlers pass default(T) as the command parameter.
			EventHandler clickHandler = (sender, args) => command.Execute(getter != null ? getter() : default(T));
			EventHandler canExecHandler = (sender, args) => button.Enabled = command.CanExecute(getter != null ? getter() : default(T));

			button.Click += clickHandler;
			command.CanExecuteChanged += canExecHandler;

			// Runs the CanExecute handler once so Enabled is correct before the command first
			// raises CanExecuteChanged.
			canExecHandler(null, EventArgs.Empty);

			return new DisposeAction(() =>
			{
				button.Click -= clickHandler;
				command.CanExecuteChanged -= canExecHandler;
			});
		}

		/// <summary>
		/// Same wiring as the ToolStripItem overload, for a Button.
		/// </summary>
		public static IDisposable Bind<T>(this Button button, IDelegateCommand command, Func<T> getter)
		{
			EventHandler clickHandler = (sender, args) => command.Execute(getter != null ? getter() : default(T));
			EventHandler canExecHandler = (sender, args) => button.Enabled = command.CanExecute(getter != null ? getter() : default(T));

			button.Click += clickHandler;

			command.CanExecuteChanged += canExecHandler;
			canExecHandler(null, EventArgs.Empty);

			return new DisposeAction(() =>
			{
				button.Click -= clickHandler;
				command.CanExecuteChanged -= canExecHandler;
			});
		}

		/// <summary>
		/// Parameterless form: the command always receives null.
		/// </summary>
		public static IDisposable Bind(this Control ctrl, IDelegateCommand command)
		{
			EventHandler clickHandler = (sender, args) => command.Execute(null);
			EventHandler executeHandler = (sender, args) => ctrl.Enabled = command.CanExecute(null);

			ctrl.Click += clickHandler;
			command.CanExecuteChanged += executeHandler;

			ctrl.Enabled = command.CanExecute(null);

			return new DisposeAction(() =>
			{
				ctrl.Click -= clickHandler;
				command.CanExecuteChanged -= executeHandler;
			});
		}

		/// <summary>
		/// Only propertyGetter is checked for null; the returned handle removes the listener but
		/// leaves the control holding its last value.
		/// </summary>
		private static IDisposable BindImpl<T, TR, TCtl>(T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
			where T : System.ComponentModel.INotifyPropertyChanged
		{
			if (propertyGetter == null)
			{
				throw new ArgumentNullException("propertyGetter");
			}

			var propGet = propertyGetter.Compile();

			var unbind = model.Listen(propertyGetter, () => fieldSetter(field, propGet(model)));
			fieldSetter(field, propGet(model));

			return new DisposeAction(unbind.Dispose);
		}

		/// <summary>
		/// Adapts a delegate to IDisposable; a null action is rejected at construction, and each
		/// Dispose call runs the action.
		/// </summary>
		internal sealed class DisposeAction : IDisposable
		{
			private readonly Action _action;

			public DisposeAction(Action action)
			{
				if (action == null)
				{
					throw new ArgumentNullException("action");
				}

				_action = action;
			}

			public void Dispose()
			{
				_action();
			}
		}
	}
}
