/// <summary>
/// Track definitions for RulerLayout: FixedRuler an absolute size, PercentRuler a fraction of space
/// left after fixed tracks, AutoRuler a share of the rest.
/// </summary>
internal abstract class RulerBase
{
    internal RulerBase()
    {
    }

}

internal sealed class FixedRuler : RulerBase
{
    public float Size;

    public FixedRuler(float size) : base()
    {
        Size = size;
    }
}

internal sealed class PercentRuler : RulerBase
{
    public float Percent;

    public PercentRuler(float percent) : base()
    {
        Percent = percent;
    }
}

internal sealed class AutoRuler : RulerBase
{
    public AutoRuler() : base()
    {
    }
}
