/*
 * Exposes four chart settings (axis, text, layout and metadata) through holder objects that are
 * created lazily. Each getter uses the null-conditional operator, so it returns null while its
 * holder is absent. Each setter creates the holder on first use before storing the value, so even
 * setting null allocates the holder. Meta is kept in an OptionsHolder2, whose Options property
 * carries the TextItemList.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
  internal class ChartExPropertyBag
  {
    private ChartExAxisHolder axisHolder;
    private ChartExTextHolder textHolder;
    private ChartExLayoutHolder layoutHolder;
    private OptionsHolder2 optionsHolder;

    public ChartSheet Axis
    {
      get => this.axisHolder?.Axis;
      set
      {
        if (this.axisHolder == null)
          this.axisHolder = new ChartExAxisHolder();
        this.axisHolder.Axis = value;
      }
    }

    public ChartPartFacade Text
    {
      get => this.textHolder?.Text;
      set
      {
        if (this.textHolder == null)
          this.textHolder = new ChartExTextHolder();
        this.textHolder.Text = value;
      }
    }

    public ShapeStyleSet Layout
    {
      get => this.layoutHolder?.Layout;
      set
      {
        if (this.layoutHolder == null)
          this.layoutHolder = new ChartExLayoutHolder();
        this.layoutHolder.Layout = value;
      }
    }

    public TextItemList Meta
    {
      get => this.optionsHolder?.Options;
      set
      {
        if (this.optionsHolder == null)
          this.optionsHolder = new OptionsHolder2();
        this.optionsHolder.Options = value;
      }
    }
  }
}
