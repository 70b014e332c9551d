/*
 * Holds one color palette: its colors, an optional label and whether it suits light or dark
 * backgrounds, with the table reader setting the flags and label after construction.
 */
namespace GrapeCity.Documents.Text
{
    public class CpalPalette
    {
        private readonly uint[] colors;

        private string label;

        private bool usableWithLightBackground;

        private bool usableWithDarkBackground;

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public uint[] Colors
        {
            get
            {
                return colors;
            }
        }

        public bool UsableWithLightBackground
        {
            get
            {
                return usableWithLightBackground;
            }
            set
            {
                usableWithLightBackground = value;
            }
        }

        public bool UsableWithDarkBackground
        {
            get
            {
                return usableWithDarkBackground;
            }
            set
            {
                usableWithDarkBackground = value;
            }
        }

        public CpalPalette(uint[] colors)
        {
            // The array is stored by reference, so changes made to it through Colors are seen by
            // every holder of this palette.
            this.colors = colors;
        }
    }
}
