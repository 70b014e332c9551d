/*
 * Each value is a separate bit, so Screen|Export combines to 5.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	[Flags]
	public enum DeviceKind
	{
		Screen = 1,
		Paper = 2,
		Export = 4
	}
}
