namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// No rule on Size or Alignment, so any int passes.
    /// </summary>
    public class TextLine
    {

        // Constraint: ForeignKeyConstraint1 ignored since it is a POS entity and too complex
        public int Id { get; set; }
        public int LineNo { get; set; }
        public int Size { get; set; }
        public int Alignment { get; set; }
        public bool Inverse { get; set; }
        public string Content { get; set; }
    }
}
