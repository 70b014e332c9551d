/*
 * Declares a designer contract that is set up with a chart control and designer host, then tracks
 * the active item.
 */
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Chart
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal interface ISGDesigner
    {
        void Init(SharpGraph control, IDesignerHost designerHost, params object[] extraParameters);
        Item ActiveItem { get; set; }
    }
}
