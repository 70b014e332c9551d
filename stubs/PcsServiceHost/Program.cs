// Stand-in for the PCS scheduler service (PlantControlSystem.Service), which is not in the tree:
// loads a plug-in DLL, lists its [ScheduledTask2] tasks and parameters, and runs one task with
// parameters from the command line and the host services below.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using PlantControlSystem.Service.DataContracts;

namespace PcsServiceHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            System.Diagnostics.Trace.Listeners.Add(new System.Diagnostics.TextWriterTraceListener(Console.Out));
            List<string> lstArgs = args.ToList();
            string strSettings = "pcshost.settings";
            int intIndex = lstArgs.IndexOf("--settings");
            if (intIndex >= 0 && intIndex + 1 < lstArgs.Count)
            {
                strSettings = lstArgs[intIndex + 1];
                lstArgs.RemoveRange(intIndex, 2);
            }

            if (lstArgs.Count == 0)
            {
                Console.WriteLine("usage: PcsServiceHost <plugin.dll> [--settings <file>] [<task> [Name=Value ...]]");
                return 2;
            }

            List<Type> lstTasks = Host.FindTasks(Assembly.LoadFrom(Path.GetFullPath(lstArgs[0])));
            if (lstArgs.Count == 1)
            {
                foreach (Type tTask in lstTasks)
                    Console.Write(Host.Describe(tTask));
                return 0;
            }

            Type tRun = lstTasks.FirstOrDefault(t => t.Name == lstArgs[1] || t.FullName == lstArgs[1] || Host.TaskAttribute(t).Name == lstArgs[1]);
            if (tRun == null)
            {
                Console.Error.WriteLine($"No task \"{lstArgs[1]}\" in {lstArgs[0]}");
                return 2;
            }

            Dictionary<string, string> dicParameters = lstArgs.Skip(2).Select(a => a.Split(new[] { '=' }, 2))
                .ToDictionary(a => a[0], a => a.Length > 1 ? a[1] : string.Empty);
            try
            {
                Host.RunAsync(tRun, dicParameters, new HostServices(new Settings(strSettings)), DateTime.Now).GetAwaiter().GetResult();
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"Task {tRun.Name} failed: {ex}");
                return 1;
            }
        }
    }

    /// <summary>
    /// Finds, describes, creates and runs the scheduled tasks of a plug-in assembly.
    /// </summary>
    public static class Host
    {
        public static ScheduledTask2Attribute TaskAttribute(Type tTask) => tTask.GetCustomAttribute<ScheduledTask2Attribute>();

        public static List<Type> FindTasks(Assembly asmPlugin) => asmPlugin.GetTypes()
            .Where(t => !t.IsAbstract && typeof(IScheduledTask2).IsAssignableFrom(t) && TaskAttribute(t) != null)
            .OrderBy(t => t.FullName).ToList();

        public static string Describe(Type tTask)
        {
            ScheduledTask2Attribute staTask = TaskAttribute(tTask);
            string strText = $"{tTask.FullName}: \"{staTask.Name}\"{(staTask.IsAsync ? " (async)" : "")}{Environment.NewLine}";
            foreach (ScheduledTask2ParamAttribute stpParam in tTask.GetCustomAttributes<ScheduledTask2ParamAttribute>())
                strText += $"  {stpParam.Name} ({stpParam.Type.Name}{(stpParam.IsRequired ? ", required" : "")}): {stpParam.Description}{Environment.NewLine}";
            return strText;
        }

        /// <summary>
        /// Creates the task through its widest constructor whose parameters the host services
        /// supply (none for most tasks), and runs it.
        /// </summary>
        public static Task RunAsync(Type tTask, Dictionary<string, string> dicParameters, HostServices hsServices, DateTime dtmTrigger)
        {
            ConstructorInfo ciCreate = tTask.GetConstructors()
                .Where(c => c.GetParameters().All(p => hsServices.GetService(p.ParameterType) != null))
                .OrderByDescending(c => c.GetParameters().Length).First();
            IScheduledTask2 stTask = (IScheduledTask2)ciCreate.Invoke(ciCreate.GetParameters().Select(p => hsServices.GetService(p.ParameterType)).ToArray());
            return stTask.RunTaskAsync(dtmTrigger, dicParameters, hsServices);
        }
    }
}
