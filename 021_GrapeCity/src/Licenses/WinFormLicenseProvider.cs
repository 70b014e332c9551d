/*
 * The Windows Forms layer of the provider chain. It shows license dialogs as modal LicenseDialog
 * forms and ends a running application by exiting the process. When IsAppToolsLicensingMode is
 * set, it always allows dialogs and answers runtime lookups with the design-time lookup.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

using GrapeCity.Licenses.WinForm;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// QuaveRen のWindowsフォームコンポーネントのライセンスプロバイダの基礎です。
	/// </summary>
	abstract partial class WinFormLicenseProvider : AR7BaseLicenseProvider{
		#region "protectedメソッド"
		internal override bool AllowShowDialog(LicenseUsageMode actualUsageMode, PowerToolsLicense license, object instance){
			// In app-tools licensing mode, dialogs are permitted without consulting the base
			// rules.
			if(PowerToolsLicenseProvider.IsAppToolsLicensingMode){
				return true;
			}else{
				return base.AllowShowDialog(actualUsageMode, license, instance);
			}
		}

		internal override void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance){
			// The design-time dialog receives the product and a null license location, while the
			// runtime dialog below receives the reverse. Exceptions from showing either dialog are
			// discarded.
			LicenseDialog dialog = new LicenseDialog(this, componentType, product, license, null, instance);
			try{
				dialog.ShowDialog();
			}catch(System.Exception){}
		}

		internal override void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance){
			LicenseDialog dialog = new LicenseDialog(this, componentType, null, license, licenseLocation, instance);
			try{
				dialog.ShowDialog();
			}catch(System.Exception){}
		}

		internal override void EndApplication(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license){
			// Terminates with exit code 0 only at runtime outside the license compiler. At design
			// time, inside the compiler, or when Environment.Exit throws, the base behaviour runs
			// instead.
			if (!PowerToolsLicenseProvider.IsLicenseCompiler && (actualUsageMode == LicenseUsageMode.Runtime)){
				try{
					Environment.Exit(0);
				}catch(System.Exception){
					base.EndApplication(actualUsageMode, componentType, license);
				}
			}else{
				base.EndApplication(actualUsageMode, componentType, license);
			}
		}

		internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type){
			// Uses the same runtime-only exit rule as EndApplication, and falls back to the base
			// handling otherwise or when the exit throws.
			if(!PowerToolsLicenseProvider.IsLicenseCompiler && (actualUsageMode == LicenseUsageMode.Runtime)){
				try{
					Environment.Exit(0);
				}catch(System.Exception){
					base.OnError(actualUsageMode, errorCode, type);
				}
			}else{
				base.OnError(actualUsageMode, errorCode, type);
			}
		}

		internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation){
			ProductInfo product;
			// In app-tools licensing mode the design-time lookup answers instead. Its product
			// output is dropped and no license location is reported.
			if(PowerToolsLicenseProvider.IsAppToolsLicensingMode){
				licenseLocation = null;
				return base.GetDesignTimeLicense(context, componentType, out product, out license);
			}else{
				int getLicenseResult = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
				if(license!=null){
					return getLicenseResult;
				}else{
					// When the base lookup yields no license, a saved license is tried. Finding
					// one returns 0 regardless of the base result, and otherwise the base result
					// code is returned.
					GetSavedLicense(context, componentType, out license, out licenseLocation);
					if(license!=null){return 0;}
					return getLicenseResult;
				}
			}
		}
		#endregion
	}
}
