/*
 * Provides a smart-panel page for editing a report's number of columns and its column spacing. The
 * constructor builds the controls, then loads the current Columns value into the numeric box.
 * Later edits in that box are written back through SetShadowProperty, clamped to the box's 1..100
 * range. _isInitialized gates both event handlers, so events raised while the controls are being
 * set up are ignored. Layout is computed on demand and cached in _cachedLayoutSize until the next
 * OnLayout clears it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Extensions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class ColumnsEditor : ReportPageBase, ILayoutElement
	{
		/// <summary>
		/// Accepts only unsigned digit strings, so a sign, separator or blank text fails before
		/// the text is parsed.
		/// </summary>
		private static readonly Regex MatchValidValue = new Regex( "^[0-9]+$", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.Singleline );

		private ControlGroupHeadingLabel _editorLabel;
		private LabelEx _labelNumberOfColumns;
		private NumericUpDownEx _numericNumberOfColumns;
		private AssociatedControlGroup _numberOfColumnsControlGroup;
		private TypedValueEditor _typedValueSpacing;
		/// <summary>
		/// False while InitializeComponent sets Value, Maximum and Minimum, so any TextChanged or
		/// Validating raised then is ignored.
		/// </summary>
		private bool _isInitialized;
		private IUserMessageProvider _userMessageProvider;
		/// <summary>
		/// Size.Empty marks the layout as stale; DoLayout fills the cache and returns it.
		/// </summary>
		private Size _cachedLayoutSize = Size.Empty;

		public ColumnsEditor( ReportDesigner reportDesigner ) : base( reportDesigner )
		{
			InitializeComponent();
			SetInitialValues();
		}

		private void InitializeComponent()
		{
			_isInitialized = false;

			_editorLabel = new ControlGroupHeadingLabel( ServiceProvider );
			_labelNumberOfColumns = new LabelEx( ServiceProvider, null );
			_numericNumberOfColumns = new NumericUpDownEx( ServiceProvider, null );
			_typedValueSpacing = new TypedValueEditor( ServiceProvider, LayoutStyle.LabelAbove, ReportSmartPanel.Spacing, Report, "ColumnSpacing");

			_userMessageProvider = ServiceProvider.GetService(typeof(IUserMessageProvider)) as IUserMessageProvider;

			using( new SuspendLayoutTransaction( this ) )
			{
				_editorLabel.Text = ReportSmartPanel.Columns;

				_labelNumberOfColumns.Text = ReportSmartPanel.NumberOfColumns;

				_numericNumberOfColumns.TextChanged += OnUIControlChangedCallback;
				_numericNumberOfColumns.Value = 1;
				_numericNumberOfColumns.Maximum = 100;
				_numericNumberOfColumns.Minimum = 1;
				_numericNumberOfColumns.Increment = 1;
				_numericNumberOfColumns.Validating += NumberOfColumnsValidating;

				_numberOfColumnsControlGroup = new AssociatedControlGroup( _labelNumberOfColumns, _numericNumberOfColumns, ServiceProvider );
				_numberOfColumnsControlGroup.Indentions = 1;

				Controls.Add( _editorLabel );
				Controls.Add( _numberOfColumnsControlGroup );
				Controls.Add( _typedValueSpacing );
			}

			_isInitialized = true;
		}

		protected override void Dispose( bool disposing )
		{
			// The null check covers disposal before InitializeComponent has created the numeric
			// box.
			if( disposing && _numericNumberOfColumns != null )
			{
				_numericNumberOfColumns.TextChanged -= OnUIControlChangedCallback;
				_numericNumberOfColumns.Validating -= NumberOfColumnsValidating;
			}

			base.Dispose( disposing );
		}

		private void OnUIControlChangedCallback( object sender, EventArgs e )
		{
			if( !_isInitialized )
			{
				return;
			}

			if (sender == _numericNumberOfColumns)
			{
                // Clamps the value before writing it, so Columns stays within the box's Minimum
                // and Maximum.
                SetShadowProperty("Columns", GetSafeNumberOfColumns(_numericNumberOfColumns.Value));
			}
		}

		private void SetInitialValues()
		{
            // A null entry leaves the default of 1. Any other value is unboxed as int, so a
            // non-int value throws InvalidCastException.
            var columnsObj = Properties["Columns"];
		    if (columnsObj != null)
		    {
                _numericNumberOfColumns.Value = GetSafeNumberOfColumns((int) columnsObj);
		    }
		}

		/// <summary>
		/// Clamps to the numeric box's range. For example, 0 gives 1, 250 gives 100 and 7 stays 7.
		/// </summary>
		private int GetSafeNumberOfColumns( int columns )
		{
			if( columns > _numericNumberOfColumns.Maximum )
			{
				return _numericNumberOfColumns.Maximum;
			}
			if( columns < _numericNumberOfColumns.Minimum )
			{
				return _numericNumberOfColumns.Minimum;
			}
			return columns;
		}

		protected override void OnLayout( LayoutEventArgs levent )
		{
			base.OnLayout( levent );

			_cachedLayoutSize = Size.Empty;
			DoLayout();
		}

		/// <summary>
		/// Before initialization, or while the cache is filled, this returns the cached size
		/// unchanged. Only X, Y and Width are set, so each control keeps its own height. For
		/// example, with a client width of 300, an indention of 10 and a gutter of 8, each editor
		/// is (290 / 2) - 4 = 141 wide, and the spacing editor starts 8 past the right edge of the
		/// columns group.
		/// </summary>
		private Size DoLayout()
		{
			if( _isInitialized && _cachedLayoutSize.IsEmpty )
			{
				using( new SuspendLayoutTransaction( this, true ) )
				{
					// Editor Label
					int indention = LayoutUtils.GetIndention( ControlRendering, _editorLabel );
					int width = ClientSize.Width - indention;
					int top = 0;
					_editorLabel.SetBounds( indention, top, width, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );

					// Number of columns and spacing
					{
						int gap = LayoutUtils.GetGap( ControlRendering, _editorLabel, _numberOfColumnsControlGroup );
						top = _editorLabel.Bottom + gap;
						indention = LayoutUtils.GetIndention( ControlRendering, _numberOfColumnsControlGroup );
						var componentWidth = LayoutUtils.GetGutter(ControlRendering, _numberOfColumnsControlGroup, _typedValueSpacing);
						var editorWidth = ((ClientSize.Width - indention) / 2) - (componentWidth / 2);
						_numberOfColumnsControlGroup.SetBounds( indention, top, editorWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
						_typedValueSpacing.SetBounds(_numberOfColumnsControlGroup.Right + componentWidth, top, editorWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width );
						// Calculate height
						top = Math.Max( _numberOfColumnsControlGroup.Bottom, _typedValueSpacing.Bottom );
					}

					// The cached height is the lower bottom edge of the two editors.
					_cachedLayoutSize = new Size( Width, top );
				}
			}

			return _cachedLayoutSize;
		}

		#region ILayoutElement

		/// <summary>
		/// Ignores availableSize and returns the cached layout, computing it first if it is stale.
		/// </summary>
		Size ILayoutElement.GetDesiredSize( Size availableSize )
		{
			return DoLayout();
		}

		#endregion

		private void NumberOfColumnsValidating( object sender, CancelEventArgs e )
		{
			if( !_isInitialized )
			{
				return;
			}

			// The regex rejects signs and blank text, such as "-3" or "". TryParse then rejects
			// digit strings too long for int, such as "12345678901". The range check rejects
			// values like "150".
			bool valueIsValid = MatchValidValue.IsMatch( _numericNumberOfColumns.Text );
			if( valueIsValid )
			{
				valueIsValid = int.TryParse( _numericNumberOfColumns.Text, out int newValue ) &&
					newValue >= _numericNumberOfColumns.Minimum && newValue <= _numericNumberOfColumns.Maximum;
			}

			// If validation failed, to keep the focus within
			e.Cancel = !valueIsValid;

			// Without a message provider, the validation result only controls focus; no error is
			// shown.
			if( _userMessageProvider == null  )
			{
				return;
			}

			if( valueIsValid )
			{
				// Clear error icon
				_userMessageProvider.SetMessage( new UserMessage( MessageKind.None, string.Empty, this, true ) );
			}
			else
			{
				// indicate error icon
				_userMessageProvider.SetMessage( new UserMessage( MessageKind.Error, string.Format( CommonSmartPanel.NumericUpDownOutOfRangeMessageFormat, _numericNumberOfColumns.Minimum, _numericNumberOfColumns.Maximum ), this, true ) );
			}
		}
	}
}
