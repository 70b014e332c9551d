using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Viewer.Common.Internal;

using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.Win.Internal;

namespace GrapeCity.QuaveRen.Design.DataBindingWizard.Views
{
    /// <summary>
    /// Adapts <see cref="TextBox"/> content to adhere to the generic <see cref="IControlAdapter{T}"/> interface.
    /// This adapter is required for using the <see cref="ControlsBindExtensions.TwoWayBind{TViewModel}"/> method to bind <see cref="TextBox"/> to the view-model.
    /// <remarks>This adapter doesn't report the <see cref="Control.Text"/> content while it equals <see cref="DataBindingWizardResources.FilterInputLabel" /></remarks>
    /// </summary>
    public sealed class TextBoxAdapterWithDefault : ControlAdapter<string>
    {
        private readonly TextBox _textBox;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();

        /// <param name="textBox">The <see cref="TextBox"/> to adapt.</param>
        /// <exception cref="ArgumentNullException"><paramref name="textBox"/> is null.</exception>
        public TextBoxAdapterWithDefault(TextBox textBox) : this(textBox, true)
        {
        }

        /// <param name="textBox">The <see cref="TextBox"/> to adapt.</param>
        /// <param name="subscribeToTextChange">
        /// 'true' to subscribe to the 'Changed' control event immediately;
        /// 'false' to only report the content when the control loses focus.
        /// </param>
        /// <exception cref="ArgumentNullException"><paramref name="textBox"/> is null.</exception>
        public TextBoxAdapterWithDefault(TextBox textBox, bool subscribeToTextChange)
        {
            if (textBox == null)
            {
                throw new ArgumentNullException(nameof(textBox));
            }
            _textBox = textBox;

            // Leave is always subscribed, so the content is reported when focus leaves even when
            // TextChanged is not watched; both events share one handler.
            _disposables.Add(() => _textBox.Leave -= OnTextChanged);
            _textBox.Leave += OnTextChanged;

            // With subscribeToTextChange false, only Leave reports, so typing is not pushed to the
            // view-model until the box loses focus.
            if (!subscribeToTextChange) return;
            _textBox.TextChanged += OnTextChanged;
            _disposables.Add(() => _textBox.TextChanged -= OnTextChanged);
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // While the text equals the FilterInputLabel placeholder, nothing is reported, so the
            // view-model keeps its previous value instead of receiving the label.
            if (_textBox.Text != DataBindingWizardResources.FilterInputLabel)
                OnContentChanged(_textBox.Text);
        }

        protected override void SetValueImpl(string value)
        {
            // Writing only when the text differs avoids raising TextChanged, which would report
            // the same value straight back to the view-model.
            if (_textBox.Text != value)
                _textBox.Text = value;
        }

        public override void Dispose()
        {
            // Removes the Leave handler and, if it was added, the TextChanged handler.
            _disposables.Dispose();
        }
    }
}
