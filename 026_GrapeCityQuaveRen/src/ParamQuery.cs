using System;
using System.ComponentModel;
using System.Data.OleDb;
using System.Text;
using System.Windows.Forms;

using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen
{
	public class ParamQuery
	{
		public ParamQuery()
		{
		}

		/// <summary>
		/// This method is static and accepts a SectionReport and a SQL Query string.
		/// This method is currently set to accept the SQL Query string parameters for the
		/// SectionReport as "&lt;%param name%&gt;". This method simply accepts the SectionReport,
		/// checks the parse result of the parameters collection and throws an exception
		/// if there are errors, otherwise it constructs a new query string and returns it based only on
		/// the specified parameters in the SectionReport.Parameters collection.
		/// </summary>
		/// <param name="report">The SectionReport parent report class to parse and build.</param>
		/// <param name="sql">The SQL query string found in the SectionReport.Document.DataSource.Query string</param>
		/// <param name="bDesignTime">A boolean flag indicating whether or not this method
		/// is being called at design time.</param>
		/// <returns>The new SQL query string after it is built based on the defined parameters.</returns>
		public static string Build(SectionReport report, string sql, bool bDesignTime)
		{
			// if the sql string is null then return null, otherwise continue
			if (sql == null) return sql;
            
			//pull the report's parameter collection and check that the 
			//collection is valid
			ParameterCollection parameters = report.Parameters;
			if (parameters.ParseResult != 0)
			{
				switch(parameters.ParseResult)
				{
					case ParameterCollection.ParseResultCode.MissingCloseParam:
						throw new ReportDataException(Resources.ARException8) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
					case ParameterCollection.ParseResultCode.MissingParamName:
						throw new ReportDataException(Resources.ARException9) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
					default: 
						return sql;
				}
			}

			ShowParametersUI(report, bDesignTime);
            
			return ProcessQueryString(sql, parameters);
		}

		internal static string ProcessQueryString(string sql, ParameterCollection parameters)
		{
			int index = 0;
			int index2 = 0;

			//a new StringBuilder to hold the new sql string return value
			StringBuilder ret = new StringBuilder();

			//create a new copy of the sql string
			string tmpSql = sql;
            
			//loop here as many times as we need to 
			//search for "<%" tokens in the given SQL query
			while (index != -1)
			{
				//find the next sign that a paramName value is embedded
				index = tmpSql.IndexOf("<%");
				if (index == -1) break;
                
				//append the non searched query string to the new ret string
				ret.Append(tmpSql.Substring(0, index));
                
				//set the tmp string to a new substring including the found index
				tmpSql = tmpSql.Substring(index + 2);
                
				//get the closing tag pos
				index2 = tmpSql.IndexOf("%>");
				if (index2 == -1)
				{
					throw new ReportDataException(Resources.ARException8) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
				}
                
				//save the parameter name string out
				string sTmp = tmpSql.Substring(0, index2);
                
				//move the query string along
				tmpSql = tmpSql.Substring(index2 + 2);
                
				//get the parameter name
				string paramName=null;
				index2 = sTmp.IndexOf('|');
				if(index2 == 0)
				{
					throw new ReportDataException(Resources.ARException9) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
				}
				else if( index2 == -1)
				{
					index2 = sTmp.Length;
				}
				paramName = sTmp.Substring(0, index2);
                
				// get the parameter from the named parameters collection

				Parameter param = parameters[paramName];
				if(param != null)
				{
					// if the parameter value is null then instead insert the
					// default value
					string paramValue = param.Value ?? param.DefaultValue ?? String.Empty;

					// oledb requires specific date format
					if (param.Type == Parameter.DataType.Date && !String.IsNullOrEmpty(paramValue))
					{
						try
						{
							paramValue = DateTime.Parse(paramValue).ToString("yyyy-MM-dd HH:mm:ss");
						}
						catch
						{
						}
					}

					ret.Append(paramValue);
				}
			}

			//append the the rest of the query string to the 
			//in-progress return string
			ret.Append(tmpSql);
            
			return ret.ToString();
		}

		/// <summary>
		/// Given the SectionReport, determines whether a dialog for parameter prompts should be shown
		/// and shows it.
		/// </summary>
		/// <param name="report"></param>
		/// <param name="designTime"></param>
		internal static void ShowParametersUI(SectionReport report, bool designTime)
		{
			if (report.Parameters.Count == 0)
			{
				return;
			}
			if (!report.Parameters.AtLeastOneNeedsPrompt())
			{
				return;
			}
			ISite site = ((IComponent)report).Site;
			bool useUI = site == null || !site.DesignMode;
			if (designTime)
			{
				useUI = false;
			}
			if (report.ShowParameterUI && useUI && !report.Parameters._userPromptingComplete)
			{
				// if no user prompting has completed yet, and one of the parameters needs user prompting
				ParamPromptDialog promptDlg;
				promptDlg = new ParamPromptDialog(report.Parameters);
				DialogResult dlgResult = promptDlg.ShowDialog();

				report.RaiseParameterUIClosed(dlgResult == DialogResult.Cancel);

				report.Parameters._userPromptingComplete = true;
				report.Parameters.NeedsPrompt = false;
			}
		}

		public static string Build(
			SectionReport report, ParameterCollection chartParameters, string sql, bool bDesignTime)
		{
			if (sql == null) return sql;
			{
				//pull the report's parameter collection and check that the 
				//collection is valid
				ParameterCollection parameters = chartParameters;
				if (parameters.ParseResult != 0)
				{
					switch(parameters.ParseResult)
					{
						case ParameterCollection.ParseResultCode.MissingCloseParam:
							throw new ReportDataException(Resources.ARException8) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
						case ParameterCollection.ParseResultCode.MissingParamName:
							throw new ReportDataException(Resources.ARException9) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
						default: 
							return sql;
					}
				}
			}

			ISite site = ((IComponent)report).Site;
			bool useUI = site == null || !site.DesignMode;
			if (bDesignTime)
			{
				useUI = false;
			}
            
			//show the parameters ui if necessary
			if (report.ShowParameterUI && useUI && chartParameters.AtLeastOneNeedsPrompt() && !chartParameters._userPromptingComplete)
			{
				//if no user prompting has completed yet, and one of the parameters needs user prompting
				ParamPromptDialog promptDlg;
				promptDlg = new ParamPromptDialog(chartParameters);
				DialogResult dlgResult = promptDlg.ShowDialog();

				report.RaiseParameterUIClosed(dlgResult == DialogResult.Cancel);

				chartParameters._userPromptingComplete = true;
			}


			int index = 0;
			int index2 = 0;

			//a new StringBuilder to hold the new sql string return value
			StringBuilder ret = new StringBuilder();

			//create a new copy of the sql string
			string tmpSql = sql;

			while (index != -1)
			{
				//find the next sign that a paramName value is embedded
				index = tmpSql.IndexOf("<%");
				if (index == -1) break;
                
				//append the non searched query string to the new ret string
				ret.Append(tmpSql.Substring(0, index));
                
				//set the tmp string to a new substring including the found index
				tmpSql = tmpSql.Substring(index + 2);
                
				//get the closing tag pos
				index2 = tmpSql.IndexOf("%>");
				if (index2 == -1)
				{
					throw new ReportDataException(Resources.ARException8) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
				}
                
				//save the parameter name string out
				string sTmp = tmpSql.Substring(0, index2);
                
				//move the query string along
				tmpSql = tmpSql.Substring(index2 + 2);
                
				//get the parameter name
				string paramName=null;
				index2 = sTmp.IndexOf('|');
				if(index2 == 0)
				{
					throw new ReportDataException(Resources.ARException9) {ErrorCode=ReportProcessingError.InvalidQueryParameters};
				}
				else if( index2 == -1)
				{
					index2 = sTmp.Length;
				}
				paramName = sTmp.Substring(0, index2);
                
				// get the parameter from the named parameters collection

				Parameter param = chartParameters[paramName];
				if (param != null)
				{
					// if the parameter value is null then 
					// instead insert the text "null"
					if (param.Value == null)
						ret.Append("null");
					else
						ret.Append(param.Value);
				}
			}

			//append the the rest of the query string to the 
			//in-progress return string
			ret.Append(tmpSql);
            
			return ret.ToString();
		}
	}
}
