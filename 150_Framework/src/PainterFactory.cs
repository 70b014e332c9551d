/*
 * Base class for factories that build a renderer for an element. GetPainter substitutes
 * ItemRenderer.Default whenever CreatePainter returns null or an unsupported renderer. Default is
 * a StylePainterFactory.
 */
using System.ComponentModel;
using GrapeCity.Framework.Views;

[TypeConverter(typeof(PainterConverter))]
internal abstract class PainterFactory
{
    protected abstract ItemRenderer CreatePainter(IElement element);

   
    public ItemRenderer GetPainter(IElement element)
    {
        ItemRenderer visual = this.CreatePainter(element);
        if (visual == null || !visual.IsSupported)
        {
            return ItemRenderer.Default;
        }
        return visual;
    }

    protected PainterFactory()
    {
    }

    public static readonly PainterFactory Default = new StylePainterFactory();


}
