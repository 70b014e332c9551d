using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Stub
{
    /// <summary>
    /// Designer for Stub component.
    /// </summary>    
    [ToolboxItem(false)]
    public sealed class StubDesigner : ReportItemDesigner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StubDesigner"/> class.
        /// </summary>
        public StubDesigner()
        {
        }

        /// <summary>
        /// Specifies style like properties that will be copied during paste
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[0];

        /// <summary>
        /// Styles indexes that specify style like properties of the control.
        /// Properties of those styles will be copied during control paste operation.
        /// </summary>
        public override Styles[] StyleProperties => StylesArray;

    }
}
