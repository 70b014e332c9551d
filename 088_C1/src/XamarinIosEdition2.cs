/*
 * Gives EditionInfo this edition's fixed GUID, display name and single product code.
 */
using System;

internal class XamarinIosEdition2 : EditionInfo
{
	public override Guid ProductId => new Guid("c2e333e5-6dae-4aaf-8903-fa1dc779d32a");

	public override string ProductName => "VelteNor Xamarin.iOS Edition";

	public override string ProductCode => "XI";
}
