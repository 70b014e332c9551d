// Stand-in for the report server's self-diagnosis (QuaveRen.Server.Remoting.Diagnostics): the
// service that runs the diagnostic fixtures' test methods and gathers what they record, the
// recording calls the fixtures make (DiagAssert), the common machine checks (EnvironmentFixture)
// and the WCF channel factory through which the server asks its other services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Xml.Linq;

namespace QuaveRen.Server.Remoting
{
    public static class ServiceChannelFactory<TChannel> where TChannel : IClientChannel
    {
        /// <summary>A channel to the client endpoint of that name in the configuration.</summary>
        public static TChannel Create(string endpointName) => new ChannelFactory<TChannel>(endpointName).CreateChannel();
    }
}

namespace QuaveRen.Server.Remoting.Diagnostics
{
    public enum Categories { Diagnostics, Environment, Installer, Security, Site, Smtp, WindowsServices }

    /// <summary>No: nothing wrong (healthy); Yes and Information: a fact; Warning and Error: a fault.</summary>
    public enum DiagnosticTestStatus { No, Yes, Unknown, Warning, Error, Information = Yes }

    /// <summary>Marks a fixture method the diagnostic service runs; with AreParametersRequired its parameters are filled by name.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DiagnosticTestAttribute : Attribute
    {
        Categories? _category;

        public Categories Category
        {
            get => _category ?? default(Categories);
            set => _category = value;
        }

        public bool HasCategory => _category.HasValue;

        public bool AreParametersRequired { get; set; }
    }

    /// <summary>A message by its key in the diagnostic messages, with the values it is formatted with.</summary>
    public sealed class DiagMessage
    {
        public DiagMessage(string messageKey, params object[] data)
        {
            MessageKey = messageKey;
            Data = data ?? new object[0];
        }

        public string MessageKey { get; }
        public object[] Data { get; }

        public static DiagMessage Create(string messageKey, params object[] data) => new DiagMessage(messageKey, data);
    }

    public sealed class Detail
    {
        public Detail(DiagMessage information, Exception exception = null)
        {
            Information = new[] { information };
            Exception = exception;
        }

        public DiagMessage[] Information { get; }
        public Exception Exception { get; }
    }

    public abstract class DiagnosticItem { }

    public sealed class DiagnosticTest : DiagnosticItem
    {
        public DiagnosticTest(DiagnosticTestStatus status, DiagMessage description, Detail detail, string helpCode = null)
        {
            Status = status;
            Description = description;
            Detail = detail;
            HelpCode = helpCode;
        }

        public DiagnosticTestStatus Status { get; }
        public DiagMessage Description { get; }
        public Detail Detail { get; }
        public string HelpCode { get; }
    }

    public sealed class DiagnosticCategory : DiagnosticItem
    {
        public DiagnosticCategory(DiagMessage name, DiagnosticItem[] items)
        {
            Name = name;
            Items = items;
        }

        public DiagMessage Name { get; }
        public DiagnosticItem[] Items { get; }
    }

    public sealed class DiagnosticResult
    {
        public DiagnosticItem[] Items { get; set; }
    }

    [ServiceContract]
    public interface IDiagnosticService
    {
        /// <summary>Runs the tests of the categories named (all when null) with the parameters given.</summary>
        [OperationContract]
        DiagnosticResult Diagnose(string[] categories, IDictionary<string, string> parameters);
    }

    public interface IDiagnosticServiceChannel : IDiagnosticService, IClientChannel { }

    /// <summary>The fixture classes whose tests the service runs.</summary>
    public sealed class ConfigurationProvider
    {
        public ConfigurationProvider(Type[] fixtures)
        {
            Fixtures = fixtures;
        }

        public Type[] Fixtures { get; }
    }

    /// <summary>
    /// Runs each [DiagnosticTest] method of the fixtures; what a method records goes under its
    /// category (at the top when it has none). A string parameter takes the parameter of its name,
    /// an IDictionary the parameters, any other the service of its type.
    /// </summary>
    public sealed class DiagnosticService : IDiagnosticService
    {
        readonly ConfigurationProvider _configuration;
        readonly QuaveRen.Server.Servicing.IServiceProvider _services;

