/*
 * Exposes a ChartElementData and a LegendEntry through two holders that are created on first
 * assignment. Reading before any assignment returns null, and assigning null still creates the
 * holder.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ChartElementWrapper
{
	private SettingsHolder settings;

	private OptionsHolder options;

	public ChartElementData Element
	{
		get
		{
			return settings?.Settings;
		}
		set
		{
			if (settings == null)
			{
				settings = new SettingsHolder();
			}
			settings.Settings = value;
		}
	}

	public LegendEntry ElementExtension
	{
		get
		{
			return options?.Options;
		}
		set
		{
			if (options == null)
			{
				options = new OptionsHolder();
			}
			options.Options = value;
		}
	}
}
