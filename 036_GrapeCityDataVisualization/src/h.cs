/// <summary>
/// Traversal context that carries two boolean flags, a and e, and an optional IXyLocation in f, all
/// readable and writable from outside. The constructor sets both flags from cy.a(0) != 0 and leaves
/// f null.
/// </summary>
internal class h : GrapeCity.DataVisualization.Chart._TraverseContext, g, GrapeCity.DataVisualization.Chart.ITraverseContext
{
    private bool firstFlag;
    private bool secondFlag;
    private GrapeCity.DataVisualization.Chart.IXyLocation location;
    public bool a {
        get {
            return this.firstFlag;
        }
        set {
            this.firstFlag = value;
        }
    }
    public bool e {
        get {
            return this.secondFlag;
        }
        set {
            this.secondFlag = value;
        }
    }
    public GrapeCity.DataVisualization.Chart.IXyLocation f {
        get {
            return this.location;
        }
        set {
            this.location = value;
        }
    }
    public h()
    {
        this.a = cy.a(0) != 0;
        this.e = cy.a(0) != 0;
        this.f = null;
    }
}
