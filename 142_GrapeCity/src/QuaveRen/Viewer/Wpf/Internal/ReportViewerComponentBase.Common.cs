/*
 * Answers the license provider's about-box request by showing the common about dialog.
 */
using QuaveRen = GrapeCity.QuaveRen;

namespace GrapeCity.QuaveRen.Viewer.Wpf.Internal
{
	using System;
	using System.Windows;
	using Common;

	internal abstract class AboutBoxViewerBase: LicenseProviderBase
	{
		/// <summary>
		/// Any component type gets the same dialog, since the argument is not read.
		/// </summary>
		internal override void ShowAboutBox(Type componentType)
		{
			AboutDialog.Show();
		}
	}
}