        public DiagnosticService(ConfigurationProvider configuration, QuaveRen.Server.Servicing.IServiceProvider services)
        {
            _configuration = configuration;
            _services = services;
        }

        public DiagnosticResult Diagnose(string[] categories, IDictionary<string, string> parameters)
        {
            var top = new List<DiagnosticItem>();
            var byCategory = new Dictionary<Categories, List<DiagnosticItem>>();
            foreach (var fixture in _configuration.Fixtures)
            {
                foreach (var method in fixture.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                {
                    var test = method.GetCustomAttribute<DiagnosticTestAttribute>();
                    if (test == null || (categories != null && test.HasCategory && !categories.Contains(test.Category.ToString())))
                        continue;
                    var items = test.HasCategory ? byCategory.TryGetValue(test.Category, out var list) ? list : byCategory[test.Category] = new List<DiagnosticItem>() : top;
                    items.AddRange(DiagAssert.Collect(() => method.Invoke(Activator.CreateInstance(fixture, true), Bind(method, test, parameters)), method.Name));
                }
            }
            return new DiagnosticResult { Items = top.Concat(byCategory.Select(c => new DiagnosticCategory(DiagMessage.Create(c.Key.ToString()), c.Value.ToArray()))).ToArray() };
        }

        object[] Bind(MethodInfo method, DiagnosticTestAttribute test, IDictionary<string, string> parameters)
        {
            if (!test.AreParametersRequired)
                return null;
            return method.GetParameters().Select(p =>
                p.ParameterType == typeof(string) ? parameters.Get(p.Name) :
                p.ParameterType.IsAssignableFrom(typeof(Dictionary<string, string>)) ? (object)parameters :
                typeof(QuaveRen.Server.Servicing.IServiceProvider).GetMethod("Get").MakeGenericMethod(p.ParameterType).Invoke(_services, null)).ToArray();
        }
    }

    /// <summary>What the diagnostic fixtures record, kept per thread while a test method runs.</summary>
    public static class DiagAssert
    {
        [ThreadStatic] static List<DiagnosticItem> _items;
        [ThreadStatic] static Scope _scope;

        internal static DiagnosticItem[] Collect(Action test, string name)
        {
            var outer = _items;
            _items = new List<DiagnosticItem>();
            try
            {
                test();
            }
            catch (TargetInvocationException e)
            {
                Add(DiagnosticTestStatus.Error, DiagMessage.Create("Diag_ExecutingFixtureMethodError", name), new Detail(DiagMessage.Create(e.InnerException.Message), e.InnerException), null);
            }
            var items = _items.ToArray();
            _items = outer;
            return items;
        }

        static void Add(DiagnosticTestStatus status, DiagMessage message, Detail detail, string helpCode)
        {
            if (_items != null)
                _items.Add(new DiagnosticTest(status, message, detail, helpCode));
        }

        static Detail DetailOf(DiagMessage information, Exception exception = null) => information == null ? null : new Detail(information, exception);

        public static void Information(DiagMessage message, DiagMessage information = null, string helpCode = null) => Add(DiagnosticTestStatus.Information, message, DetailOf(information), helpCode);

        public static void Warning(DiagMessage message, DiagMessage information = null, string helpCode = null) => Add(DiagnosticTestStatus.Warning, message, DetailOf(information), helpCode);

        public static void Populate(IEnumerable<DiagnosticItem> items) => _items?.AddRange(items);

        /// <summary>A check made of the RecordThat calls inside it; recorded healthy when none of them fails.</summary>
        public static IDisposable Record(DiagMessage message, DiagMessage information) => _scope = new Scope(message, information, _scope);

        public static void RecordThat(bool condition, DiagMessage message, DiagMessage information, string helpCode = null) => RecordThat(() => condition, message, information, helpCode);

