/*
 * Wraps a track bar laid out from resources, with a starting position of 5 and no tick marks, and
 * exposes its current Value and Maximum as read-only properties.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.Esri
{
  [ToolboxItem(false)]
  internal partial class EsriQualityControl : UserControl
  {
    public EsriQualityControl()
    {
      InitializeComponent();
    }

    public int MaxValue 
    {
      get 
      {
        return _trackBar.Maximum;
      }
    }

    public int Value
    {
      get
      {
        return _trackBar.Value;
      }
    }
  }
}
