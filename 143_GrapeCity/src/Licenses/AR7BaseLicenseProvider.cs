/*
 * Supplies the default product identity for this family of license providers and shows the about
 * box as a modal splash form.
 */
using System;

namespace GrapeCity.Licenses
{
	internal abstract class AR7BaseLicenseProvider : PowerToolsLicenseProvider
	{
		internal override ProductInfo DefaultProductInfo
		{
			get
			{
				// A new ProductInfo is built on every read, so callers never share one instance.
				// The three web addresses come from LicenseResource.
				return new ProductInfo(5, 52, "33640EBA-8E92-45CA-924A-3A22D30F1728", LicenseResource.GetQuaveRenFAQUrl(), LicenseResource.GetQuaveRenActivationUrl(), LicenseResource.GetQuaveRenShopUrl());
			}
		}

		[SmartAssembly.Attributes.DoNotObfuscateAttribute]
		internal override void ShowAboutBox(Type componentType)
		{
			SplashForm splashForm = new SplashForm();
			try
			{
				// Dispose runs only if ShowDialog returns normally. Any exception is swallowed, so
				// a failing about box never reaches the caller.
				splashForm.ShowDialog();
				splashForm.Dispose();
			}
			catch (Exception)
			{
			}
		}
	}
}
