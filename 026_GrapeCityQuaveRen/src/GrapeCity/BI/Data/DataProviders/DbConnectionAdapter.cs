/*
 * Base for adapters that load query parameters into a DbCommand. Single values become provider
 * parameters. Each object[] value is spliced into the command text as a literal list, at the match
 * of a regex built from the parameter name. Subclasses supply the literal format and may change
 * the pattern, the replacement limit or credential handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace GrapeCity.BI.Data.DataProviders { 
public abstract class DbConnectionAdapter : GrapeCity.BI.Data.DataProviders.IDbConnectionAdapter, GrapeCity.BI.Data.DataProviders.IDbCommandParametersAdapter { 
	/// <summary>
	/// Passed to Regex.Replace as its count: -1 replaces every match, and 1 replaces only the
	/// first.
	/// </summary>
	private readonly int maxReplaceCount; 
	protected DbConnectionAdapter(int maxCountToReplace = -1) : base() { 
		maxReplaceCount = maxCountToReplace; 
	} 
	public virtual bool IsCredentialsSupported { 
		get { 
			return false; 
		} 
	} 
	public virtual void SetCredentials(System.Data.Common.DbConnection connection, string userName, string password) { 
		throw new System.NotSupportedException(); 
	} 
	public virtual bool IsSetConnectionStringSupported { 
		get { 
			return false; 
		} 
	} 
	public virtual void SetConnectionString(System.Data.Common.DbConnection connection, string connectionString) { 
		throw new System.NotSupportedException(); 
	} 
	public bool IsSetMultiValueParameterSupported { 
		get { 
			return true; 
		} 
	} 
	/// <summary>
	/// Rewrites CommandText in place, matching case-insensitively. It must run before execution,
	/// and each call sees text already changed by earlier calls.
	/// </summary>
	public void SetMultiValueParameter(System.Data.Common.DbCommand command, string parameterName, object[] value) { 
		string v = MultivalueParameterValueToString(value); 
		Regex regex = new Regex(CreateParameterNamePattern(parameterName), RegexOptions.IgnoreCase); 
		command.CommandText = regex.Replace(command.CommandText, v, maxReplaceCount); 
	} 
	protected abstract string MultivalueParameterValueToString(object[] value); 
	/// <summary>
	/// Builds the pattern as a fixed prefix, then the escaped name tokens, then a fixed suffix. A
	/// token starting with a letter or digit is wrapped in an extra fixed fragment on both sides;
	/// other tokens are appended unchanged.
	/// </summary>
	protected virtual string CreateParameterNamePattern(string parameterName) { 
		StringBuilder sb = new StringBuilder(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5385)); 
		foreach (string item in SplitIntoTokens(parameterName)) { 
			if (char.IsLetterOrDigit(item, 0)) { 
				sb.Append(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5387)); 
				sb.Append(item); 
				sb.Append(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5387)); 
			} else { 
				sb.Append(item); 
			} 
		} 
		sb.Append(GrapeCity.QuaveRen.Core.DataProviders.Support.ResourceStrings.ajjr(5388)); 
		return sb.ToString(); 
	} 
	private static ICollection SplitIntoTokens(string name) { 
		ArrayList list = new ArrayList(); 
		int identifierEnd = FindIdentifierEnd(name, 0); 
		int separatorEnd = FindSeparatorEnd(name, 0); 
		while (name.Length > 0) { 
			int n = Math.Max(identifierEnd, separatorEnd); 
			if (n >= name.Length) { 
				list.Add(Regex.Escape(name)); 
				break; 
			} 
			list.Add(Regex.Escape(name.Substring(0, n))); 
			name = name.Remove(0, n); 
			identifierEnd = FindIdentifierEnd(name, 0); 
			separatorEnd = FindSeparatorEnd(name, 0); 
		} 
		return list; 
	} 
	private static int FindIdentifierEnd(string name, int start) { 
		for (int i = start; i < name.Length; i++) { 
			if (char.IsLetterOrDigit(name, i) || name[i] == '_') continue; 
			return i; 
		} 
		return name.Length; 
	} 
	private static int FindSeparatorEnd(string name, int start) { 
		for (int i = start; i < name.Length; i++) { 
			if (char.IsLetterOrDigit(name, i) || name[i] == '_') { 
				return i; 
			} 
		} 
		return name.Length; 
	} 
	/// <summary>
	/// Clearing removes old parameters, but text substitutions from earlier multi-value calls on
	/// this command stay in place.
	/// </summary>
	public virtual void SetParameters(IEnumerable<DbCommandParameter> queryParameters, DbCommand command) { 
		command.Parameters.Clear(); 
		foreach (DbCommandParameter queryParameter in queryParameters) { 
			object[] multiValueParameter = queryParameter.Value as object[]; 
			if (multiValueParameter != null && IsSetMultiValueParameterSupported) { 
				SetMultiValueParameter(command, queryParameter.Name, multiValueParameter); 
			} else { 
				try { 
					DbParameter parameter = command.CreateParameter(); 
					parameter.ParameterName = queryParameter.Name; 
					parameter.Value = queryParameter.Value ?? System.DBNull.Value; 
					command.Parameters.Add(parameter); 
				} catch (NotSupportedException) { 
					return; 
				} 
			} 
		} 
	} 
} 
} 
