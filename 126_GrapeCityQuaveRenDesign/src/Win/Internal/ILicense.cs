/*
 * License contract that is covariant in the product type T, which needs a parameterless
 * constructor. VerifyLicense returns the state and the text through out parameters, and
 * GetLeftDays reports the days remaining.
 */
using GrapeCity.Common;
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface ILicense<out T> where T : ILicensedProduct, new()
	{
		T Product { get; }
		ActivationState State { get; }
		bool IsValid { get; }
		string LicenseText { get; }
		bool Trial { get; }
		string Edition { get; }
		string Features { get; }
		string Domains { get; }
		string SerialKey { get; }
		string MachineName { get; }
		bool IsRuntime { get; }
		DateTime BaseDate { get; }
		int GetLeftDays();
		void VerifyLicense(out ActivationState state, out string licenseText);
	}
}
