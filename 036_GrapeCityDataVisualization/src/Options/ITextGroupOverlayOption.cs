/*
 * A text overlay grouped by name, with horizontal, vertical and group alignment and a text symbol.
 */
namespace GrapeCity.DataVisualization.Options
{
    public interface ITextGroupOverlayOption
        : ITextOverlayOption, IAnnotationOverlayOption, IOverlayOption, IOption
    {
        //特性值align及position更改，保留为配置索引
        AnnotationAlign hAlign { get; set; }    
        AnnotationAlign vAlign { get; set; }    
        /// <summary>
        /// Unlike hAlign and vAlign, groupAlign is nullable and may be left null.
        /// </summary>
        AnnotationAlign? groupAlign { get; set; }  
        
        //text文本标记图元
        ITextPlotTextSymbolOption symbol { get; set; }

        string groupName { get; set; }
    }
}
