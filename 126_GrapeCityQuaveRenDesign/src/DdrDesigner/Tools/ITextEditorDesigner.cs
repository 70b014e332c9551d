/*
 * Reads the editor's value as text, sets it from an expression and exposes its
 * TextEditorController.
 */
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal interface ITextEditorDesigner
	{
        string GetValue();
        void SetValue(ExpressionInfo value);
		TextEditorController TextEditor { get; }
	}
}
