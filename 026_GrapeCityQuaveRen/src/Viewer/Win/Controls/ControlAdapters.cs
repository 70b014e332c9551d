using System;
using System.Windows.Forms;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
	/// <summary>
	/// A base class for control adapters.
	/// </summary>
	/// <typeparam name="T">The type supported by the adapter.</typeparam>
	internal abstract class ControlAdapter<T> : IDisposable
	{
		#region Fields

		/// <summary>
		/// This is true only while SetValue runs. Changes the control reports during that time are
		/// not forwarded to ContentChanged.
		/// </summary>
		private bool _setValueLatch;

		/// <summary>
		/// Occurs when content of the underlying control has been changed.
		/// </summary>
		public event EventHandler<ContentChangedEventArgs<T>> ContentChanged;

		#endregion

		#region Methods

		/// <summary>
		/// Sets value for underlying control.
		/// </summary>
		/// <param name="value">The input value.</param>
		/// <remarks>The <see cref="ContentChanged"/> event is not fired when this method is called.</remarks>
		public void SetValue( T value )
		{
			try
			{
				this._setValueLatch = true;
				this.SetValueImpl( value );
			}
			finally
			{
				// The latch is reset in finally, so an exception from SetValueImpl does not leave
				// every later change suppressed.
				this._setValueLatch = false;
			}
		}

		/// <summary>
		/// Sets value for underlying control.
		/// </summary>
		/// <param name="value">The input value.</param>
		protected abstract void SetValueImpl( T value );

		/// <summary>
		/// Raises the <see cref="ContentChanged"/> event.
		/// </summary>
		/// <param name="value">The value to set into <see cref="ContentChangedEventArgs{T}.Value"/>.</param>
		protected virtual void OnContentChanged( T value )
		{
			// Control events raised synchronously by the write in SetValueImpl stop here, which
			// keeps SetValue silent.
			if( this._setValueLatch )
				return;

			// The handler is copied to a local, so one removed between the null check and the call
			// cannot cause a NullReferenceException.
			var evt = this.ContentChanged;
			if( evt != null )
				evt( this, new ContentChangedEventArgs<T>( value ) );
		}

		public abstract void Dispose();
		#endregion
	}

	/// <summary>
	/// Provides adapter for <see cref="System.Windows.Forms.TextBox"/> control.
	/// </summary>
	internal sealed class TextBoxAdapter : ControlAdapter<string>
	{
		#region Fields

		/// <summary>
		/// Contains a reference to underlying <see cref="TextBox"/> control.
		/// </summary>
		private readonly TextBox _textBox;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBoxAdapter"/> class with default values.
		/// </summary>
		/// <param name="textBox">The target text box.</param>
		public TextBoxAdapter( TextBox textBox )
			: this( textBox, true )
		{
		}

		#endregion

		#region Methods

		private readonly DisposablesCollection _disposables = new DisposablesCollection();

		/// <summary>
		/// Initializes a new instance of the <see cref="TextBoxAdapter"/> class.
		/// </summary>
		/// <param name="textBox">The target text box.</param>
		/// <param name="subscribeToTextChange">
		/// <strong>true</strong> if <see cref="ContentChanged"/> event
		/// should be fired on each change in the underlying control; <strong>false</strong> otherwise.
		/// </param>
		public TextBoxAdapter( TextBox textBox, bool subscribeToTextChange )
		{
			if( textBox == null )
				throw new ArgumentNullException( "textBox" );

			this._textBox = textBox;
			// Leave is always subscribed, so leaving the box reports the current text even when it
			// did not change. With subscribeToTextChange false this is the only notification, and
			// edits arrive when focus moves away.
			_disposables.Add( () => this._textBox.Leave -= OnTextChanged );
			this._textBox.Leave += OnTextChanged;
			if( subscribeToTextChange )
			{
				this._textBox.TextChanged += OnTextChanged;
				// Each subscription registers its own removal, so Dispose detaches exactly the
				// handlers that were attached.
				_disposables.Add( () => this._textBox.TextChanged -= OnTextChanged );
			}
		}

		/// <summary>
		/// Event handler for underlying text box.
		/// </summary>
		/// <param name="sender">The object -- sender of event.</param>
		/// <param name="e">The <see cref="EventArgs"/> class defines event arguments.</param>
		private void OnTextChanged( object sender, EventArgs e )
		{
			OnContentChanged( this._textBox.Text );
		}

		/// <summary>
		/// Sets value to underlying control.
		/// </summary>
		/// <param name="value">The value to set into underlying control.</param>
		protected override void SetValueImpl( string value )
		{
			// Writing only on a difference leaves the control untouched when the value already
			// matches.
			if( this._textBox.Text != value )
				this._textBox.Text = value;
		}

		public override void Dispose()
		{
			_disposables.Dispose();
		}
		#endregion
	}

	/// <summary>
	/// Provides adapter for <see cref="ComboBox"/> control.
	/// </summary>
	internal sealed class ComboBoxTextAdapter : ControlAdapter<string>
	{
		#region Fields

		/// <summary>
		/// Contains a reference to underlying <see cref="ComboBox"/> control.
		/// </summary>
		private readonly ComboBox _cb;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ComboBoxTextAdapter"/> class with default values.
		/// </summary>
		/// <param name="textBox">The target combo box.</param>
		public ComboBoxTextAdapter( ComboBox textBox )
		{
			if( textBox == null )
				throw new ArgumentNullException( "textBox" );

			this._cb = textBox;

			// Only TextChanged is observed, so typed text and a picked list item both notify, each
			// with the combo box text.
			this._cb.TextChanged += OnTextChanged;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Event handler for underlying combo box.
		/// </summary>
		/// <param name="sender">The object -- sender of event.</param>
		/// <param name="e">The <see cref="EventArgs"/> class defines event arguments.</param>
		private void OnTextChanged( object sender, EventArgs e )
		{
			OnContentChanged( this._cb.Text );
		}

		/// <summary>
		/// Sets value to underlying control.
		/// </summary>
		/// <param name="value">The value to set into underlying control.</param>
		protected override void SetValueImpl( string value )
		{
			if( this._cb.Text != value )
				this._cb.Text = value;
		}

		public override void Dispose()
		{
			// Removing a handler that is not attached does nothing, so a second Dispose is
			// harmless.
			_cb.TextChanged -= OnTextChanged;
		}

		#endregion
	}

	/// <summary>
	/// Provides adapter for <see cref="ListBox"/> control.
	/// </summary>
	internal sealed class ListBoxAdapter : ControlAdapter<int?>
	{
		#region Fields

		/// <summary>
		/// Contains a reference to underlying <see cref="ListBox"/> control.
		/// </summary>
		private readonly ListBox _listBox;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ListBoxAdapter"/> class with default values.
		/// </summary>
		/// <param name="listBox">The target list box.</param>
		public ListBoxAdapter( ListBox listBox )
		{
			if( listBox == null )
				throw new ArgumentNullException( "listBox" );

			this._listBox = listBox;

			this._listBox.SelectedIndexChanged += OnSelectedIndexChanged;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Event handler for underlying <see cref="ListBox"/>.
		/// </summary>
		/// <param name="sender">The object -- sender of event.</param>
		/// <param name="e">The <see cref="EventArgs"/> class defines event arguments.</param>
		private void OnSelectedIndexChanged( object sender, EventArgs e )
		{
			var index = this._listBox.SelectedIndex;
			// No selection (-1) is reported as null.
			this.OnContentChanged( index == -1 ? (int?)null : index );
		}

		/// <summary>
		/// Sets value to underlying control.
		/// </summary>
		/// <param name="value">The value to set into underlying control.</param>
		protected override void SetValueImpl( int? value )
		{
			// null clears the selection by mapping to -1; for example, SetValue(null) sets
			// SelectedIndex to -1. An index outside the items makes the ListBox throw
			// ArgumentOutOfRangeException.
			var num = value ?? -1;
			if( num != this._listBox.SelectedIndex )
				this._listBox.SelectedIndex = num;
		}

		public override void Dispose()
		{
			// Unsubscribing stops the list box from calling into this adapter after disposal.
			_listBox.SelectedIndexChanged -= OnSelectedIndexChanged;
		}
		#endregion

	}

	/// <summary>
	/// Provides adapter for <see cref="CheckBox"/> control.
	/// </summary>
	internal sealed class CheckBoxAdapter : ControlAdapter<bool>
	{
		#region Fields

		/// <summary>
		/// Contains a reference to underlying <see cref="CheckBox"/> control.
		/// </summary>
		private readonly CheckBox _box;

		/// <summary>
		/// Contains <strong>true</strong> if <see cref="ContentChanged"/> event should ignore events
		/// when underlying checkbox has been unchecked by user; <strong>false</strong> otherwise.
		/// </summary>
		private readonly bool _ignoreUncheckedState;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBoxAdapter"/> class with default values.
		/// </summary>
		/// <param name="box">
		/// A reference to underlying <see cref="CheckBox"/>.
		/// </param>
		public CheckBoxAdapter( CheckBox box )
			: this( box, false )
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckBoxAdapter"/> class.
		/// </summary>
		/// <param name="box">
		/// A reference to underlying <see cref="CheckBox"/>.
		/// </param>
		/// <param name="ignoreUncheckedState"><strong>true</strong> if <see cref="ContentChanged"/> event should ignore events
		/// when underlying checkbox has been unchecked by user; <strong>false</strong> otherwise.
		/// </param>
		public CheckBoxAdapter( CheckBox box, bool ignoreUncheckedState )
		{
			if( box == null )
				throw new ArgumentNullException( "box" );

			this._ignoreUncheckedState = ignoreUncheckedState;
			this._box = box;
			this._box.CheckedChanged += OnCheckedChanged;
		}

		/// <summary>
		/// Event handler for underlying <see cref="CheckBox"/>.
		/// </summary>
		/// <param name="sender">The object -- sender of event.</param>
		/// <param name="e">The <see cref="EventArgs"/> class defines event arguments.</param>
		private void OnCheckedChanged( object sender, EventArgs e )
		{
			// With ignoreUncheckedState set, only checking notifies, and always with true;
			// unchecking raises nothing. The single-argument constructor passes false, so both
			// states notify.
			if( this._ignoreUncheckedState && !this._box.Checked )
				return;

			this.OnContentChanged( this._box.Checked );
		}

		/// <summary>
		/// Sets value to underlying control.
		/// </summary>
		/// <param name="value">The value to set into underlying control.</param>
		protected override void SetValueImpl( bool value )
		{
			if( this._box.Checked != value )
				this._box.Checked = value;
		}

		public override void Dispose()
		{
			_box.CheckedChanged -= OnCheckedChanged;
		}

		#endregion
	}
}
