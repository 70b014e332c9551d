/*
 * A designer that holds a text editor controller; its value is set from an ExpressionInfo but read
 * back as a plain string.
 */
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal interface ITextEditorDesigner
    {
        #region Methods

        string GetValue();

        void SetValue(ExpressionInfo value);

        #endregion Methods

        #region Properties

        TextEditorController TextEditor { get; }

        #endregion Properties
    }
}
