// Stand-in for the PCS scheduler service's plug-in services: console log, database connection
// strings and [Config] values from a settings file, task parameter conversion, and mail written
// as .eml files to a folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Threading.Tasks;
using PlantControlSystem.Service.DataContracts;

namespace PcsServiceHost
{
    /// <summary>
    /// "Name=Value" lines; '#' starts a comment. Pcs.KEY and Sms.KEY hold the [Config] values of
    /// the two databases; PcsConnectionString, SmsConnectionString, EmailFolder and EmailFrom set
    /// up the host. Saved back when a task sets a config value.
    /// </summary>
    public class Settings
    {
        private readonly string m_strPath;

        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Settings(string strPath)
        {
            m_strPath = strPath;
            if (File.Exists(strPath))
                foreach (string strLine in File.ReadAllLines(strPath).Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#") && l.Contains("=")))
                    Values[strLine.Substring(0, strLine.IndexOf('=')).Trim()] = strLine.Substring(strLine.IndexOf('=') + 1).Trim();
        }

        public string this[string strKey]
        {
            get { return Values.TryGetValue(strKey, out string strValue) ? strValue : null; }
            set
            {
                Values[strKey] = value;
                if (m_strPath != null)
                    File.WriteAllLines(m_strPath, Values.Select(kv => kv.Key + "=" + kv.Value));
            }
        }

        /// <summary>
        /// Converts text to T: enums by name, nullable types by their underlying type, lists from
        /// ',' or ';' separated items, everything else with the invariant culture.
        /// </summary>
        public static T Convert<T>(string strValue, T tDefault)
        {
            if (string.IsNullOrWhiteSpace(strValue))
                return tDefault;
            return (T)Convert(strValue, typeof(T));
        }

        private static object Convert(string strValue, Type tTarget)
        {
            tTarget = Nullable.GetUnderlyingType(tTarget) ?? tTarget;
            if (tTarget.IsEnum)
                return Enum.Parse(tTarget, strValue.Trim(), true);
            if (tTarget.IsGenericType && tTarget.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList lstItems = (IList)Activator.CreateInstance(tTarget);
                foreach (string strItem in strValue.Split(',', ';').Select(s => s.Trim()).Where(s => s.Length > 0))
                    lstItems.Add(Convert(strItem, tTarget.GetGenericArguments()[0]));
                return lstItems;
            }
            return TypeDescriptor.GetConverter(tTarget).ConvertFromString(null, CultureInfo.InvariantCulture, strValue.Trim());
        }
    }

    /// <summary>
    /// What the host hands to a task: each plug-in service by its interface.
    /// </summary>
    public class HostServices : IPluginServiceProvider
    {
        private readonly Dictionary<Type, object> m_dicServices = new Dictionary<Type, object>();

        public Settings Settings { get; }

        public HostServices(Settings sSettings)
        {
            Settings = sSettings;
            FolderEmailService fesEmail = new FolderEmailService(sSettings);
            m_dicServices[typeof(IPluginLoggerService)] = new ConsoleLoggerService();
            m_dicServices[typeof(IPluginDatabaseService)] = new SettingsDatabaseService(sSettings);
            m_dicServices[typeof(IPluginConfigService)] = new SettingsConfigService(sSettings);
            m_dicServices[typeof(IPluginParamsService)] = new ParamsService();
            m_dicServices[typeof(IPluginEmailService)] = fesEmail;
            m_dicServices[typeof(IPluginEmailQueueService)] = fesEmail;
        }

        public object GetService(Type tService) => m_dicServices.TryGetValue(tService, out object objService) ? objService : null;

        public T GetService<T>() => (T)GetService(typeof(T));
    }

    public class ConsoleLoggerService : IPluginLoggerService
    {
        private static void Write(string strLevel, string strMessage) => Console.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {strLevel} {strMessage}");

        public void LogDebug(string strMessage) => Write("DEBUG", strMessage);

        public void LogInfo(string strMessage) => Write("INFO ", strMessage);

        public void LogWarning(string strMessage) => Write("WARN ", strMessage);

        public void LogError(string strMessage) => Write("ERROR", strMessage);

        public void LogError(string strMessage, Exception exException) => Write("ERROR", $"{strMessage}: {exException}");
    }

    public class SettingsDatabaseService : IPluginDatabaseService
    {
        private readonly Settings m_sSettings;

        public SettingsDatabaseService(Settings sSettings) { m_sSettings = sSettings; }

        public string PcsConnectionString => m_sSettings["PcsConnectionString"];

        public string SmsConnectionString => m_sSettings["SmsConnectionString"];
    }

    public class SettingsConfigService : IPluginConfigService
    {
        private readonly Settings m_sSettings;

        public SettingsConfigService(Settings sSettings) { m_sSettings = sSettings; }

        public string get_PcsConfigValue(string strKey) => m_sSettings["Pcs." + strKey];

        public void set_PcsConfigValue(string strKey, string strValue) => m_sSettings["Pcs." + strKey] = strValue;

        public string get_SmsConfigValue(string strKey) => m_sSettings["Sms." + strKey];

        public string this[string strKey] => get_PcsConfigValue(strKey);

        public T GetPcsTypedValue<T>(string strKey, T tDefault = default(T)) => Settings.Convert(get_PcsConfigValue(strKey), tDefault);
    }

    public class ParamsService : IPluginParamsService
    {
        public T GetParam<T>(Dictionary<string, string> dicParameters, string strName, T tDefault) =>
            Settings.Convert(dicParameters != null && dicParameters.TryGetValue(strName, out string strValue) ? strValue : null, tDefault);
    }

    /// <summary>
    /// Writes each message as an .eml file to the EmailFolder setting (default "mail"), with
    /// EmailFrom as the sender when the task sets none.
    /// </summary>
    public class FolderEmailService : IPluginEmailService, IPluginEmailQueueService
    {
        private readonly Settings m_sSettings;

        public FolderEmailService(Settings sSettings) { m_sSettings = sSettings; }

        public string Folder => Path.GetFullPath(m_sSettings["EmailFolder"] ?? "mail");

        public Task Send(MailMessage mmMessage)
        {
            Directory.CreateDirectory(Folder);
            if (mmMessage.From == null)
                mmMessage.From = new MailAddress(m_sSettings["EmailFrom"] ?? "pcs-service@localhost");
            using (SmtpClient scClient = new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = Folder })
                scClient.Send(mmMessage);
            return Task.CompletedTask;
        }
    }
}
