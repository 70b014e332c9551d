using System;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    /// <summary>
    /// Binding control value to model property.
    /// </summary>
    internal static class BindingExtensions
    {
        #region Model

        /// <summary>
        /// Bind control field with a model propery.
        /// </summary>
        /// <param name="model">Source model.</param>
        /// <param name="propertyGetter">Model property.</param>
        /// <param name="field">Control field.</param>
        /// <param name="fieldSetter">Field setter that uses model properties values.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind<T, TR, TCtl>(this T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
            where T : System.ComponentModel.INotifyPropertyChanged
        {
            return BindImpl(model, propertyGetter, field, fieldSetter);
        }

        /// <summary>
        /// Bind control field with a model propery.
        /// </summary>
        /// <param name="field">Control field.</param>
        /// <param name="model">Source model.</param>
        /// <param name="propertyGetter">Model property.</param>
        /// <param name="fieldSetter">Field setter that uses model properties values.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind<T, TR, TCtl>(this TCtl field, T model, Expression<Func<T, TR>> propertyGetter, Action<TCtl, TR> fieldSetter)
             where T : System.ComponentModel.INotifyPropertyChanged
        {
            return BindImpl(model, propertyGetter, field, fieldSetter);
        }

        /// <summary>
        /// Two way binding model property and control value.
        /// </summary>
        /// <typeparam name="TControl">Type of control.</typeparam>
        /// <typeparam name="TModel">Type of model.</typeparam>
        /// <typeparam name="TProperty">Type of property.</typeparam>
        /// <param name="model">Model instance.</param>
        /// <param name="ctrl">Control instance.</param>
        /// <param name="propertyGetter">Property getter.</param>
        /// <param name="propertySetter">Property setter.</param>
        /// <param name="adapter">Control value adapter.</param>
        /// <returns>Binding that can be disposed.</returns>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(
            this TModel model,
            TControl ctrl,
            Expression<Func<TModel, TProperty>> propertyGetter,
            Action<TModel, TProperty> propertySetter,
            ControlAdapter<TProperty> adapter)
            where TModel : System.ComponentModel.INotifyPropertyChanged
        {
            return TwoWayBind(ctrl, model, propertyGetter, propertySetter, adapter);
        }

        /// <summary>
        /// Two way binding model property and control value.
        /// </summary>
        /// <typeparam name="TControl">Type of control.</typeparam>
        /// <typeparam name="TModel">Type of model.</typeparam>
        /// <typeparam name="TProperty">Type of property.</typeparam>
        /// <param name="ctrl">Control instance.</param>
        /// <param name="model">Model instance.</param>
        /// <param name="propertyGetter">Property getter.</param>
        /// <param name="propertySetter">Property setter.</param>
        /// <param name="adapter">Control value adapter.</param>
        /// <returns>Binding that can be disposed.</returns>
        public static IDisposable TwoWayBind<TControl, TModel, TProperty>(
            this TControl ctrl,
            TModel model,
            Expression<Func<TModel, TProperty>> propertyGetter,
            Action<TModel, TProperty> propertySetter,
            ControlAdapter<TProperty> adapter)
            where TModel : System.ComponentModel.INotifyPropertyChanged
        {
            // The expression is compiled once here; the same expression is still passed to Listen,
            // which needs it to know which property to watch.
            var propGet = propertyGetter.Compile();
            // Each model change is pushed to the adapter; if the adapter raises ContentChanged
            // from SetValue, the value is written back to the model.
            var disposable = model.Listen(propertyGetter, () => adapter.SetValue(propGet(model)));

            // set initial value;
            adapter.SetValue(propGet(model));

            // Subscribed only after the initial value is set, so loading the current model value
            // does not call the setter.
            var contentChangedHandler = new EventHandler<ContentChangedEventArgs<TProperty>>((sender, args) => { propertySetter(model, args.Value); });
            adapter.ContentChanged += contentChangedHandler;

            // Disposing unhooks the control event first, then disposes the adapter, and only then
            // stops listening to the model, so no model change reaches a disposed adapter.
            return new DisposeAction(() =>
            {
                adapter.ContentChanged -= contentChangedHandler;
                adapter.Dispose();
                disposable.Dispose();
            });
        }

        #endregion

        #region Controls

        /// <summary>
        /// Bind button to a command.
        /// </summary>
        /// <param name="button">Button control.</param>
        /// <param name="command">Command to bind.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind(this ToolStripItem button, IDelegateCommand command)
        {
            // The null getter is cast to Func<object> so the Func overload is chosen instead of
            // the single-value overload with T inferred as null.
            return button.Bind<object>(command, (Func<object>)null);
        }

        /// <summary>
        /// Bind button to a command that has single parameter.
        /// </summary>
        /// <param name="button">Button control.</param>
        /// <param name="command">Command to bind.</param>
        /// <param name="value">Command parameter value.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, T value)
        {
            // The value is captured once; every click and CanExecute check uses this same value.
            return button.Bind(command, () => (object)value);
        }

        /// <summary>
        /// Bind button to a command that has single parameter.
        /// </summary>
        /// <param name="button">Button control.</param>
        /// <param name="command">Command to bind.</param>
        /// <param name="getter">Command parameter getter.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind<T>(this ToolStripItem button, IDelegateCommand command, Func<T> getter)
        {
            // With a null getter the command receives default(T), which is null for reference
            // types and zero for value types.
            var clickHandler = new EventHandler((sender, args) => command.Execute(getter != null ? getter() : default(T)));
            button.Click += clickHandler;

            // The getter is called again on every CanExecuteChanged, so the enabled state follows
            // the current parameter value rather than the one at bind time.
            var canExecHandler = new EventHandler((sender, args) => { button.Enabled = command.CanExecute(getter != null ? getter() : default(T)); });
            command.CanExecuteChanged += canExecHandler;
            // Run once at bind time so the button starts in the correct enabled state before the
            // command raises any event.
            canExecHandler(null, EventArgs.Empty);

            // Disposing removes both handlers; the button and the command are not disposed.
            return new DisposeAction(() =>
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            });
        }

        /// <summary>
        /// Bind button to a command.
        /// </summary>
        /// <param name="button">Button control.</param>
        /// <param name="command">Command to bind.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind<T>(this Button button, IDelegateCommand command, Func<T> getter)
        {
            var clickHandler = new EventHandler((sender, args) => command.Execute(getter != null ? getter() : default(T)));
            button.Click += clickHandler;

            var canExecHandler = new EventHandler((sender, args) => { button.Enabled = command.CanExecute(getter != null ? getter() : default(T)); });
            command.CanExecuteChanged += canExecHandler;
            canExecHandler(null, EventArgs.Empty);

            return new DisposeAction(() =>
            {
                button.Click -= clickHandler;
                command.CanExecuteChanged -= canExecHandler;
            });
        }

        /// <summary>
        /// Bind control enabled state to a command can execute state.
        /// </summary>
        /// <param name="ctrl">Control.</param>
        /// <param name="command">Command to bind.</param>
        /// <returns>Binding that can be dispose.</returns>
        public static IDisposable Bind(this Control ctrl, IDelegateCommand command)
        {
            // This overload always executes and checks the command with a null parameter.
            var clickHandler = new EventHandler((sender, args) => { command.Execute(null); });
            ctrl.Click += clickHandler;

            var executeHandler = new EventHandler((sender, args) => { ctrl.Enabled = command.CanExecute(null); });
            command.CanExecuteChanged += executeHandler;
            ctrl.Enabled = command.CanExecute(null);

            return new DisposeAction(() =>
            {
                ctrl.Click -= clickHandler;
                command.CanExecuteChanged -= executeHandler;
            });
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Shared body of both Bind overloads; the field is set immediately and again on each
        /// change of the watched property.
        /// </summary>
        private static IDisposable BindImpl<T, TR, TCtl>(T model, Expression<Func<T, TR>> propertyGetter, TCtl field, Action<TCtl, TR> fieldSetter)
            where T : System.ComponentModel.INotifyPropertyChanged
        {
            if (propertyGetter == null)
                throw new ArgumentNullException("propertyGetter");
            var propGet = propertyGetter.Compile();
            var binding = model.Listen(propertyGetter, () => fieldSetter(field, propGet(model)));

            // initialize value.
            fieldSetter(field, propGet(model));

            // The listener is wrapped so callers only receive an IDisposable that ends the
            // subscription.
            return new DisposeAction(binding.Dispose);
        }

        /// <summary>
        /// Runs the given action on Dispose, with no guard against repeated calls, so disposing
        /// twice runs it twice.
        /// </summary>
        internal sealed class DisposeAction : IDisposable
        {
            private readonly Action _action;

            public DisposeAction(Action action)
            {
                // Rejected here so a missing action fails at creation rather than later at
                // Dispose.
                _action = action ?? throw new ArgumentNullException("action");
            }

            public void Dispose()
            {
                _action();
            }
        }

        #endregion
    }
}
