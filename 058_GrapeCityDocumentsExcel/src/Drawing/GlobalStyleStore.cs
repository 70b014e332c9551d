/*
 * Keeps one process-wide IShapeValidator in a static field; the last value assigned is the one
 * every caller sees.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class GlobalStyleStore
    {
        private static IShapeValidator current;
        public static IShapeValidator Current
        {
            get
            {
                return current;
            }
            set
            {
                current = value;
            }
        }
    }
}
