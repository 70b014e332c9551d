namespace DataDynamics.QuaveRen
{
	using System.Diagnostics;
	using System.Globalization;

	/// <summary>
	/// Trace output of one area, switched by the level of a <see cref="TraceSwitch"/> of that name
	/// (set in the application's configuration file, system.diagnostics/switches).
	/// </summary>
	internal sealed class TraceHelper
	{
		/// <summary>The font lookup and embedding of the PDF export.</summary>
		public static readonly TraceHelper PdfFonts = new TraceHelper("PdfFonts", "Fonts of the PDF export");

		private readonly TraceSwitch _switch;

		private TraceHelper(string name, string description)
		{
			_switch = new TraceSwitch(name, description);
		}

		public bool TraceInfo => _switch.TraceInfo;
		public bool TraceVerbose => _switch.TraceVerbose;
		public bool TraceWarning => _switch.TraceWarning;

		public void Error(string format, params object[] args)
		{
			if (_switch.TraceError)
				Trace.WriteLine(Format(format, args), _switch.DisplayName);
		}

		public void Warning(string format, params object[] args)
		{
			if (_switch.TraceWarning)
				Trace.WriteLine(Format(format, args), _switch.DisplayName);
		}

		public void Info(string format, params object[] args)
		{
			if (_switch.TraceInfo)
				Trace.WriteLine(Format(format, args), _switch.DisplayName);
		}

		public void Verbose(string format, params object[] args)
		{
			if (_switch.TraceVerbose)
				Trace.WriteLine(Format(format, args), _switch.DisplayName);
		}

		/// <summary>Written whatever the level.</summary>
		public void WriteLine(string format, params object[] args)
		{
			Trace.WriteLine(Format(format, args), _switch.DisplayName);
		}

		public void Indent()
		{
			Trace.Indent();
		}

		public void Unindent()
		{
			Trace.Unindent();
		}

		private static string Format(string format, object[] args)
		{
			return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
		}
	}
}
