/*
 * Decides which edition, Standard or Professional, is licensed, and records the result in static
 * fields shared by every provider instance. Each check builds an edition component whose
 * constructor runs a nested provider that carries that edition's fixed product info. When the
 * license is missing or unusable, the constructor throws an EditionException, and CheckEdition
 * turns that back into an error code plus outputs. At design time the edition comes from a
 * registry value. At run time Professional is tried first, then Standard. The show-dialog dummy
 * can also be cached in AppDomain data so later calls can find it.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Security.Permissions;
using System.Security.Policy;
using DataDynamics.QuaveRen.GrapeCity.Licenses;
using GrapeCity.Licenses.WinForm;
using GrapeCity.Licenses;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	internal abstract class QuaveRenLicenseProviderBase : PowerToolsLicenseProvider
	{
		#region Fields (3)

		/// <summary>
		/// An explicit value set here wins in DisplayEdition; while it is None, DisplayEdition
		/// falls back to Edition.
		/// </summary>
		private static QuaveRenEdition _displayEdition = QuaveRenEdition.None;
		private static StandardEditionComponent _standardEdition;
		private static ProfessionalEditionComponent _professionalEdition;

		#endregion Fields

		#region Properties (2)

		/// <summary>
		/// A component field is assigned only when its constructor returns, so it stays null, or
		/// keeps an earlier value, if the check throws. When both are set, Standard is reported
		/// because it is tested first.
		/// </summary>
		public static QuaveRenEdition Edition
		{
			get
			{
				if (_standardEdition != null)
					return QuaveRenEdition.Standard;
				else if (_professionalEdition != null)
					return QuaveRenEdition.Professional;
				else
					return QuaveRenEdition.None;
			}
		}
		internal static QuaveRenEdition DisplayEdition
		{
			get
			{
				if (_displayEdition != QuaveRenEdition.None)
					return _displayEdition;
				else
					return Edition;
			}
			set
			{
				_displayEdition = value;
			}
		}

		#endregion Properties

		#region Methods (8)

		/// <summary>
		/// A registry value selects the edition: 7261 gives Standard and 7342 gives Professional. A
		/// missing key or value defaults to 7261. Text that does not parse as a ushort, such as
		/// "abc" or "70000", leaves 0, which falls to the default case and returns 6 without any
		/// check.
		/// </summary>
		internal override int GetDesignTimeLicense(LicenseContext context, Type componentType, out ProductInfo product, out PowerToolsLicense license)
		{
			// Throws a SecurityException unless the caller has full trust, so nothing below runs
			// under partial trust.
			new PermissionSet(PermissionState.Unrestricted).Demand();
			product = null;
			license = null;
			ushort _edition = 0;
			using (RegistryKey _registryKey = Registry.ClassesRoot.OpenSubKey(EditonKey))
			{
				object _keyValue = null;
				if (_registryKey != null)
					_keyValue = _registryKey.GetValue("SAPackage");
				if (_keyValue != null)
					ushort.TryParse(_keyValue.ToString(), out _edition);
				else
					_edition = 7261;
			}
			QuaveRenEdition edition;
			switch (_edition)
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
			Assembly location;
			return CheckEdition(edition, context, LicenseUsageMode.Designtime, out product, out license, out location);
		}

		/// <summary>
		/// Professional is tried first. Any outcome other than code 0 with a license falls through
		/// to Standard. DisplayEdition is then set to Standard whatever that second check returns,
		/// and its code is the one returned.
		/// </summary>
		internal override int GetRunTimeLicense(LicenseContext context, Type componentType, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			ProductInfo product;
			int errorCode = CheckEdition(QuaveRenEdition.Professional, context, LicenseUsageMode.Runtime, out product, out license, out licenseLocation);
			if (errorCode == 0 && license != null)
				DisplayEdition = QuaveRenEdition.Professional;
			else
			{
				errorCode = CheckEdition(QuaveRenEdition.Standard, context, LicenseUsageMode.Runtime, out product, out license, out licenseLocation);
				DisplayEdition = QuaveRenEdition.Standard;
			}
			return errorCode;
		}
		/// <summary>
		/// Returns code 0 with all outputs null when the edition is neither Standard nor
		/// Professional, because no component is built. Only EditionException is caught; any other
		/// exception propagates to the caller.
		/// </summary>
		private static int CheckEdition(QuaveRenEdition edition, LicenseContext context, LicenseUsageMode licenseUsageMode, out ProductInfo product, out PowerToolsLicense license, out Assembly licenseLocation)
		{
			product = null;
			license = null;
			licenseLocation = null;
			int errorCode = 0;
			EditionComponent _editionComponent = null;
			try
			{
				switch (edition)
				{
					case QuaveRenEdition.Standard:
						_standardEdition = new StandardEditionComponent(context, licenseUsageMode);
						_editionComponent = _standardEdition;
						break;
					case QuaveRenEdition.Professional:
						_professionalEdition = new ProfessionalEditionComponent(context, licenseUsageMode);
						_editionComponent = _professionalEdition;
						break;
				}
				// Reached only when the constructor did not throw, which means the license passed
				// every check in EditionComponent.
				if (_editionComponent != null)
				{
					licenseLocation = _editionComponent.LicenseLocation;
					license = _editionComponent.License;
					product = _editionComponent.ProductInfo;
					errorCode = _editionComponent.ErrorCode;
				}
			}
			catch (EditionException _editionException)
			{
				// The exception carries the edition's own product info and whatever license was
				// found, so callers still get details when the check fails, possibly with error
				// code 0.
				licenseLocation = _editionException.LicenseLocation;
				license = _editionException.License;
				product = _editionException.ProductInfo;
				errorCode = _editionException.ErrorCode;
			}
			return errorCode;
		}
		/// <summary>
		/// The base provider has no product of its own; each nested EditionLicenseProvider supplies
		/// its edition's product instead.
		/// </summary>
		internal override ProductInfo DefaultProductInfo
		{
			get
			{
				return null;
			}
		}
		/// <summary>
		/// The dummy is always returned. Caching is skipped without error when the ControlAppDomain
		/// demand fails, and IsShowDialogDummyCreated then falls back to the base check.
		/// </summary>
		internal override object CreateShowDialogDummy(LicenseUsageMode contextUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, Assembly licenseLocation, object instance)
		{
			object dummy = base.CreateShowDialogDummy(contextUsageMode, componentType, product, license, licenseLocation, instance);
			try
			{
				new SecurityPermission(SecurityPermissionFlag.ControlAppDomain).Demand();
				CacheShowDialogDummy(dummy);
			}
			catch (SecurityException) { }
			return dummy;
		}
		/// <summary>
		/// The AppDomain cache is consulted first; the base check runs when the cache misses or the
		/// permission demand fails.
		/// </summary>
		internal override bool IsShowDialogDummyCreated()
		{
			try
			{
				new SecurityPermission(SecurityPermissionFlag.ControlAppDomain).Demand();
				if (IsShowDialogDummyCached())
					return true;
			}
			catch (SecurityException) { }
			return base.IsShowDialogDummyCreated();
		}
		private void CacheShowDialogDummy(object dummy)
		{
			AppDomain.CurrentDomain.SetData(SHOWDIALOGDUMMYID, dummy);
		}
		/// <summary>
		/// An object stored under SHOWDIALOGDUMMYID is accepted only if its ToString equals that id
		/// and its assembly's public key token matches this assembly's. Data placed under the same
		/// key from another assembly therefore counts as absent.
		/// </summary>
		private bool IsShowDialogDummyCached()
		{
			object dummy = AppDomain.CurrentDomain.GetData(SHOWDIALOGDUMMYID);
			if (dummy == null) return false;
			if (dummy.ToString() != SHOWDIALOGDUMMYID) return false;
			if (GetPublicKeyToken(dummy.GetType().Assembly) != GetPublicKeyToken(this.GetType().Assembly))
				return false;
			return true;
		}
		[DoNotObfuscate]
		internal override void ShowAboutBox(Type componentType)
		{
			// Modal: ShowDialog blocks until the box is closed.
			AboutBox _aboutBox = new AboutBox(componentType);
			_aboutBox.ShowDialog();
		}

		#endregion Methods

		#region nested types

		#region class EditionComponent

		/// <summary>
		/// Runs one edition's license check entirely inside its constructor. Construction succeeds
		/// only with a usable license, and the results are kept for CheckEdition to read.
		/// </summary>
		private abstract class EditionComponent
		{
			private int _errorCode;
			private PowerToolsLicense _license;
			private Assembly _licenseLocation;
			public abstract ProductInfo ProductInfo { get; }

			public EditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
			{
				// GetType resolves to the concrete Standard or Professional subclass, so each
				// lookup and each saved key is keyed by that edition's type.
				EditionLicenseProvider _licenseProvider = new EditionLicenseProvider(this);
				ProductInfo _productInfo = null;
				// App-tools licensing mode takes the design-time path even at run time; only the
				// run-time path fills in the license location.
				if (licenseUsageMode == LicenseUsageMode.Designtime || IsAppToolsLicensingMode)
					_errorCode = _licenseProvider.GetDesignTimeLicense(context, base.GetType(), out _productInfo, out _license);
				else
					_errorCode = _licenseProvider.GetRunTimeLicense(context, base.GetType(), out _license, out _licenseLocation);
				// A key is saved only for a successful design-time lookup, since only that path
				// sets _productInfo and the context must itself be in design-time mode.
				if (_errorCode == 0 && _license != null && context.UsageMode == LicenseUsageMode.Designtime && _productInfo != null)
					context.SetSavedLicenseKey(base.GetType(), GetLicenseData(_productInfo, base.GetType(), new LicenseData(_license)));
				// The license must exist and be valid. An expired license still passes if it is
				// full-function; for example, Exist, Valid, FullFunction and Expired all true does
				// not throw.
				if (_errorCode != 0 || _license == null || !_license.Exist || !_license.Valid || (!_license.FullFunction && _license.Expired))
					throw new EditionException(_errorCode, this.ProductInfo, _license, _licenseLocation);
			}
			public int ErrorCode
			{
				get
				{
					return _errorCode;
				}
			}
			public PowerToolsLicense License
			{
				get
				{
					return _license;
				}
			}
			public Assembly LicenseLocation
			{
				get
				{
					return _licenseLocation;
				}
			}

			/// <summary>
			/// A nested provider whose default product is the owning edition's, so the inherited
			/// lookup checks that edition's license.
			/// </summary>
			private class EditionLicenseProvider : PowerToolsLicenseProvider
			{
				#region Fields (1)

				private QuaveRenLicenseProviderBase.EditionComponent _owner;

				#endregion Fields

				#region Constructors (1)

				public EditionLicenseProvider(QuaveRenLicenseProviderBase.EditionComponent owner)
				{
					_owner = owner;
				}

				#endregion Constructors

				#region Properties (1)

				internal override ProductInfo DefaultProductInfo
				{
					get
					{
						return _owner.ProductInfo;
					}
				}

				#endregion Properties

				#region Methods (2)

				/// <summary>
				/// Both show methods are empty, so no dialog appears during an edition check.
				/// </summary>
				internal override void ShowDesignTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
				{
				}
				internal override void ShowRunTimeLicenseDialog(LicenseUsageMode actualUsageMode, Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
				{
				}

				#endregion Methods
			}
		}

		#endregion class EditionComponent

		#region class EditionException

		/// <summary>
		/// Carries a failed check's error code, product, license and location from the component
		/// constructor back to CheckEdition.
		/// </summary>
		private class EditionException : Exception
		{
			private int _errorCode;
			private ProductInfo _productInfo;
			private PowerToolsLicense _license;
			private Assembly _licenseLocation;

			public EditionException(int errorCode, ProductInfo productInfo, PowerToolsLicense license, Assembly licenseLocation)
			{
				_errorCode = errorCode;
				_productInfo = productInfo;
				_license = license;
				_licenseLocation = licenseLocation;
			}

			public int ErrorCode
			{
				get
				{
					return _errorCode;
				}
			}
			public ProductInfo ProductInfo
			{
				get
				{
					return _productInfo;
				}
			}
			public PowerToolsLicense License
			{
				get
				{
					return _license;
				}
			}
			public Assembly LicenseLocation
			{
				get
				{
					return _licenseLocation;
				}
			}
		}

		#endregion class EditionException

		#region class StandardEditionComponent

		private class StandardEditionComponent : EditionComponent
		{
			#region Constructors (1)

			public StandardEditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
				: base(context, licenseUsageMode)
			{
			}

			#endregion Constructors

			#region Properties (1)

			/// <summary>
			/// A new instance is created on each read; package code 7261 matches the registry value
			/// that selects Standard.
			/// </summary>
			public override ProductInfo ProductInfo
			{
				get
				{
					return new ProductInfo(365, 7261, "6EDA0095-1226-404C-A634-B3FA3311B959");
				}
			}

			#endregion Properties
		}

		#endregion class StandardEditionComponent

		#region class ProfessionalEditionComponent

		private class ProfessionalEditionComponent : EditionComponent
		{
			#region Constructors (1)

			public ProfessionalEditionComponent(LicenseContext context, LicenseUsageMode licenseUsageMode)
				: base(context, licenseUsageMode)
			{
			}

			#endregion Constructors

			#region Properties (1)

			/// <summary>
			/// A new instance is created on each read; package code 7342 matches the registry value
			/// that selects Professional.
			/// </summary>
			public override ProductInfo ProductInfo
			{
				get
				{
					return new ProductInfo(365, 7342, "8290348B-8A91-4C24-B44E-9E9B3847D1FE");
				}
			}

			#endregion Properties
		}

		#endregion class ProfessionalEditionComponent

		#endregion nested types
	}
}
