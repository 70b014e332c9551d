using System.ComponentModel;

namespace GrapeCity.QuaveRen.Chart.Designer
{
  /// <summary>
  /// Raised when the <see cref="SharpGraphCredentialsPropertyEditor"/>
  /// wants to locate a credential instance.
  /// </summary>
  public delegate void LocateCredentialsEventHandler(object sender, LocateCredentialsEventArgs args);
}
