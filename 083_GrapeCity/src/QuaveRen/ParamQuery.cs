using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.SectionReportModel;
using System.Windows.Forms;
using System.Text;

namespace GrapeCity.QuaveRen
{
	public class ParamQuery
	{
		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="ParamQuery"/> class.
		/// </summary>
		public ParamQuery()
		{
		}
		#endregion
		#region Public methods
        /// <summary>
        /// This is the canonical public method that end developers use to parse
        /// the query/SQL at runtime, replacing the parameter tags with the
        /// values of the relevant parameters.
        /// This method may prompt the end user to supply parameter values if any
        /// of the parameters are marked for end user prompting and, in fact, all
        /// such parameters will be prompted for once and only once during the life
        /// of the sectionreport's document.
        /// </summary>
        /// <param name="report">Report owning the parameters</param>
        /// <param name="sql">Query string</param>
        /// <param name="bDesignTime">True if called at design time</param>
        /// <returns>Query string with all parameters expanded to their
        /// values.
        ///</returns>
		public static string Build(SectionReport report, string sql, bool bDesignTime)
		{
			// No loaded query, exit
			if (sql == null)
				return sql;

			ParameterCollection parameters = report.Parameters;
			switch (parameters.ParseResult)
            {
				case ParameterCollection.ParseResultCode.Success:
					break;

				case ParameterCollection.ParseResultCode.MissingCloseParam:
					ReportDataException e = new ReportDataException(Resources.ARException8);
					e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
					throw e;

				case ParameterCollection.ParseResultCode.MissingParamName:
					ReportDataException e2 = new ReportDataException(Resources.ARException9);
					e2.ErrorCode = ReportProcessingError.InvalidQueryParameters;
					throw e2;

				default:
					return sql;
			}

			// We first test here for the presence of any parameters for the query.
			// If there are none, we can bail quickly because we don't need to
            // prompt the user, and so on.  If there are parameters, we need to
            // call ShowParameterUI, which may or may not prompt the user for
            // values, but let's us set the Value property of the parameter (as well
            // as all other props for each parameter).
			ShowParametersUI(report, bDesignTime);

			return ProcessQueryString(sql, parameters);
		}

        internal static string ProcessQueryString(string sql, ParameterCollection parameters)
        {
            // Replace <% %> tags with parameter values
            int index = 0;
            int queryLength = sql.Length;
            StringBuilder sb = new StringBuilder();

            string queryTemp = sql;
            while (index != -1)
            {
                // Search for left enclosing tag
                index = queryTemp.IndexOf("<%");
                if (index == -1) // No more left enclosing tags found
                {
                    break;
                }

                // Add to string builder
                sb.Append(queryTemp.Substring(0, index));

                // Remove any reference to left enclosing tag and beyond
                queryTemp = queryTemp.Substring(index + 2); // Length of tag

                // Find right enclosing tag
                int endIndex = queryTemp.IndexOf(@"%>");
                if (endIndex == -1) // Problem, no right enclosing tag found
                {
                    // Produce error
                    ReportDataException e = new ReportDataException(Resources.ARException8);
                    e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e;
                }
                string parts = queryTemp.Substring(0, endIndex); // Get string between two
                queryTemp = queryTemp.Substring(endIndex + 2); // Get rest of string after last found

                // Separate parameter name from possible default value
                string paramName = null;
                int index2 = parts.IndexOf('|');
                if (index2 == 0)
                {
                    // No parameter name supplied, produce error
                    ReportDataException e = new ReportDataException(Resources.ARException9);
                    e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e;
                }
                if (index2 == -1)
                    index2 = parts.Length;
                paramName = parts.Substring(0, index2);

                // Build into string builder
                Parameter parameter = parameters[paramName];
                if (parameter != null)
                {
                    var strValue = parameter.Value ?? parameter.DefaultValue ?? string.Empty;
                    if (parameter.Type == Parameter.DataType.Date && !string.IsNullOrEmpty(strValue))
                    {
                        try
                        {
                            //if the date value is correct convert to the relevant format
                            var date = DateTime.Parse(strValue);
                            strValue = date.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            //if the date value is incorrect
                        }
                    }
                    sb.Append(strValue);
                }
            }
            // Append remainder of string
            sb.Append(queryTemp);

            return sb.ToString();
        }

