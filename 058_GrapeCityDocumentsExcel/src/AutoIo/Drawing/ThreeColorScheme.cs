namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    /// <summary>
    /// Three independent brushes; nothing requires all three to be set or keeps them in any order.
    /// </summary>
    internal class ThreeColorScheme
    {
        private Brush2 primary;
        private Brush2 secondary;
        private Brush2 tertiary;
        public Brush2 Primary
          {
            get
            {
                return this.primary;
            }	
            set
            {
                this.primary = value;
            }
        }
        public Brush2 Secondary
          {
            get
            {
                return this.secondary;
            }	
            set
            {
                this.secondary = value;
            }
        }
        public Brush2 Tertiary
          {
            get
            {
                return this.tertiary;
            }	
            set
            {
                this.tertiary = value;
            }
        }
    }
}
