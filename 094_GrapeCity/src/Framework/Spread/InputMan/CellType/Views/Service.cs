namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

/// <summary>
/// Base class for services bound to one element container.
/// </summary>
internal abstract class Service
{
	private IElementContainer _owner;
	///<summary>Initializes a new instance of the <see cref="Service"/> class.</summary>
	public Service(IElementContainer owner)
	{
		// The owner is fixed at construction and never changes.
		_owner = owner;
	}
	///<summary>Gets the container that own the service.</summary>
	public IElementContainer Owner
	{
		get { return _owner; }
	}
}
