/*
 * Runs appcmd.exe with /xml and /config:* and returns the root of its XML reply, raising an
 * exception when the reply is empty or contains an ERROR element. Derived classes call
 * ExecuteCommand with the verb and object constants below. They can set the shared static logger
 * to see the arguments and the raw output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace Custom
{
    public abstract class AppCmdHost
    {
        /// <summary>
        /// For example, this resolves to C:\Windows\System32\inetsrv\appcmd.exe.
        /// </summary>
        protected static readonly string Appcmd = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "inetsrv\\appcmd.exe");

        protected static class Command
        {
            public const string List = "LIST";
            public const string Set = "SET";
            public const string Add = "ADD";
            public const string Delete = "DELETE";
        }

        protected static class Item
        {
            public const string Site = "SITE";
            public const string Application = "APP";
            public const string ApplicationPool = "APPPOOL";
        }

        /// <summary>
        /// All derived classes share this logger, and when it is null, Log drops messages.
        /// </summary>
        protected static Action<string> _logger;

        protected static XElement ExecuteCommand(string command, string item, params string[] args)
        {
            // For example, Command.List, Item.Site and 'MySite' give '/xml /config:* LIST SITE
            // MySite'. Args are joined with single spaces, so a value containing spaces has to
            // arrive already quoted.
            string fullParams = string.Format("/xml /config:* {0} {1} {2}", command, item, string.Join(" ", args));
            Log("APPCMD arguments: {0}\n", fullParams);
            var startInfo = new ProcessStartInfo(Appcmd, fullParams)
            {
                RedirectStandardOutput = true,
                UseShellExecute = false,
                CreateNoWindow = true,
                StandardOutputEncoding = Encoding.UTF8
            };

            var process = new Process { StartInfo = startInfo };
            process.Start();
            // Output is read to the end before WaitForExit, so the child cannot stall on a full
            // stdout pipe while this method waits.
            string appcmdResponse = process.StandardOutput.ReadToEnd();
            Log("APPCMD output: {0}\n", appcmdResponse);

            XDocument doc;
            using (var reader = new StringReader(appcmdResponse))
            {
                // Output that is not well-formed XML makes XDocument.Load throw before the exit
                // wait.
                doc = XDocument.Load(reader);
            }

            process.WaitForExit();
            
            XElement root = doc.Root;
            if(root == null) throw new Exception("APPCMD error: empty output.");
            // The message attribute of the ERROR element becomes the exception text.
            XElement error = root.Element("ERROR");
            if (error != null)
            {
                var value = error.Attribute("message");
                if(value == null)
                    throw new Exception("APPCMD error: expected error message not found");
                throw new Exception("APPCMD error: " + value.Value);
            }

            return root;
        }

        private static void Log(string format, params string[] args)
        {
            if (_logger == null) return;
            _logger(string.Format(format, args));
        }
    }
}
