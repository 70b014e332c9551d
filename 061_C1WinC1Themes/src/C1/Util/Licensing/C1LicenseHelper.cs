/*
 * Defines two assembly attributes: one carrying a product code and identifier pair, and one
 * listing caller patterns. IsAllowedAssembly walks the current call stack and returns true when a
 * frame belongs to an assembly that is neither this one nor signed with its key, and whose full
 * name matches a listed pattern.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace C1.Util.Licensing
{
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	internal sealed class C1ProductInfoAttribute : Attribute
	{
		private string _productCode;
		private string _productGUID;

		public C1ProductInfoAttribute(string productCode, string productGUID)
		{
			_productCode = productCode;
			_productGUID = productGUID;
		}

		public string ProductCode
		{
			get
			{
				return _productCode;
			}
		}

		public string ProductGUID
		{
			get
			{
				return _productGUID;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, Inherited = false, AllowMultiple = true)]
	internal sealed class C1AllowedCallerAttribute : Attribute
	{
		/// <summary>
		/// Patterns from every attribute instance, filled on first use; the constructor parameter
		/// of the same name is a different variable.
		/// </summary>
		private static string[] tokens;

		public C1AllowedCallerAttribute(params string[] tokens)
		{
			AllowedAssemblies = tokens;
		}

		private string[] AllowedAssemblies { get; set; }

		private static string GetStackframeAssemblyName(StackFrame frame)
		{
			string assemblyName = null;
			try
			{
				MethodBase method = frame.GetMethod();
				if (method != null)
				{
					Type type = method.ReflectedType;
					if (type != null)
					{
						Assembly assembly = type.Assembly;
						if (assembly != null)
							assemblyName = assembly.FullName;
					}
				}
			}
			catch
			{
				assemblyName = null;
			}
			return assemblyName;
		}

		internal static bool IsAllowedAssembly()
		{
			// Attributes that list nothing cache an empty array, so the lookup is skipped later;
			// with no attribute found, tokens stays null and the lookup repeats.
			if (tokens == null)
			{
				C1AllowedCallerAttribute[] attrArray;
				try
				{
					attrArray = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(C1AllowedCallerAttribute), false) as C1AllowedCallerAttribute[];
				}
				catch
				{
					attrArray = null;
				}

				if (attrArray != null && attrArray.Length > 0)
				{
					List<string> list = new List<string>();
					foreach (C1AllowedCallerAttribute attr in attrArray)
					{
						string[] allowed = attr.AllowedAssemblies;
						if (allowed != null && allowed.Length > 0)
							list.AddRange(allowed);
					}
					tokens = list.Count > 0 ? list.ToArray() : new string[0];
				}
			}

			if (tokens == null || tokens.Length == 0)
				return false;

			string ownName = Assembly.GetExecutingAssembly().FullName;
			// The suffix from PublicKeyToken= onward identifies assemblies sharing this key, which
			// are skipped like this assembly itself.
			int ownKeyPos = ownName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
			if (ownKeyPos <= 0)
				return false;

			string ownKey = ownName.Substring(ownKeyPos);
			StackFrame[] frames = new StackTrace().GetFrames();
			if (frames == null || frames.Length == 0)
				return false;

			foreach (StackFrame frame in frames)
			{
				string callerName = GetStackframeAssemblyName(frame);
				if (callerName == ownName || callerName == null)
					continue;

				int callerKeyPos = callerName.LastIndexOf("PublicKeyToken=", StringComparison.OrdinalIgnoreCase);
				if (callerName.Substring(callerKeyPos) == ownKey)
					continue;

				foreach (string token in tokens)
				{
					// A pattern matches when its semicolon-separated parts occur in order,
					// case-insensitively, in the caller name: Alpha;Beta matches a name with Alpha
					// followed later by Beta, but not Beta before Alpha.
					string[] parts = token.Split(';');
					if (parts.Length == 0)
						continue;

					int pos = 0;
					foreach (string part in parts)
					{
						pos = callerName.IndexOf(part, pos, StringComparison.OrdinalIgnoreCase);
						if (pos < 0)
							break;
						pos += part.Length;
					}
					if (pos >= 0)
						return true;
				}
			}
			return false;
		}
	}
}
