using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Base class to hold and parse a collection of custom external references for the script.
	/// </summary>
	public abstract class ScriptReferences
	{
		private readonly IList<string> _namespaces;

		/// <summary>
		/// List of default namespaces to be added in script foregrounds.
		/// </summary>
		[Browsable(false)]
		public abstract IList<string> DefaultNamespaces { get; }

		/// <summary>
		/// Constructor. Initializes an empty list of custom namespaces.
		/// </summary>
		protected ScriptReferences()
		{
			_namespaces = new List<string>();
		}

		/// <summary>
		/// Creates instance of references based on language.
		/// </summary>
		/// <param name="language">String from SectionReport.Script.Language property.</param>
		/// <returns>CSharpReferences or VbReferences.</returns>
		internal static ScriptReferences Create(string language)
		{
			switch (language)
			{
				case "C#":
					return new CSharpReferences();
				case "VB.NET":
					return new VbReferences();
				default:
					throw new ArgumentOutOfRangeException("language");
			}
		}

		/// <summary>
		/// Enumerates all namespaces defined by user.
		/// </summary>
		[Browsable(false)]
		internal IList<string> CustomNamespaces { get { return new ReadOnlyCollection<string>(_namespaces); } }

		/// <summary>
		/// Adds one namespace into the set of script .
		/// </summary>
		/// <param name="ns">Argument is required.</param>
		/// <exception cref="ArgumentNullException"><c>null</c> or empty string was passed as an argument.</exception>
		internal int Add(string ns)
		{
			if (string.IsNullOrEmpty(ns))
			{
				throw new ArgumentNullException("ns");
			}
			if (!_namespaces.Contains(ns))
				_namespaces.Add(ns);
			return _namespaces.IndexOf(ns);
		}

		/// <summary>
		/// Adds a range of namespaces into the set of references.
		/// </summary>
		/// <param name="namespaces">Argument is required.</param>
		/// <exception cref="ArgumentNullException"><c>null</c> was passed as an argument.</exception>
		internal void AddRange(string[] namespaces)
		{
			if (namespaces == null)
			{
				throw new ArgumentNullException("namespaces");
			}
			foreach (string ns in namespaces)
			{
				Add(ns);
			}
		}

		/// <summary>
		/// Removes all namespaces from the collection.
		/// </summary>
		internal void Clear()
		{
			_namespaces.Clear();
		}

		/// <summary>
		/// Removes a namespace from the collection.
		/// </summary>
		/// <param name="nameSpace">Argument is required.</param>
		/// <exception cref="ArgumentException"><c>null</c> or empty string was passed as an argument or doesn't exist in the collection.</exception>
		internal void Remove(string nameSpace)
		{
			if (string.IsNullOrEmpty(nameSpace))
			{
				throw new ArgumentException("input string is  null or empty");
			}
			_namespaces.Remove(nameSpace);
		}


		/// <summary>
		/// Removes a namespace from the collection.
		/// </summary>
		/// <param name="index">Argument is required.</param>
		/// <exception cref="IndexOutOfRangeException">Index is less than 0 or >= collection count.</exception>
		internal void RemoveAt(int index)
		{
			if (index < 0 || index >= _namespaces.Count)
			{
				throw new IndexOutOfRangeException("Index is is either < 0 or >= the collection count");
			}
			_namespaces.RemoveAt(index);
		}


		/// <summary>
		/// Gets count of user defined namespaces.
		/// </summary>
		internal int Count { get { return _namespaces.Count; } }

		/// <summary>
		/// Gets namespace from collection.
		/// </summary>
		/// <param name="index">The index of namespace.</param>
		/// <returns>String representing the namespace.</returns>
		/// <exception cref="IndexOutOfRangeException">Index is less than 0 or >= collection count.</exception>
		internal string this[int index]
		{
			get
			{
				if (index < 0 || index >= _namespaces.Count)
				{
					throw new IndexOutOfRangeException("Index is is either < 0 or >= the collection count");
				}
				return _namespaces[index];
			}
		}
		/// <summary>
		/// Concats all namespaces with separator "\r\n".
		/// </summary>
		/// <returns>String represents the collection of namespaces, separated by "\r\n".</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			foreach (string s in _namespaces)
			{
				sb.Append(s + "\\r\\n");
			}
			return sb.ToString();
		}

		/// <summary>
		/// Parses script and extracts using statements to namespaces.
		/// </summary>
		/// <param name="script">Script containing using statements and code.</param>
		/// <param name="namespaces">Collection into which namespaces from using statements will be added.</param>
		/// <returns>The changed script. All the using statements are commented out.</returns>
		internal abstract string Parse(string script, out StringCollection namespaces);
	}

	internal sealed class CSharpReferences : ScriptReferences
	{
		private const string USING = "using ";
		public override IList<string> DefaultNamespaces
		{
			get
			{
				return new[] { "System", "System.Drawing", "System.Diagnostics", "System.Data", "System.Collections", "System.Collections.Generic" };
			}
		}

		internal override string Parse(string script, out StringCollection namespaces)
		{
			namespaces = new StringCollection();
			if (string.IsNullOrEmpty(script)) { return script; }
			StringBuilder sb = new StringBuilder();
			using (TextReader tr = new StringReader(script))
			{
				string line;
				bool first = true;
				while ((line = tr.ReadLine()) != null)
				{
					if (!first)
					{
						sb.AppendLine();
					}
					else
					{
						first = false;
					}
					string original = line;
					line = line.Trim();
					if (line.StartsWith("//"))
					{
						sb.Append(original);
						continue;
					}
					bool isUsingStatement = line.StartsWith(USING);
					int commentEom = line.IndexOf("//");
					if (commentEom == -1)
					{
						isUsingStatement = isUsingStatement && line.EndsWith(";");
					}
					else
					{
						line = line.Substring(0, commentEom);
						line = line.Trim();
						isUsingStatement = isUsingStatement && line.EndsWith(";");
					}
					if (isUsingStatement)
					{
						line = line.Substring(USING.Length, line.Length - USING.Length - 1);
						line = line.Trim();
						if (!namespaces.Contains(line))
							namespaces.Add(line);
						sb.Append("//");
					}
					sb.Append(original);
				}
			}

			return sb.ToString();
		}
	}

	internal sealed class VbReferences : ScriptReferences
	{
		const string IMPORT = "Imports ";
		public override IList<string> DefaultNamespaces
		{
			get
			{
				return new[]
					{
						"Microsoft.VisualBasic.Strings",
						"Microsoft.VisualBasic.Information",
						"Microsoft.VisualBasic.Interaction",
						"Microsoft.VisualBasic.VBMath",
						"Microsoft.VisualBasic.Financial",
						"Microsoft.VisualBasic.Conversion",
						"Microsoft.VisualBasic.ControlChars",
						"Microsoft.VisualBasic.Constants",
						"Microsoft.VisualBasic.DateAndTime",
						"Microsoft.VisualBasic.Globals",
						"System",
						"System.Drawing",
						"System.Diagnostics",
						"System.Data",
						"System.Collections",
						"System.Collections.Generic",
					};
			}
		}

		internal override string Parse(string script, out StringCollection namespaces)
		{
			namespaces = new StringCollection();
			if (string.IsNullOrEmpty(script)) { return script; }
			StringBuilder sb = new StringBuilder();
			using (TextReader tr = new StringReader(script))
			{
				string line;
				bool first = true;
				while ((line = tr.ReadLine()) != null)
				{
					if (!first)
					{
						sb.AppendLine();
					}
					else
					{
						first = false;
					}
					string original = line;
					line = line.Trim();
					if (line.StartsWith("'"))
					{
						sb.Append(original);
						continue;
					}
					bool isUsingStatement = line.StartsWith(IMPORT, StringComparison.InvariantCultureIgnoreCase);
					int commentEom = line.IndexOf("'");
					if (commentEom != -1)
					{
						line = line.Substring(0, commentEom);
					}
					if (isUsingStatement)
					{
						line = line.Substring(IMPORT.Length);
						line = line.Trim();
						if (!namespaces.Contains(line))
							namespaces.Add(line);
						sb.Append("'");
					}
					sb.Append(original);
				}
			}

			return sb.ToString();
		}
	}
}
