/*
 * Decides which product edition a component is licensed under by running a full license check per
 * edition and recording the edition whose check passed. At design time the edition comes from a
 * package number read from the registry; at run time Professional is tried first and Standard is
 * the fallback. Each check builds a nested edition component whose constructor runs its own
 * provider and throws EditionException on failure. CheckEdition turns either outcome into an error
 * code plus license data. The static edition fields those checks set feed Edition and
 * DisplayEdition, and a dialog marker object is shared through AppDomain data.
 */
using GrapeCity.Licenses.WinForm;
using Microsoft.Win32;
using SmartAssembly.Attributes;
using System;
using System.Security;
using System.Reflection;
using System.ComponentModel;
using System.Security.Permissions;

namespace GrapeCity.Licenses
{
	///<summary>
	///Provide base class for QuaveRenLicenseProvider.
	///</summary>
	internal abstract class QuaveRenLicenseProviderBase : PowerToolsLicenseProvider
	{
		#region Edition

		/// <summary>
		/// Set only when the matching component's constructor returns without throwing, because the
		/// assignment runs after construction. A non-null value therefore marks a passed check.
		/// Being static, it lasts for the AppDomain's lifetime, and a failed later check does not
		/// clear it.
		/// </summary>
		private static StandardEditionComponent _standardEdition;
		private static ProfessionalEditionComponent _professionalEdition; 

		// Get installed edition. Com side register "SAPackage" in HKEY_CLASSES_ROOT.
		// Cast SAPackage value to QuaveRenEdition.
		// Ex. "7261" -> "QuaveRenEdition.Standard"
		internal override int GetDesignTimeLicense(LicenseContext context, Type componentType, out ProductInfo product, out PowerToolsLicense license)
		{
			// Throws SecurityException unless the calling code has full trust, before any registry
			// access.
			new PermissionSet(PermissionState.Unrestricted).Demand();
			product = null;
			license = null;
			ushort sapackage = 0;  
			// If the key is absent, key is null and the default package below is used; the using
			// block handles the null case.
			using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(EditonKey))
			{
				object pkg = null;
				if (key != null)
				{
					pkg = key.GetValue("SAPackage");
				}
				if (pkg != null)
				{
					// A value that is not a valid ushort leaves sapackage at 0, which falls to the
					// default case and returns 6 rather than using the default package.
					ushort.TryParse(pkg.ToString(), out sapackage);
				}
				else
				{
					sapackage = 7261; // default for Vs.Net side
				}
			}
			QuaveRenEdition edition;
			// Only the two known package numbers map to an edition; any other number returns 6
			// without running an edition check.
			switch (sapackage) // cast sapackage value to QuaveRenEdition
			{
				case 7261:
					edition = QuaveRenEdition.Standard;
					break;
				case 7342:
					edition = QuaveRenEdition.Professional;
					break;
				default:
					return 6;
			}
			// The assembly location is not needed at design time, so it is discarded.
			Assembly licenseLocation;
			return CheckEdition(edition, context, LicenseUsageMode.Designtime, out product, out license, out licenseLocation);
		}

