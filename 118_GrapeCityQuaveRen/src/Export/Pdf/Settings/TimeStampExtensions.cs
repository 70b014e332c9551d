using System.Collections.Specialized;
using GrapeCity.Documents.Pdf;

namespace GrapeCity.QuaveRen.Export.Pdf.Settings
{
	/// <summary>
	/// Provides TimeStamp Settings of Pdf to export in diffrent formats.
	/// </summary>
	public static class TimeStampExtensions
	{
		/// <summary>
		/// Gets the specified settings from NameValueCollection object as TimeStampQualitySettings object.
		/// </summary>
		/// <param name="settings">source of settings</param>
		/// <returns>TimeStampQualitySettings object</returns>
		public static TimeStamp GetTimeStampSettings(this NameValueCollection settings)
		{
			if (!string.IsNullOrEmpty(settings["SignatureTimeStamp"]))
			{
				return new TimeStamp(settings["SignatureTimeStamp"], settings["SignatureTimeStampUser"], settings["SignatureTimeStampPassword"], (GrapeCity.Documents.Pdf.Security.OID)null);
			}
			return null;
		}

		/// <summary>
		/// Update stamp by settings.
		/// </summary>
		/// <param name="collection">Source of settings.</param>
		/// <param name="settings">Stamp settings.</param>
		public static void UpdateSettings(this NameValueCollection collection, TimeStamp settings)
		{
			if (collection == null || settings == null)
			{
				return;
			}

			collection["SignatureTimeStamp"] = settings.ServerUrl;
			collection["SignatureTimeStampUser"] = settings.UserName;
			collection["SignatureTimeStampPassword"] = settings.Password;
		}
	}
}
