namespace GrapeCity.QuaveRen.Viewer.Win
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Forms;
    using Controls;
    using GrapeCity.Viewer.Common;
    using GrapeCity.Viewer.Common.Model;

    internal static class BindingExtensions
    {
        /// <summary>
        /// Dispose runs the action every time it is called.
        /// </summary>
        internal sealed class DisposeAction : IDisposable
        {
            private readonly Action _action;

            public DisposeAction(Action action)
            {
                if (action == null)
                    throw new ArgumentNullException(nameof(action));
                _action = action;
            }

            public void Dispose()
            {
                _action();
            }
        }

        /// <summary>
        /// Binds a property to a field (object and field) (one-way binding).
        /// </summary>
        /// <typeparam name="T">Type of the model.</typeparam>
        /// <typeparam name="TR">Type of the property inside model.</typeparam>
        /// <typeparam name="TCtl">Type of the bound field. Normally a Windows.Forms.Control.</typeparam>
        /// <param name="model">Model.</param>
        /// <param name="propertyGetter">An expression that specifies the property in the model.</param>
        /// <param name="field">Bound field.</param>
        /// <param name="fieldSetter">Method used to set model property value to TCtl field.</param>
        /// <returns>An object that needs to be disposed when the property is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind<T, TR, TCtl>(this T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
            where T : INotifyPropertyChanged
        {
            return BindImpl(model, propertyGetter, field, fieldSetter);
        }

        /// <summary>
        /// Binds a property to a field (object and field) (one-way binding).
        /// </summary>
        /// <typeparam name="T">Type of the model.</typeparam>
        /// <typeparam name="TR">Type of the property inside model.</typeparam>
        /// <typeparam name="TCtl">Type of the bound field. Normally a Windows.Forms.Control.</typeparam>
        /// <param name="field">Bound field.</param>
        /// <param name="model">Model.</param>
        /// <param name="propertyGetter">An expression that specifies the property in the model.</param>
        /// <param name="fieldSetter">Method used to set model property value to TCtl field.</param>
        /// <returns>An object that needs to be disposed when the property is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind<T, TR, TCtl>(this TCtl field, T model, Expression<Func<T, TR>> propertyGetter, Action<TCtl, TR> fieldSetter)
            where T : INotifyPropertyChanged
        {
            // Same as the overload above, with the field as the extension receiver instead of the
            // model.
            return BindImpl(model, propertyGetter, field, fieldSetter);
        }

        /// <summary>
        /// Binds a property to a control (two-way binding).
        /// </summary>
        /// <typeparam name="TControl">Type of the control.</typeparam>
        /// <typeparam name="TModel">Type of the model.</typeparam>
        /// <typeparam name="TProperty">Type of the property inside model.</typeparam>
        /// <param name="model">Model.</param>
        /// <param name="ctrl">Bound control.</param>
        /// <param name="propertyGetter">An expression that specifies the property in the model.</param>
        /// <param name="propertySetter">Method to set control value to model property.</param>
        /// <param name="adapter">Adapter that converts data between model and Windows.Forms.Control.</param>
        /// <returns>An object that needs to be disposed when the property is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TModel model, TControl ctrl,
            Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter, ControlAdapter<TProperty> adapter)
            where TModel : INotifyPropertyChanged
        {
            return TwoWayBind(ctrl, model, propertyGetter, propertySetter, adapter);
        }

        /// <summary>
        /// Binds a property to a control (two-way binding), the property named before the control.
        /// </summary>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TModel model,
            Expression<Func<TModel, TProperty>> propertyGetter, TControl ctrl, Action<TModel, TProperty> propertySetter, ControlAdapter<TProperty> adapter)
            where TModel : INotifyPropertyChanged
        {
            return TwoWayBind(ctrl, model, propertyGetter, propertySetter, adapter);
        }

        /// <summary>
        /// Binds a property to a control (two-way binding).
        /// </summary>
        /// <typeparam name="TControl">Type of the control.</typeparam>
        /// <typeparam name="TModel">Type of the model.</typeparam>
        /// <typeparam name="TProperty">Type of the property inside model.</typeparam>
        /// <param name="ctrl">Bound control.</param>
        /// <param name="model">Model.</param>
        /// <param name="propertyGetter">An expression that specifies the property in the model.</param>
        /// <param name="propertySetter">Method to set control value to model property.</param>
        /// <param name="adapter">Adapter that converts data between model and Windows.Forms.Control.</param>
        /// <returns>An object that needs to be disposed when the property is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(this TControl ctrl, TModel model,
            Expression<Func<TModel, TProperty>> propertyGetter, Action<TModel, TProperty> propertySetter, ControlAdapter<TProperty> adapter)
            where TModel : INotifyPropertyChanged
        {
            // Compiled once, so each change notification reuses the same delegate.
            var propGet = propertyGetter.Compile();

            // Listening starts before the initial push, so a change made after this point still
            // reaches the control.
            var disposable = model.Listen(propertyGetter, () =>
            {
                adapter.SetValue(propGet(model));
            });

            // Without this initial push the control stays empty until the model first raises a
            // change.
            adapter.SetValue(propGet(model));

            EventHandler<ContentChangedEventArgs<TProperty>> contentChangedHandler = (sender, args) =>
            {
                propertySetter(model, args.Value);
            };

            adapter.ContentChanged += contentChangedHandler;

            // The binding owns the adapter. Disposing detaches the control handler, disposes the
            // adapter, then stops listening to the model.
            return new DisposeAction(() =>
            {
                adapter.ContentChanged -= contentChangedHandler;
                adapter.Dispose();
                disposable.Dispose();
            });
        }

        /// <summary>
        /// Binds action of the ToolStripItem to the command without command parameter.
        /// </summary>
        /// <param name="button">Button that triggers the command.</param>
        /// <param name="command">Binded command.</param>
        /// <returns>An object that needs to be disposed when the item is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind(this ToolStripItem button, IDelegateCommand command)
        {
            // A null getter makes the command receive default(object), which is null.
            return Bind<object>(button, command, null);
        }

        /// <summary>
        /// Binds action of the ToolStripItem to the command with concrete command parameter.
        /// </summary>
        /// <typeparam name="T">Type of the command parameter.</typeparam>
        /// <param name="button">Button that triggers the command.</param>
        /// <param name="command">Binded command.</param>
        /// <param name="value">Command parameter.</param>
        /// <returns>An object that needs to be disposed when the item is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, T value)
        {
            // The value is captured once, so every Execute and CanExecute call receives the same
            // value.
            return Bind<object>(button, command, () => value);
        }

        /// <summary>
        /// Binds action of the ToolStripItem to the command with getter for command parameter.
        /// </summary>
        /// <typeparam name="T">Type of the command parameter.</typeparam>
        /// <param name="button">Button that triggers the command.</param>
        /// <param name="command">Binded command.</param>
        /// <param name="getter">Command parameter getter.</param>
        /// <returns>An object that needs to be disposed when the item is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, Func<T> getter)
        {
            // The getter is called separately for Execute and for CanExecute. A null getter yields
            // default(T).
            EventHandler clickHandler = (sender, args) => command.Execute(getter == null ? default(T) : getter());

            EventHandler canExecHandler = (sender, args) => button.Enabled = command.CanExecute(getter == null ? default(T) : getter());

            button.Click += clickHandler;

            command.CanExecuteChanged += canExecHandler;

            // Sets Enabled immediately instead of waiting for the first CanExecuteChanged.
            canExecHandler(null, EventArgs.Empty);

            // Disposing unsubscribes both handlers and leaves Enabled as it was last set.
            return new DisposeAction(() =>
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            });
        }

        /// <summary>
        /// Binds action of the Button to the command with getter for command parameter.
        /// </summary>
        /// <typeparam name="T">Type of the command parameter.</typeparam>
        /// <param name="button">Button that triggers the command.</param>
        /// <param name="command">Binded command.</param>
        /// <param name="getter">Command parameter getter.</param>
        /// <returns>An object that needs to be disposed when the item is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind<T>(this Button button, IDelegateCommand command, Func<T> getter)
        {
            // Same pattern as the ToolStripItem overload, applied to a Button.
            EventHandler clickHandler = (sender, args) => command.Execute(getter == null ? default(T) : getter());

            EventHandler canExecHandler = (sender, args) => button.Enabled = command.CanExecute(getter == null ? default(T) : getter());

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
        /// Binds action of the control to the command without command parameter.
        /// </summary>
        /// <param name="ctrl">Button that triggers the command.</param>
        /// <param name="command">Binded command.</param>
        /// <returns>An object that needs to be disposed when the item is not accessible anymore.
        /// Failing to dispose unused bindings may lead to memory leaks.</returns>
        public static IDisposable Bind(this Control ctrl, IDelegateCommand command)
        {
            // Execute and CanExecute always receive null as the parameter.
            EventHandler clickHandler = (sender, args) => command.Execute(null);
            EventHandler executeHandler = (sender, args) => ctrl.Enabled = command.CanExecute(null);

            ctrl.Click += clickHandler;

            command.CanExecuteChanged += executeHandler;

            // Sets the initial Enabled state before any CanExecuteChanged is raised.
            ctrl.Enabled = command.CanExecute(null);

            return new DisposeAction(() =>
            {
                ctrl.Click -= clickHandler;
                command.CanExecuteChanged -= executeHandler;
            });
        }

        private static IDisposable BindImpl<T, TR, TCtl>(T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
            where T : INotifyPropertyChanged
        {
            // Only propertyGetter is checked here.
            if (propertyGetter == null)
                throw new ArgumentNullException(nameof(propertyGetter));
            var propGet = propertyGetter.Compile();

            // Subscribing before the initial assignment means no change is missed after this call.
            var disposable = model.Listen(propertyGetter, () =>
            {
                fieldSetter(field, propGet(model));
            });

            fieldSetter(field, propGet(model));
            // Disposing only stops listening to the model. The field keeps the last value it was
            // given.
            return new DisposeAction(disposable.Dispose);

        }
    }
}
