/// <summary>
/// Carries one contact's id and coordinates; contacts are matched across updates by Id.
/// </summary>
internal struct TouchPoint
{
    public int Id;
    public float X;
    public float Y;
    public TouchPoint(int id, float x, float y)
    {
        this.Id = id;
        this.X = x;
        this.Y = y;
    }
}
