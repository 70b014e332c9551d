/// <summary>
/// Three mutable single-precision components, so a default instance is the zero vector.
/// </summary>
internal struct Vector32
{
    public float X;
    public float Y;
    public float Z;
}