        public static void RecordThat(Action action, DiagMessage message, DiagMessage information, string helpCode = null) => RecordThat(() => { action(); return true; }, message, information, helpCode);

        /// <summary>Records an error when the check returns false or throws.</summary>
        public static void RecordThat(Func<bool> check, DiagMessage message, DiagMessage information, string helpCode = null)
        {
            Exception error = null;
            bool passed;
            try
            {
                passed = check();
            }
            catch (Exception e)
            {
                passed = false;
                error = e;
            }
            if (passed)
                return;
            if (_scope != null)
                _scope.Failed = true;
            Add(DiagnosticTestStatus.Error, message, DetailOf(information ?? DiagMessage.Create(""), error), helpCode);
        }

        sealed class Scope : IDisposable
        {
            readonly DiagMessage _message;
            readonly DiagMessage _information;
            readonly Scope _outer;

            public Scope(DiagMessage message, DiagMessage information, Scope outer)
            {
                _message = message;
                _information = information;
                _outer = outer;
            }

            public bool Failed { get; set; }

            public void Dispose()
            {
                _scope = _outer;
                if (Failed && _outer != null)
                    _outer.Failed = true;
                if (!Failed)
                    Add(DiagnosticTestStatus.No, _message, DetailOf(_information), null);
            }
        }
    }

    /// <summary>The checks of the machine, process and files that each of the server's parts makes.</summary>
    public static class EnvironmentFixture
    {
        /// <summary>Whether the Windows services can be read here.</summary>
        public static bool IsServer => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static void RuntimeInformation()
        {
            DiagAssert.Information(DiagMessage.Create("RuntimeInfo", Environment.Version));
            DiagAssert.Information(DiagMessage.Create("OSInfo", Environment.OSVersion));
            DiagAssert.Information(DiagMessage.Create("SystemType", Environment.Is64BitOperatingSystem ? "x64" : "x86"));
        }

        public static void DiagnoseEnvironment()
        {
            DiagAssert.Information(DiagMessage.Create("ComputerName", Environment.MachineName));
            DiagAssert.Information(DiagMessage.Create("ProcessorInfo", Environment.ProcessorCount));
            DiagAssert.Information(DiagMessage.Create("MemoryInfo", Environment.WorkingSet));
        }

        public static void CurrentUser(string descriptionKey, string informationKey)
        {
            DiagAssert.Information(DiagMessage.Create(descriptionKey, Environment.UserDomainName + "\\" + Environment.UserName), DiagMessage.Create(informationKey));
        }

        /// <summary>Names each log file found in the folders.</summary>
        public static void GatherLogInformation(string descriptionKey, string[] locations)
        {
            foreach (var location in locations.Where(Directory.Exists))
                foreach (var log in Directory.GetFiles(location, "*.log", SearchOption.AllDirectories))
                    DiagAssert.Information(DiagMessage.Create(descriptionKey, log));
        }

        /// <summary>Checks that the configuration file is there and is well-formed XML.</summary>
        public static void TestConfig(FileInfo file)
        {
            if (!file.Exists)
            {
                DiagAssert.Warning(DiagMessage.Create("ConfigurationFileNotFound", file.FullName), DiagMessage.Create("ConfigurationFileNotFoundDetails"));
                return;
            }
            try
            {
                XDocument.Load(file.FullName);
                DiagAssert.Information(DiagMessage.Create("ConfigurationFileFound", file.FullName));
            }
            catch (Exception e)
            {
                DiagAssert.Warning(DiagMessage.Create("ConfigurationFileBroken", file.FullName, e.Message), DiagMessage.Create("ConfigurationFileBrokenDetails"));
            }
        }

        public static void DiagnoseWindowsServicesEnvironment()
        {
            DiagAssert.Information(DiagMessage.Create("ServiceLocation", AppDomain.CurrentDomain.BaseDirectory));
            DiagAssert.Information(DiagMessage.Create("ServiceUser", Environment.UserName));
        }
    }
}
