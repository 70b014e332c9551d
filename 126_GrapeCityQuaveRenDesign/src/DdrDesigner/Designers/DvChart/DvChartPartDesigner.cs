/*
 * Supplies a minimal designer for a chart part component: it keeps the component passed to
 * Initialize and exposes that component's own verbs when it has any, while Dispose and
 * DoDefaultAction do nothing.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Win;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using ComponentModelDesignerVerb = System.ComponentModel.Design.DesignerVerb;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class DvChartPartDesigner : IDesigner
    {
        private IComponent _chartPart;
        public void Dispose()
        {
        }

        public void DoDefaultAction()
        {
        }

        public void Initialize(IComponent component)
        {
            _chartPart = component;
        }

        public IComponent Component => _chartPart;

        public System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get 
            {
                // Yields null when Initialize has not run or the component does not implement
                // IDesignerVerbs.
                return (_chartPart as IDesignerVerbs)?.Verbs;
            }
        }
    }

}
