/*
 * Lists four cascade actions as a plain enum with implicit integer values.
 */
namespace Valtatia.DatabaseUpgrade;

public enum CascadeAction
{
	/// <summary>
	/// As the first member, NoAction equals zero and is the default value.
	/// </summary>
	NoAction,
	Cascade,
	SetNull,
	SetDefault
}
