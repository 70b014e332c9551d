/// <summary>
/// The result is long rather than a fixed-width unsigned type. The seed parameter lets a running
/// value be passed into the next call.
/// </summary>
internal interface IChecksumCalculator
{
  long ComputeCrc(
  long seed,
  byte[] buffer,
  int offset,
  int count
  );
}
