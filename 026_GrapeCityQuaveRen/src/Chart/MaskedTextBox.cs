namespace GrapeCity.QuaveRen.Chart
{
  /// <summary>
  /// Raised when the <see cref="MaskedTextpropertyEditor"/>'s value has changed.
  /// </summary>
  public delegate void XYValueChangedEventHandler(object sender, XYVAlueChangedEventArgs e);
}
