/*
 * Declares the handler signature for events that pass their sender and a
 * LocateCredentialsEventArgs.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Core.Compatibility;
using GrapeCity.QuaveRen.Chart.Core.Language;

namespace GrapeCity.QuaveRen.Chart.Designer
{
    public delegate void LocateCredentialsEventHandler(object sender, LocateCredentialsEventArgs args);
}
