namespace PlantControlSystem.Service.DataContracts
{
    /// <summary>
    /// Values of the PCS and SMS [Config] tables, by key. The get_/set_ pairs are the indexed
    /// properties PcsConfigValue(key) and SmsConfigValue(key) as C# callers see them.
    /// </summary>
    public interface IPluginConfigService
    {
        string get_PcsConfigValue(string strKey);

        void set_PcsConfigValue(string strKey, string strValue);

        string get_SmsConfigValue(string strKey);

        /// <summary>
        /// The PCS value of the key (the default indexed property), as get_PcsConfigValue.
        /// </summary>
        string this[string strKey] { get; }

        /// <summary>
        /// The PCS value converted to T, or tDefault when the key is missing or empty.
        /// </summary>
        T GetPcsTypedValue<T>(string strKey, T tDefault = default(T));
    }
}
