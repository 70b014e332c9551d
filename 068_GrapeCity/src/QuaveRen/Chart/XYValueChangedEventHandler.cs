/*
 * Handler shape delivering XYVAlueChangedEventArgs with the raising sender.
 */
namespace GrapeCity.QuaveRen.Chart {
    public delegate void XYValueChangedEventHandler(object sender, XYVAlueChangedEventArgs e);
}
