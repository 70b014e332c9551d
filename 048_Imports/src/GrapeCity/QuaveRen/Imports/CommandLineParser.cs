/*
 * Turns the program's argument array into a ConversionParameters object. GetKeyValue splits each
 * argument into a key and value, and ParseCommandLine copies the known keys into fields. An empty
 * array, a leading -h, a parse exception or a missing -in, -out or -format key yields an object
 * with only Help set.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Imports
{
	internal class CommandLineParser
	{
		#region Private Fields
		private const string HelpKey = "-h";
		private const string InKey = "-in";
		private const string OutKey = "-out";
		private const string LogKey = "-log";
		private const string FormatKey = "-format";
		private const string ConnectionKey = "-connection";
		private const string DataSourceKey = "-datasource";
		// ":"
		private const string KeySeparator = ":";
		#endregion
		/// <summary>
		/// Parses a command line string into the ConversionParameters object
		/// </summary>
		public static ConversionParameters ParseCommandLine(string[] args)
		{
			// Only the first argument is checked for -h; "-h" appearing later goes through normal
			// parsing.
			if (args.Length == 0 || args[0] == HelpKey)
				return new ConversionParameters() { Help = true };

			try
			{
				// Key lookups below are case-sensitive, so "-IN:x" does not satisfy the -in
				// requirement.
				var arg = GetKeyValue(args);
				if (arg.ContainsKey(InKey)
					&& arg.ContainsKey(OutKey)
					&& arg.ContainsKey(FormatKey))
				{
					var ret = new ConversionParameters()
					{
						InPath = arg[InKey],
						OutPath = arg[OutKey],
						OutFormat = arg[FormatKey],
						Help = false
					};

					if (arg.ContainsKey(LogKey))
						ret.LogFile = arg[LogKey];

					if (arg.ContainsKey(ConnectionKey))
						ret.ConnectionString = arg[ConnectionKey];

					if (arg.ContainsKey(DataSourceKey))
						ret.DataSource = arg[DataSourceKey];

					return ret;
				}

			}
			catch (Exception)
			{
				// GetKeyValue throws on an argument without a colon or on a repeated key
				// (Dictionary.Add), and both cases end here as a help request.
				return new ConversionParameters() { Help = true };
			}

			return new ConversionParameters() { Help = true };
		}

		/// <summary>
		/// Splits the command line arguments into key/value pairs
		/// </summary>
		private static IDictionary<string, string> GetKeyValue(string[] args)
		{
			var list = new Queue<string>(args);
			var dict = new Dictionary<string, string>();
			while (list.Count > 0)
			{
				string value;
				string arg = list.Dequeue();

				int index = arg.IndexOf(KeySeparator);
				// A trailing colon means the value is the next argument, e.g. "-in:" "a.rpt" gives
				// -in = a.rpt. If that is the last argument, the key is dropped. Without a colon,
				// index is -1, and Substring below throws.
				if (index == arg.Length - 1) // key: value
				{
					if (list.Count == 0)
						break;

					value = list.Dequeue();
				}
				else // key:value
				{
					// The split is at the first colon only, so "-in:C:\r.rpt" keeps "C:\r.rpt"
					// whole as the value.
					value = arg.Remove(0, index + 1);
				}

				dict.Add(arg.Substring(0, index), value);
			}

			return dict;
		}
	}
}
