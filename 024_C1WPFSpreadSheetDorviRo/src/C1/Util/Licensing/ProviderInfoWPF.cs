using System.ComponentModel;
using System.Windows;

namespace C1.Util.Licensing
{
    /// <summary>
    /// The ProviderInfoWPF class tries to secure the licensing information even further then the
    /// ProviderInfo class does.
    /// </summary>
    internal static class ProviderInfoWPF
    {

#region static members (shared by all control instances)

		// static flags to speed up reads (shared caches)
		static bool _isLicensed = false;

		/// <summary>
		/// Validates a provider type using all available licensing technologies.
		/// </summary>
		/// <param name="type">Provider type.</param>
		/// <param name="instance">Instance of the object whose license information is being validated.</param>
		internal static LicenseInfo Validate(System.Type type, FrameworkElement instance)
		{
			// This overload always includes the current and parent domain hashes in the check.
			return Validate(type, instance, true);
		}
		/// <summary>
		/// Validates a provider type using all available licensing technologies.
		/// </summary>
		/// <param name="type">Provider type.</param>
		/// <param name="instance">Instance of the object whose license information is being validated.</param>
		/// <param name="testDomain">Whether hashes of current and parent domains should be considered in the validation process.</param>
		internal static LicenseInfo Validate(System.Type type, FrameworkElement instance, bool testDomain)
		{
			// The result is ORed into the shared flag below, so one valid check licenses every
			// later instance in the process.
			LicenseInfo licInfo = ProviderInfo.Validate(type, instance, false, testDomain);

			// secure the licensing even better
			// use that to enforce licensing
			// use _isLicensed to keep the license from being removed
			// by technically savvy dummies
			_isLicensed |= licInfo.IsValid;

			// check once per loaded instance until the instance is loaded at least once
			instance.Loaded += delegate
			{
				// The shared flag is set before the reminder is shown. So at most one reminder
				// appears per process, from the first loaded instance that sees it unset. The
				// handler is never removed and re-checks on every Loaded.
				if (!_isLicensed)
				{
					// secure the licensing even better
					// use that to enforce licensing
					_isLicensed = true;
					// Nag if necessary
					var isInDesignMode = DesignerProperties.GetIsInDesignMode(instance);
					// The design-mode state of this instance is passed through to the reminder.
					ProviderInfo.Nag(type, licInfo, isInDesignMode);
				}
			};

			// return validation info
			return licInfo;
		}

#endregion
	}
}
