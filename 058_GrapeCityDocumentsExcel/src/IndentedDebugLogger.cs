/*
 * Writes debug-level log lines indented two spaces per nesting level. Enter logs a name and
 * deepens the indent, Exit lowers it and logs "End" plus the name, and Log writes a value at the
 * current depth. Calls must pair Enter with Exit, because every Exit lowers the indent. One shared
 * instance reuses a single StringBuilder.
 */
using System.Text;
using Microsoft.Extensions.Logging;

namespace GrapeCity.Documents.Excel
{
    internal class IndentedDebugLogger
    {
        public static readonly IndentedDebugLogger Instance = new IndentedDebugLogger();

        private static readonly ILogger logger = LogHelper.GetLogger<IndentedDebugLogger>();

        private readonly StringBuilder builder = new StringBuilder();

        private volatile int indent = 0;

        void Write(string message)
        {
            string msg;
            if (indent > 0)
            {
                builder.Clear();
                // With indent 3 the message gets six leading spaces.
                for (int i = 0; i < indent; i++)
                    builder.Append(' ', 2);
                builder.Append(message);
                msg = builder.ToString();
            }
            else
            {
                msg = message;
            }
            logger.LogDebug(msg);
        }

        public void Enter([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            Write(name);
            indent++;
        }

        public void Log(object value)
        {
            Write(System.Convert.ToString(value));
        }

        public void Exit([System.Runtime.CompilerServices.CallerMemberName] string name = null)
        {
            indent--;
            Write("End " + name);
        }
    }
}
