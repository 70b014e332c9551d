/*
 * Exposes five properties over three lazily created backing objects. Name, Start and End share one
 * LineStyle2, Context goes through a ContextSet, and Source goes through a SourceWrapper. Getters
 * use the null-conditional operator and return null while a backing object is missing, and setters
 * create it first.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class LineStyleFacade
    {
        LineStyle2 lineStyle;
        ContextSet contextSet;
        SourceWrapper sourceWrapper;

        public string Name
        {
            get { return lineStyle?.Name; }
            set
            {
                // Start and End also create this object, so setting End alone yields a LineStyle2
                // whose Name and Start read null.
                if (lineStyle == null) lineStyle = new LineStyle2();
                lineStyle.Name = value;
            }
        }

        public NumberOrTextValue Start
        {
            get { return lineStyle?.Start; }
            set
            {
                if (lineStyle == null) lineStyle = new LineStyle2();
                lineStyle.Start = value;
            }
        }

        public NumberOrTextValue End
        {
            get { return lineStyle?.End; }
            set
            {
                if (lineStyle == null) lineStyle = new LineStyle2();
                lineStyle.End = value;
            }
        }

        public ContextHolder Context
        {
            get { return contextSet?.Context; }
            set
            {
                if (contextSet == null) contextSet = new ContextSet();
                contextSet.Context = value;
            }
        }


        public SourceHolder Source
        {
            get { return sourceWrapper?.Holder; }
            set
            {
                if (sourceWrapper == null) sourceWrapper = new SourceWrapper();
                sourceWrapper.Holder = value;
            }
        }
    }
}
