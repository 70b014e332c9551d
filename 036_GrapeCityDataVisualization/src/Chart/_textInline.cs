/*
 * Holds one line of text with its measured size, plus a location that stays unset until assigned
 * after construction.
 */
namespace GrapeCity.DataVisualization.Chart
{
    // 文本行
    public class _TextInline
    {
        public _TextInline(string text, ISize size)
        {
            this.text = text;
            this.size = size;
        }

        //行文本
        public string text { get; set; }

        //行大小
        public ISize size { get; set; }

        // 行定位
        public IPoint location { get; set; }
    }
}
