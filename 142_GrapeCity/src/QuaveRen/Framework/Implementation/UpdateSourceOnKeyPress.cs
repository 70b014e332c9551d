/*
 * Pushes a TextBox's Text binding to its source on key presses, either when Return goes down or
 * after every key is released, as chosen by UpdateOn. Attach wires both handlers and Detach
 * removes them; each handler reads the mode on every event, so changing UpdateOn takes effect at
 * once.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GrapeCity.QuaveRen.Framework.Behaviors;

namespace GrapeCity.QuaveRen.Framework.Implementation
{
    public class UpdateSourceOnKeyPress : Behavior<TextBox>
    {
        public enum UpdateOnPress { EnterKey, AnyKey }

        /// <summary>
        /// Defaults to EnterKey, so a host that never sets UpdateOn updates only on Return.
        /// </summary>
        public static readonly DependencyProperty UpdateOnProperty =
            DependencyProperty.Register("UpdateOn", typeof(UpdateOnPress), typeof(UpdateSourceOnKeyPress),
                new PropertyMetadata(UpdateOnPress.EnterKey));

        public UpdateOnPress UpdateOn
        {
            get { return (UpdateOnPress)GetValue(UpdateOnProperty); }
            set { SetValue(UpdateOnProperty, value); }
        }

        private void HostOnKeyDown(object sender, KeyEventArgs keyEventArgs)
        {
            if (UpdateOn == UpdateOnPress.EnterKey)
            {
                // The sender is the TextBox that raised the event.
                var focused = sender as FrameworkElement;
                if (focused != null && keyEventArgs.Key == Key.Return)
                    focused.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        /// <summary>
        /// By KeyUp the typed character is already in Text, so the source receives the new value.
        /// </summary>
        private void HostOnKeyUp(object sender, KeyEventArgs keyEventArgs)
        {
            if (UpdateOn == UpdateOnPress.AnyKey)
            {
                var focused = sender as FrameworkElement;
                if (focused != null)
                    focused.GetBindingExpression(TextBox.TextProperty).UpdateSource();
            }
        }

        protected override void Attach(TextBox host)
        {
            host.KeyDown += HostOnKeyDown;
            host.KeyUp += HostOnKeyUp;
        }

        /// <summary>
        /// Removes the same handlers Attach added, so the host stops calling this behavior.
        /// </summary>
        protected override void Detach(TextBox host)
        {
            host.KeyDown -= HostOnKeyDown;
            host.KeyUp -= HostOnKeyUp;
        }
    }
}
