/// <summary>
/// Abstract product descriptor whose Equals and GetHashCode use only ProductId, so instances of
/// different subclasses that share an id compare equal whatever their names and versions.
/// </summary>
abstract class LicensedProduct3
{
    public abstract System.Guid ProductId { get; }

    public abstract string ProductName { get; }

    public abstract System.Version ProductVersion { get; }

    public virtual bool IsEvaluation { get { return false; } }

    public override bool Equals(object obj)
    {
        LicensedProduct3 typePro = obj as LicensedProduct3;
        return (typePro != null) && (this.ProductId == typePro.ProductId);
    }

    public override int GetHashCode()
    {
        return this.ProductId.GetHashCode();
    }
}
