/*
 * Handler shape carrying the sender and a StateChangedArgs.
 */
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document {
    public delegate void StateChangedHandler(object sender, StateChangedArgs e);
}