		// QuaveRenProfessionalEdition is priority. 
		// If professional assembly is'nt availble, standard assembly is used.
		internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			ProductInfo product;
			// Professional wins only when its check returns 0 and yields a license. An error code
			// or a missing license sends control to the Standard check, and the Standard result is
			// then returned whatever it is.
			int result = CheckEdition(QuaveRenEdition.Professional, context, LicenseUsageMode.Runtime, out product, out license, out licenseLocation);
			if (result == 0 && license != null)
			{
				DisplayEdition = QuaveRenEdition.Professional;
			}
			else
			{
				result = CheckEdition(QuaveRenEdition.Standard, context, LicenseUsageMode.Runtime, out product, out license, out licenseLocation);
				// Set even when the Standard check fails, so DisplayEdition reports Standard after
				// any failed Professional check.
				DisplayEdition = QuaveRenEdition.Standard;
			}
			return result;
		}

		/// <summary>
		/// Runs one edition check and reports its outcome through the return value and out
		/// parameters, whether the component constructor returned or threw. An edition other than
		/// Standard or Professional creates no component and returns 0 with all outputs null.
		/// </summary>
		private static int CheckEdition(QuaveRenEdition edition, LicenseContext context, LicenseUsageMode licenseUsageMode, out ProductInfo product, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			product = null;
			license = null;
			licenseLocation = null;
			int result = 0;
			EditionComponent component = null;
			try
			{
				switch (edition)
				{
					case QuaveRenEdition.Standard:
						// If the constructor throws, this assignment does not happen and the
						// static field keeps its earlier value.
						_standardEdition = new StandardEditionComponent(context, licenseUsageMode);
						component = _standardEdition;
						break;
					case QuaveRenEdition.Professional:
						_professionalEdition = new ProfessionalEditionComponent(context, licenseUsageMode);
						component = _professionalEdition;
						break;
				}
				if (component != null)
				{
					licenseLocation = component.LicenseLocation;
					license = component.License;
					product = component.ProductInfo;
					result = component.ErrorCode;
				}
			}
			catch (EditionException ex)
			{
				// The exception carries the same four values a successful component exposes, so
				// the caller still gets any license that was found along with the error code.
				licenseLocation = ex.LicenseLocation;
				license = ex.License;
				product = ex.ProductInfo;
				result = ex.ErrorCode;
			}
			return result;
		}

		internal override ProductInfo DefaultProductInfo
		{
			// Returning null leaves product details to each edition component's own provider.
			get { return null; }
		}

		#endregion Edition

		#region ShowDialog
		internal override object CreateShowDialogDummy(LicenseUsageMode contextUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
			// The base creates the marker object; here it is also stored in AppDomain data so
			// IsShowDialogDummyCreated can find it later in the same domain.
			object dummy = base.CreateShowDialogDummy(contextUsageMode, componentType, product, license, licenseLocation, instance);

			try
			{
				// Without permission to control the AppDomain, the demand throws and the marker is
				// not cached, but the object is still returned.
				new SecurityPermission(SecurityPermissionFlag.ControlAppDomain).Demand();
				CacheShowDialogDummy(dummy);
			}
			catch (SecurityException)
			{
			}

			return dummy;
		}

		internal override bool IsShowDialogDummyCreated()
		{
			try
			{
				// When the domain lookup is not permitted or finds nothing, the answer falls back
				// to the base check.
				new SecurityPermission(SecurityPermissionFlag.ControlAppDomain).Demand();

				if (IsShowDialogDummyCached())
				{
					return true;
				}
			}
			catch (SecurityException)
			{
			}

			return base.IsShowDialogDummyCreated();
		}

		private void CacheShowDialogDummy(object dummy)
		{
			AppDomain.CurrentDomain.SetData(SHOWDIALOGDUMMYID, dummy);
		}

		private bool IsShowDialogDummyCached()
		{
			// A stored object counts only if its ToString equals the slot name and its assembly
			// has the same public key token as this class's assembly. Any other object stored
			// under that name is ignored.
			object dummy = AppDomain.CurrentDomain.GetData(SHOWDIALOGDUMMYID);
			if (dummy == null)
			{
				return false;
			}
			if (dummy.ToString() != SHOWDIALOGDUMMYID)
			{
				return false;
			}
			if (PowerToolsLicenseProvider.GetPublicKeyToken(dummy.GetType().Assembly) != PowerToolsLicenseProvider.GetPublicKeyToken(this.GetType().Assembly))
			{
				return false;
			}

			return true;
		}
		#endregion ShowDialog

		#region ShowAboutBox
		[DoNotObfuscate]
		internal override void ShowAboutBox(Type componentType)
		{
			// Shows the about box modally for the given component type; the call blocks until it
			// closes.
			AboutBox aboutBox = new AboutBox(componentType);
			aboutBox.ShowDialog();
		}
		#endregion ShowAboutBox

		#region Public
		///<summary>
		///Get information of license (Read only)
		///</summary>
		public static QuaveRenEdition Edition
		{
			// Standard is checked first, so if both static fields have been set during the
			// domain's life, Standard is returned.
			get //get installed product edition name
			{
				if (_standardEdition != null)
				{
					return QuaveRenEdition.Standard;
				}
				else if (_professionalEdition != null)
				{
					return QuaveRenEdition.Professional;
				}
				else
				{
					return QuaveRenEdition.None;
				}
			}
		}
		#endregion Public

		#region Internal

		private static QuaveRenEdition _displayEdition = QuaveRenEdition.None;
		internal static QuaveRenEdition DisplayEdition
		{
			get
			{
				// An explicitly set edition overrides the one derived from passed checks. None
				// means not set and defers to Edition.
				if (_displayEdition != QuaveRenEdition.None)
				{
					return _displayEdition;
				}

				return Edition;
			}
			set { _displayEdition = value; }
		}
		#endregion Internal

		#region EditionComponent - StandardEdition - ProfessionalEdition
		/// <summary>
		/// Carries a failed check's results out of an EditionComponent constructor, which has no
		/// other way to return them.
		/// </summary>
		private class EditionException : Exception
		{
			#region Fields
			private int _errorCode;
			private ProductInfo _productInfo;
			private PowerToolsLicense _license;
			private Assembly _licenseLocation;
			#endregion Fields

			#region Constructors
			#region EditionException(int errorCode, ProductInfo productInfo, PowerToolsLicense license, Assembly licenseLocation)
			public EditionException(int errorCode, ProductInfo productInfo, PowerToolsLicense license, Assembly licenseLocation)
			{
				_errorCode = errorCode;
				_productInfo = productInfo;
				_license = license;
				_licenseLocation = licenseLocation;
			}
			#endregion EditionException(int errorCode, ProductInfo productInfo, PowerToolsLicense license, Assembly licenseLocation)
			#endregion Constructors

			#region Properties
			#region ErrorCode
			public int ErrorCode
			{
				get { return _errorCode; }
			}
			#endregion ErrorCode
			#region ProductInfo
			public ProductInfo ProductInfo
			{
				get { return _productInfo; }
			}
			#endregion ProductInfo
			#region License
			public PowerToolsLicense License
			{
				get { return _license; }
			}
			#endregion License
			#region LicenseLocation
			public Assembly LicenseLocation
			{
				get { return _licenseLocation; }
			}
			#endregion LicenseLocation
			#endregion Properties
		}

		private abstract class EditionComponent
		{
			private int _errorCode;
			//_license is used to check a license validity.
			private PowerToolsLicense _license;
			private Assembly _licenseLocation;

			/// <summary>
			/// Runs a license check for this edition through a private provider that reports this
			/// edition's ProductInfo and shows no dialogs. Throws EditionException unless the check
			/// fully passes.
			/// </summary>
			public EditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
			{
				EditionLicenseProvider licenseProvider = new EditionLicenseProvider(this);
				ProductInfo product = null;
				// The design-time path is also taken in AppTools licensing mode, even when Runtime
				// was requested.
				if (licenseUsageMode == LicenseUsageMode.Designtime || IsAppToolsLicensingMode)//check designtime registry only for com Dispatcher.
				{
					_errorCode = licenseProvider.GetDesignTimeLicense(context, GetType(), out product, out _license);
				}
				else
				{
					_errorCode = licenseProvider.GetRunTimeLicense(context, GetType(), out _license, out _licenseLocation);
				}

				// Only the design-time path sets product, so the license key is saved into the
				// context only after a successful design-time check in a design-time context.
				if (_errorCode == 0 && _license != null && context.UsageMode == LicenseUsageMode.Designtime && product != null)
				{
					context.SetSavedLicenseKey(GetType(), GetLicenseData(product, GetType(), new LicenseData(_license)));
				}

				// The check fails on a nonzero code, or on a missing, nonexistent or invalid
				// license. It also fails on a license that is both not full-function and expired;
				// a full-function license passes even when flagged expired.
				if ((_errorCode != 0) ||
					(_license == null) ||
					(! _license.Exist) ||
					(! _license.Valid) ||
					(! _license.FullFunction && _license.Expired))
				{
					throw new EditionException(_errorCode, this.ProductInfo, _license, _licenseLocation);
				}
			}

			public int ErrorCode
			{
				get { return _errorCode; }
			}

			public PowerToolsLicense License
			{
				get { return _license; }
			}

			public Assembly LicenseLocation
			{
				get { return _licenseLocation; }
			}

			public abstract ProductInfo ProductInfo { get; }

			private class EditionLicenseProvider : PowerToolsLicenseProvider
			{
				/// <summary>
				/// The owning component supplies DefaultProductInfo, so the base provider checks
				/// against that edition's product data.
				/// </summary>
				private EditionComponent _owner;
				public EditionLicenseProvider(EditionComponent owner)
					: base()
				{
					_owner = owner;
				}

				internal override ProductInfo DefaultProductInfo
				{
					get { return _owner.ProductInfo; }
				}
				/// <summary>
				/// Left empty so that running an edition check never shows a license dialog.
				/// </summary>
				internal override void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
				{
					//do nothing
				}
				internal override void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
				{
					//do nothing
				}
			}
		}

		private class StandardEditionComponent : EditionComponent
		{
			public StandardEditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
				: base(context, licenseUsageMode)
			{
			}

			public override ProductInfo ProductInfo
			{
				get
				{
					// Fixed product data for this edition; its package number is the one
					// GetDesignTimeLicense maps to Standard.
					return new ProductInfo(
						365,
						7261,
						"6EDA0095-1226-404C-A634-B3FA3311B959");
				}
			}
		}

		private class ProfessionalEditionComponent : EditionComponent
		{
			public ProfessionalEditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
				: base(context, licenseUsageMode)
			{
			}

			public override ProductInfo ProductInfo
			{
				get
				{
					// Fixed product data for this edition; its package number is the one
					// GetDesignTimeLicense maps to Professional.
					return new ProductInfo(
						365,
						7342,
						"8290348B-8A91-4C24-B44E-9E9B3847D1FE");
				}
			}
		}
		#endregion EditionComponent - StandardEdition - ProfessionalEdition
	}
}
