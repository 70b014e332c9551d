/*
 * Extends the text item compilation for text boxes with the toggle image's initial state, toggle
 * detection and drillthrough tracking. Any text box that is a toggle item, or that has a non-empty
 * user sort expression, is kept off the static path.
 */
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.Expressions;
using TextBox = GrapeCity.QuaveRen.PageReportModel.TextBox;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class TextBoxProgram : TextItemProgram<TextBox>
    {
        public ITextBox StaticInstance { get; set; }

        public object LayoutProgram { get; set; }

        public readonly EvalFunc<string> InitialToggleState;
        public readonly bool IsToggleItem;

        public bool HasDrillthroughAction { get; private set; }

        private bool _notStatic;
        public TextBoxProgram(IProgramServices services, TextBox item, Content dataContent, StyleProgram style = null)
            : base(services, item, dataContent, style)
        {
            // "false" is the initial toggle state used when the expression gives none.
            InitialToggleState = CompileExpression<string>(item.ToggleImage.InitialState, "false");
            // Looked up in the rendering context's toggle map using this item's definition.
            IsToggleItem = RenderingContext.ToggleMap.IsToggle(Definition);
            HasDrillthroughAction = item.Action.Drillthrough != null && item.Action.Drillthrough.Parameters.Any(p => !p.Value.IsConstant);
            if ((item.UserSort != null && !item.UserSort.SortExpression.IsNullOrEmpty()) || IsToggleItem)
            {
                _notStatic = true;
            }
        }

        /// <summary>
        /// A text box is static only when neither sorting nor toggling applies and the base class
        /// agrees.
        /// </summary>
        public override bool IsStatic => !_notStatic && base.IsStatic;
    }
}