		internal static void ShowParametersUI(SectionReport report, bool designTime)
		{
            if (report.Parameters.Count == 0)
                return;
            if (!report.Parameters.AtLeastOneNeedsPrompt())
                return;

            ISite site = ((IComponent)report).Site;
            bool bShowUI = site == null || !site.DesignMode;
            if (designTime)
                bShowUI = false;
			if (report.ShowParameterUI)
			{
                // Only prompt once and never again if we've already
                // prompted for values (user cancel or not)
                if (bShowUI && !report.Parameters._userPromptingComplete)
				{
					GrapeCity.QuaveRen.Dialogs.ParamPromptDialog paramPromptDialog
                        = new GrapeCity.QuaveRen.Dialogs.ParamPromptDialog(report.Parameters);
					DialogResult resultPromptDialog = paramPromptDialog.ShowDialog();
					bool isCancel = resultPromptDialog == DialogResult.Cancel;
                    report.RaiseParameterUIClosed(isCancel);
					report.Parameters._userPromptingComplete = true;
                    report.Parameters.NeedsPrompt = false;
				}
			}
		}

        public static string Build(SectionReport report, ParameterCollection chartParameters, string sql, bool bDesignTime)
        {
            // No loaded query, exit
            if (sql == null)
                return sql;

            ParameterCollection parameters = chartParameters;
            switch (parameters.ParseResult)
            {
                case ParameterCollection.ParseResultCode.Success:
                    break;

                case ParameterCollection.ParseResultCode.MissingCloseParam:
                    ReportDataException e = new ReportDataException(Resources.ARException8);
                    e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e;

                case ParameterCollection.ParseResultCode.MissingParamName:
                    ReportDataException e2 = new ReportDataException(Resources.ARException9);
                    e2.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e2;

                default:
                    return sql;
            }

            // We first test here for the presence of any parameters for the query.
            // If there are none, we can bail quickly because we don't need to
            // prompt the user, and so on.  If there are parameters, we need to
            // call ShowParameterUI, which may or may not prompt the user for
            // values, but let's us set the Value property of the parameter (as well
            // as all other props for each parameter).
            ISite site = ((IComponent)report).Site;
            bool bShowUI = site == null || !site.DesignMode;
            if (bDesignTime)
                bShowUI = false;
            if (report.ShowParameterUI)
            {
                // Only prompt once and never again if we've already
                // prompted for values (user cancel or not)
                if (bShowUI && parameters.AtLeastOneNeedsPrompt() && !parameters._userPromptingComplete)
                {
                    GrapeCity.QuaveRen.Dialogs.ParamPromptDialog paramPromptDialog
                        = new GrapeCity.QuaveRen.Dialogs.ParamPromptDialog(parameters);
                    DialogResult resultPromptDialog = paramPromptDialog.ShowDialog();
                    bool isCancel = resultPromptDialog == DialogResult.Cancel;
                    report.RaiseParameterUIClosed(isCancel);
                    parameters._userPromptingComplete = true;
                }
            }
            // Now process passed queryString
            int index = 0;
            int queryLength = sql.Length;
            StringBuilder sb = new StringBuilder();

            string queryTemp = sql;
            while (index != -1)
            {
                // Search for left enclosing tag
                index = queryTemp.IndexOf("<%");
                if (index == -1) // No more left enclosing tags found
                {
                    break;
                }

                // Add to string builder
                sb.Append(queryTemp.Substring(0, index));

                // Remove any reference to left enclosing tag and beyond
                queryTemp = queryTemp.Substring(index + 2); // Length of tag

                // Find right enclosing tag
                int endIndex = queryTemp.IndexOf(@"%>");
                if (endIndex == -1) // Problem, no right enclosing tag found
                {
                    // Produce error
                    ReportDataException e = new ReportDataException(Resources.ARException8);
                    e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e;
                }
                string parts = queryTemp.Substring(0, endIndex); // Get string between two
                queryTemp = queryTemp.Substring(endIndex + 2); // Get rest of string after last found

                // Separate parameter name from possible default value
                string paramName = null;
                int index2 = parts.IndexOf('|');
                if (index2 == 0)
                {
                    // No parameter name supplied, produce error
                    ReportDataException e = new ReportDataException(Resources.ARException9);
                    e.ErrorCode = ReportProcessingError.InvalidQueryParameters;
                    throw e;
                }
                if (index2 == -1)
                    index2 = parts.Length;
                paramName = parts.Substring(0, index2);

                // Build into string builder
                Parameter parameter = parameters[paramName];
                if (parameter != null)
                    if (parameter.Value == null)
                        sb.Append("null");
                    else
                        sb.Append(parameter.Value);
            }
            // Append remainder of string
            sb.Append(queryTemp);

            return sb.ToString();
        }
        #endregion
    }
}
