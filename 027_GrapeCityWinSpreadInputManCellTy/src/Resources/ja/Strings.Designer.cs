namespace GrapeCity.Win.Spread.InputMan.CellType.Design.Resources.ja {
    internal class Strings {
        
        public Strings() {
        }
    }
}
