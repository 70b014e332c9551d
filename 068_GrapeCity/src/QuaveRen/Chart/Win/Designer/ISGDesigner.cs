/*
 * A designer initialized with a SharpGraph control and a designer host, which tracks the active
 * Item.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Chart.Win.Designer {
    internal interface ISGDesigner {
        void Init(SharpGraph control, IDesignerHost designerHost, params object[] extraParameters);
        Item ActiveItem { get; set; }
    }
}
