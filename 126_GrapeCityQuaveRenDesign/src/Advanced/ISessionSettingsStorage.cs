/*
 * Persists SessionSettings: Save writes them, and Load fills the instance passed in.
 */
namespace GrapeCity.QuaveRen.Design.Advanced
{
	public interface ISessionSettingsStorage
	{
		void Save(SessionSettings settings);

		void Load(SessionSettings settings);
	}
}
