namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Pattern fill settings. PatternType defaults to None, and both color indexes default to -1.
    /// </summary>
    internal class PatternFillRecord : StyleRecordBase
    {
        public static readonly PropertyKey PatternTypeProperty;
        public static readonly PropertyKey ForegroundIndexProperty;
        public static readonly PropertyKey BackgroundIndexProperty;

        public GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern PatternType
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>(PatternFillRecord.PatternTypeProperty);
            }
            set
            {
                this.SetValue(PatternFillRecord.PatternTypeProperty, (object) value);
            }
        }

        public int ForegroundIndex
        {
            get
            {
                return this.GetTypedValue<int>(PatternFillRecord.ForegroundIndexProperty);
            }
            set
            {
                this.SetValue(PatternFillRecord.ForegroundIndexProperty, (object) value);
            }
        }

        public int BackgroundIndex
        {
            get
            {
                return this.GetTypedValue<int>(PatternFillRecord.BackgroundIndexProperty);
            }
            set
            {
                this.SetValue(PatternFillRecord.BackgroundIndexProperty, (object) value);
            }
        }

        static PatternFillRecord()
        {
            // The stored key name is the literal "PatterType". Anything that looks keys up by name
            // must use this exact text.
            PatternFillRecord.PatternTypeProperty = PropertyKey.Create("PatterType", GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern.None, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern), typeof (PatternFillRecord));
            PatternFillRecord.ForegroundIndexProperty = PropertyKey.Create("ForegroundIndex", (object) -1, typeof (int), typeof (PatternFillRecord));
            PatternFillRecord.BackgroundIndexProperty = PropertyKey.Create("BackgroundIndex", (object) -1, typeof (int), typeof (PatternFillRecord));
        }

        /// <summary>
        /// Seals the record on construction, as GradientFillRecord does.
        /// </summary>
        public PatternFillRecord()
        {
            this.IsSealed = true;
        }
    }
}
