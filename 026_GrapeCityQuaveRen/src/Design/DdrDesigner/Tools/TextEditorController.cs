namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using System;
	using System.Drawing;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.InputField;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Expressions;
	using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;

	/// <summary>
	/// Owns the in-place <see cref="TextEditor"/> of a text input field: shows it over the field,
	/// writes the edited value back through the designer and closes it again.
	/// </summary>
	internal sealed class TextEditorController
	{
		private TextEditor _editor;
		private bool _deactivating;

		public TextEditorController(BaseTextInputFieldDesigner designer, IExpressionEvaluatorService evaluatorService)
		{
			if (designer == null)
				throw new ArgumentNullException(nameof(designer));
			Designer = designer;
		}

		public BaseTextInputFieldDesigner Designer { get; }

		/// <summary>
		/// The editor, created on first use (the designer must be sited by then).
		/// </summary>
		public TextEditor Editor => _editor ?? (_editor = new TextEditor(this));

		/// <summary>
		/// True while the editor is shown over the field.
		/// </summary>
		public bool Active => _editor != null && Designer.Controls.Contains(_editor);

		public bool Focused => _editor != null && _editor.Focused;

		public IStyle Style => Designer.Style;

		/// <summary>
		/// Shows the editor with the field's current value and gives it the focus; selectContent
		/// selects the whole text, otherwise only the caret shows.
		/// </summary>
		public void ActivateEditor(bool selectContent)
		{
			var editor = Editor;
			if (!Active)
			{
				editor.SynchEditorWithComponent();
				Designer.Controls.Add(editor);
				editor.LostFocus += EditorLostFocus;
			}
			editor.Focus();
			editor.Activate();
			if (selectContent)
				editor.Select(0, editor.TextLength);
		}

		/// <summary>
		/// Save writes the edited value (an invalid one the user chose to correct keeps the editor
		/// open); Cancel drops the edit. Either way the editor leaves the field.
		/// </summary>
		public void DeactivateEditor(ExitType exitType)
		{
			if (_deactivating || !Active)
				return;
			_deactivating = true;
			try
			{
				if (exitType != ExitType.Cancel && _editor.ValidateValue(false))
					return;
				_editor.LostFocus -= EditorLostFocus;
				Designer.Controls.Remove(_editor);
				Designer.Focus();
				Designer.Invalidate(true);
			}
			finally
			{
				_deactivating = false;
			}
		}

		/// <summary>
		/// Deletes the selected text, or the character after the caret when nothing is selected.
		/// </summary>
		public void DeleteSelection()
		{
			var editor = Editor;
			if (editor.SelectionLength == 0 && editor.SelectionStart < editor.TextLength)
				editor.Select(editor.SelectionStart, 1);
			editor.SelectedText = string.Empty;
		}

		public void InvalidateEditor()
		{
			_editor?.Invalidate();
		}

		public string GetValueExpressionAsString()
		{
			return Designer.GetValue() ?? string.Empty;
		}

		/// <summary>
		/// Writes the edited text to the field when it differs from the stored value.
		/// </summary>
		public void SynchComponentWithEditor(string text)
		{
			if (text != GetValueExpressionAsString())
				Designer.SetValue(ExpressionInfo.FromString(text));
		}

		public int GetTopPaddingShift()
		{
			return Designer.ConversionService.VerticalLengthToDisplayUnits(Style.PaddingTop);
		}

		/// <summary>
		/// The client rectangle shrunk vertically by the top and bottom padding in display units.
		/// </summary>
		public Rectangle GetRenderingBounds()
		{
			var topPadding = GetTopPaddingShift();
			var bottomPadding = Designer.ConversionService.VerticalLengthToDisplayUnits(Style.PaddingBottom);
			var client = Designer.ClientRectangle;
			return new Rectangle(client.X, client.Y + topPadding, client.Width, client.Height - topPadding - bottomPadding);
		}

		private void EditorLostFocus(object sender, EventArgs e)
		{
			DeactivateEditor(ExitType.Save);
		}
	}
}
