namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.CellType.ja {
    internal class Strings {
        
        public Strings() {
        }
    }
}
