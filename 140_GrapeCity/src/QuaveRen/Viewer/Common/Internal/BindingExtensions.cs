/*
 * Wires WinForms controls to model properties and to commands, and returns an IDisposable that
 * undoes each wiring. Each public method builds a small private holder object that keeps the
 * model, control and delegates as fields. The holder's instance methods become the event handlers,
 * so the same delegate instances can be removed later. Each binding subscribes first and then
 * pushes the current value or enabled state once, so the control is correct before any change
 * arrives. Disposing the returned ActionDisposable runs the holder's cleanup, which detaches the
 * handlers; for two-way bindings it also disposes the adapter and the model subscription.
 */
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
    public static class BindingExtensions
    {
        /// <summary>
        /// Turns a cleanup delegate into an IDisposable. Each Dispose call invokes the delegate
        /// again, so calling Dispose twice runs the cleanup twice.
        /// </summary>
        internal sealed class ActionDisposable : IDisposable
        {
            private readonly Action _action;

            public ActionDisposable(Action action)
            {
                // A null action is rejected here, so Dispose cannot later fail with a null
                // reference.
                _action = action ?? throw new ArgumentNullException(nameof(action));
            }

            public void Dispose()
            {
                _action.Invoke();
            }
        }

        /// <summary>
        /// Holder for a one-way binding. PushValue reads the model property through the compiled
        /// getter and writes it into the control through the setter. BindImpl fills every field
        /// before it hands PushValue to Listen.
        /// </summary>
        private sealed class PropertyBinding<T, TR, TCtl> where T : INotifyPropertyChanged
        {
            public Action<TCtl, TR> fieldSetter;
            public TCtl field;
            public Func<T, TR> propGet;
            public T model;

            internal void PushValue()
            {
                fieldSetter(field, propGet(model));
            }
        }

        /// <summary>
        /// Holder for a two-way binding. Model changes flow through PushModelToAdapter into the
        /// adapter, and adapter ContentChanged events flow through OnAdapterContentChanged into the
        /// model setter. TControl is only a type parameter, and no field holds the control.
        /// </summary>
        private sealed class TwoWayBinding<TControl, TModel, TProperty> where TModel : INotifyPropertyChanged
        {
            public ControlAdapter<TProperty> adapter;
            public Func<TModel, TProperty> propGet;
            public TModel model;
            public Action<TModel, TProperty> propertySetter;
            /// <summary>
            /// Stored so that ReleaseResources removes the same delegate instance that TwoWayBind
            /// added.
            /// </summary>
            public EventHandler<ContentChangedEventArgs<TProperty>> contentChangedHandler;
            /// <summary>
            /// Subscription returned by Listen on the model; ReleaseResources disposes it last.
            /// </summary>
            public IDisposable disposable;

            internal void PushModelToAdapter()
            {
                adapter.SetValue(propGet(model));
            }

            internal void OnAdapterContentChanged(object sender, ContentChangedEventArgs<TProperty> args)
            {
                propertySetter(model, args.Value);
            }

            /// <summary>
            /// Undoes TwoWayBind in steps. It unsubscribes from the adapter first, so no
            /// ContentChanged raised afterwards can reach propertySetter. It then disposes the
            /// adapter and finally the model subscription.
            /// </summary>
            internal void ReleaseResources()
            {
                var old = adapter;
                var eh = contentChangedHandler;
                old.ContentChanged -= eh;
                adapter.Dispose();

                disposable.Dispose();
            }
        }

        /// <summary>
        /// Holder for a command bound to a ToolStripItem. Click runs the command, and
        /// CanExecuteChanged refreshes Enabled. Both pass the value produced by getter, or
        /// default(T) when getter is null.
        /// </summary>
        private sealed class ToolStripItemBinding<T>
        {
            public GrapeCity.Viewer.Common.IDelegateCommand command;
            public Func<T> getter;
            public ToolStripItem button;
            public EventHandler clickHandler;
            public EventHandler canExecHandler;

            internal void ExecuteCommand(object sender, EventArgs args)
            {
                // Example: Bind(item, cmd) stores a null getter with T = object, so Execute
                // receives null.
                command.Execute(getter == null ? default(T) : getter());
            }

            internal void UpdateEnabledState(object sender, EventArgs args)
            {
                button.Enabled = command.CanExecute(getter == null ? default(T) : getter());
            }

            /// <summary>
            /// Removes the two handlers added by Bind, so the item's Click and the command's
            /// CanExecuteChanged no longer call into this holder.
            /// </summary>
            internal void Detach()
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            }
        }

        /// <summary>
        /// Same pattern as ToolStripItemBinding, for a Button.
        /// </summary>
        private sealed class ButtonBinding<T>
        {
            public GrapeCity.Viewer.Common.IDelegateCommand command;
            public Func<T> getter;
            public Button button;
            public EventHandler clickHandler;
            public EventHandler canExecHandler;

            internal void ExecuteCommand(object sender, EventArgs args)
            {
                command.Execute(getter == null ? default(T) : getter());
            }

            internal void UpdateEnabledState(object sender, EventArgs args)
            {
                button.Enabled = command.CanExecute(getter == null ? default(T) : getter());
            }

            internal void Detach()
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            }
        }

        /// <summary>
        /// Same pattern for a LinkLabel; it hooks Click, not LinkClicked.
        /// </summary>
        private sealed class LinkLabelBinding<T>
        {
            public GrapeCity.Viewer.Common.IDelegateCommand command;
            public Func<T> getter;
            public LinkLabel button;
            public EventHandler clickHandler;
            public EventHandler canExecHandler;

            internal void ExecuteCommand(object sender, EventArgs args)
            {
                command.Execute(getter == null ? default(T) : getter());
            }

            internal void UpdateEnabledState(object sender, EventArgs args)
            {
                button.Enabled = command.CanExecute(getter == null ? default(T) : getter());
            }

            internal void Detach()
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            }
        }

        /// <summary>
        /// Variant for any Control without an argument: Execute and CanExecute both receive null.
        /// </summary>
        private sealed class ControlBinding
        {
            public GrapeCity.Viewer.Common.IDelegateCommand command;
            public Control ctrl;
            public EventHandler clickHandler;
            /// <summary>
            /// Despite its name, this field holds UpdateEnabledState, and it is attached to
            /// CanExecuteChanged.
            /// </summary>
            public EventHandler executeHandler;

            internal void ExecuteCommand(object sender, EventArgs args)
            {
                command.Execute(null);
            }

            internal void UpdateEnabledState(object sender, EventArgs args)
            {
                ctrl.Enabled = command.CanExecute(null);
            }

            internal void Detach()
            {
                ctrl.Click -= clickHandler;
                command.CanExecuteChanged -= executeHandler;
            }
        }

        /// <summary>
        /// Shared body of both one-way Bind overloads. Listen receives the expression tree together
        /// with PushValue as its callback. The setter then runs once with the current value, so the
        /// control starts in sync. Example: with getter m =&gt; m.Zoom, setter (c, v) =&gt; c.Text
        /// = v.ToString() and a model whose Zoom is 100, c.Text is "100" right after the call.
        /// </summary>
        private static IDisposable BindImpl<T, TR, TCtl>(T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter) where T : INotifyPropertyChanged
        {
            var binding = new PropertyBinding<T, TR, TCtl>();
            binding.fieldSetter = fieldSetter;
            binding.field = field;
            binding.model = model;
            // Checked before Compile, so a missing getter is reported as ArgumentNullException.
            if (propertyGetter == null)
                throw new ArgumentNullException(nameof(propertyGetter));
            binding.propGet = propertyGetter.Compile();
            var disposable = binding.model.Listen(propertyGetter, binding.PushValue);
            binding.fieldSetter(binding.field, binding.propGet(binding.model));
            // Wraps the subscription's Dispose in a new ActionDisposable, so callers get this
            // file's disposable type whatever Listen returns.
            return new ActionDisposable(disposable.Dispose);
        }
        /// <summary>
        /// Model-first overload taking model, getter, control and setter in that order.
        /// </summary>
        public static IDisposable Bind<T, TR, TCtl>(this T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter) where T : INotifyPropertyChanged => BindImpl<T, TR, TCtl>(model, propertyGetter, field, fieldSetter);

        // to provide a more fluent way to bind a control to a model property 
        public static IDisposable Bind<T, TR, TCtl>(this TCtl field, T model, Expression<Func<T, TR>> propertyGetter, Action<TCtl, TR> fieldSetter) where T : INotifyPropertyChanged => BindImpl<T, TR, TCtl>(model, propertyGetter, field, fieldSetter);

        /// <summary>
        /// Model-first form; it forwards to the control-first TwoWayBind with the first two
        /// arguments swapped.
        /// </summary>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TModel model, TControl ctrl,
            Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter,
            ControlAdapter<TProperty> adapter) where TModel : INotifyPropertyChanged
            => TwoWayBind<TControl, TModel, TProperty>(ctrl, model, propertyGetter, propertySetter, adapter);

        /// <summary>
        /// The adapter is the only link to the control: SetValue pushes model values into it, and
        /// its ContentChanged reports edits. The order matters. Listen is set up first, then the
        /// initial value is pushed, and only then is ContentChanged hooked. That way, if the
        /// initial SetValue raises ContentChanged, the event is not passed on through
        /// propertySetter into the model.
        /// </summary>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TControl ctrl, TModel model,
            Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter,
            ControlAdapter<TProperty> adapter) where TModel : INotifyPropertyChanged
        {
            var binding = new TwoWayBinding<TControl, TModel, TProperty>();
            binding.adapter = adapter;
            binding.model = model;
            binding.propertySetter = propertySetter;
            binding.propGet = propertyGetter.Compile();
            binding.disposable = binding.model.Listen(propertyGetter, binding.PushModelToAdapter);

            binding.adapter.SetValue(binding.propGet(binding.model));
            binding.contentChangedHandler = binding.OnAdapterContentChanged;
            binding.adapter.ContentChanged += binding.contentChangedHandler;
            return new ActionDisposable(binding.ReleaseResources);
        }

        /// <summary>
        /// Variant without an argument: it passes a null getter, so the command receives null.
        /// </summary>
        public static IDisposable Bind(this ToolStripItem button, GrapeCity.Viewer.Common.IDelegateCommand command) => Bind<object>(button, command, (Func<object>)null);

        /// <summary>
        /// Fixed argument: the value is captured once in a closure returning object, so the binding
        /// runs with T = object and value types are boxed.
        /// </summary>
        public static IDisposable Bind<T>(this ToolStripItem button, GrapeCity.Viewer.Common.IDelegateCommand command, T value) => Bind<object>(button, command, () => value);

        /// <summary>
        /// Calls getter on each click and each CanExecuteChanged, so the argument reflects its
        /// value at that moment.
        /// </summary>
        public static IDisposable Bind<T>(this ToolStripItem button, GrapeCity.Viewer.Common.IDelegateCommand command, Func<T> getter)
        {
            var binding = new ToolStripItemBinding<T>();
            binding.command = command;
            binding.getter = getter;
            binding.button = button;
            binding.clickHandler = binding.ExecuteCommand;
            binding.canExecHandler = binding.UpdateEnabledState;
            binding.button.Click += binding.clickHandler;
            binding.command.CanExecuteChanged += binding.canExecHandler;
            // Invoked once by hand, so Enabled matches CanExecute before the command first raises
            // CanExecuteChanged.
            binding.canExecHandler(null, EventArgs.Empty);
            return new ActionDisposable(binding.Detach);
        }

        /// <summary>
        /// Same steps as the ToolStripItem overload, for a Button.
        /// </summary>
        public static IDisposable Bind<T>(this Button button, GrapeCity.Viewer.Common.IDelegateCommand command, Func<T> getter)
        {
            var binding = new ButtonBinding<T>();
            binding.command = command;
            binding.getter = getter;
            binding.button = button;
            binding.clickHandler = binding.ExecuteCommand;
            binding.canExecHandler = binding.UpdateEnabledState;
            binding.button.Click += binding.clickHandler;
            binding.command.CanExecuteChanged += binding.canExecHandler;
            binding.canExecHandler(null, EventArgs.Empty);
            return new ActionDisposable(binding.Detach);
        }

        /// <summary>
        /// Same steps again, for a LinkLabel.
        /// </summary>
        public static IDisposable Bind<T>(this LinkLabel button, GrapeCity.Viewer.Common.IDelegateCommand command, Func<T> getter)
        {
            var binding = new LinkLabelBinding<T>();
            binding.command = command;
            binding.getter = getter;
            binding.button = button;
            binding.clickHandler = binding.ExecuteCommand;
            binding.canExecHandler = binding.UpdateEnabledState;
            binding.button.Click += binding.clickHandler;
            binding.command.CanExecuteChanged += binding.canExecHandler;
            binding.canExecHandler(null, EventArgs.Empty);
            return new ActionDisposable(binding.Detach);
        }

        /// <summary>
        /// Sets Enabled directly instead of calling the handler, which gives the same result as
        /// UpdateEnabledState.
        /// </summary>
        public static IDisposable Bind(this Control ctrl, GrapeCity.Viewer.Common.IDelegateCommand command)
        {
            var binding = new ControlBinding();
            binding.command = command;
            binding.ctrl = ctrl;
            binding.clickHandler = binding.ExecuteCommand;
            binding.executeHandler = binding.UpdateEnabledState;
            binding.ctrl.Click += binding.clickHandler;
            binding.command.CanExecuteChanged += binding.executeHandler;
            binding.ctrl.Enabled = binding.command.CanExecute(null);
            return new ActionDisposable(binding.Detach);
        }
    }
}
