/*
 * Pairs a VmlShape with a string key; ThreadedCommentShape builds and reads it through its
 * IConverter methods, filling only Data.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ThreadedCommentEnvelope
    {
        private VmlShape data;
        private string key;

        public VmlShape Data
        {
            get { return data; }
            set { data = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public ThreadedCommentEnvelope()
        {
        }
    }
}
