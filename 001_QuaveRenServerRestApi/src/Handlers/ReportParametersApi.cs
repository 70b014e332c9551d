/*
 * Serves a report's parameter definitions, either as declared or evaluated with caller-supplied
 * values, by running a PopulateParametersTask as a job. ResolveParameters checks the license and
 * loads the report. It builds the task from the report type, the URL template and the caller's
 * user and tenant, then starts it with no timeout. The job leaves an XML stream in the cache,
 * which the callback loads and turns into ReportParameterInfo objects via ParseParameters, shaped
 * by the request's API version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Task = System.Threading.Tasks.Task;
using System.Xml;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Execution;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Remoting.Controller;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.RestApi.Servicing;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TeslaDb.Common;
using TeslaDb.Server;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
	[RoutePrefix("api/reports/{id}/parameters")]
	internal class ReportParametersApi : BaseJobApi
	{
		public ReportParametersApi(IOwinContext owinContext, IControllerService controller, IJobFacade jobFacade) : base(owinContext, jobFacade)
		{
			if (controller == null)
				throw new ArgumentNullException("controller");
			Controller = controller;
		}

		public IControllerService Controller { get; set; }

		[ResponseSerializerSettings]
		public static JsonSerializerSettings JsonSettings => BaseJsonSettings;

		public class ReportParameterInfo
		{
			public string Name { get; set; }
			public string Prompt { get; set; }
			public bool MultiValue { get; set; }
			public bool Nullable { get; set; }
			public bool SelectAllEnabled { get; set; }
			public string State { get; set; }
			public bool DefinesValidValues { get; set; }
			public string DataType { get; set; }
			public object[] AvailableValues { get; set; }
			public bool DateOnly { get; set; }
			public object[] Values { get; set; }
			public bool AllowBlank { get; set; }
			public bool MultiLine { get; set; }
			public bool Hidden { get; set; }
			public string[] DependentParameters { get; set; }
		}

		[Route("/")]
		public async Task GetParameters(string id)
		{
			await ResolveParameters(id);
		}

		[Route("/validateValues")]
		[HttpPost]
		public async Task ValidateParameters(string id, [MapJson] ReportParameter[] parameters)
		{
			// Follows the same path as GetParameters, with the posted values added to the task.
			await ResolveParameters(id, parameters);
		}

		private async Task ResolveParameters(string reportId, ReportParameter[] parameters = null)
		{
			// The license and the report's existence are checked before any job starts; a missing
			// report gives DocumentNotFoundException.
			Controller.CheckLicense();
			var report = OwinContext.GetDocument<Documents.Report>(reportId);
			if (report == null)
				throw new DocumentNotFoundException(Conventions.GetCollectionName<Documents.Report>(), reportId);

			var userInfo = OwinContext.GetUserInfo();

			var task = new PopulateParametersTask
			{
				ReportId = reportId,
				ReportType = report.Type.ToRendererType(),
				UrlTemplate = ResourceUrlBuilder.GetUrlTemplate(),
				UserContext = userInfo.UserContext,
				TenantCode = userInfo.TenantCode
			};
			// Null entries are dropped, and each remaining one is copied as a new ReportParameter
			// from its Name, Domain and Values.
			if (parameters != null && parameters.Length > 0)
				task.Parameters.AddRange(parameters.Where(p => p != null)
					.Select(p => new ReportParameter(p.Name, p.Domain, p.Values)));

			await StartJob(task, result =>
			{
				// A missing result or cache entry ends the request with an exception instead of an
				// empty list.
				var resultStream = result?.CacheValue?.Value;
				if (resultStream == null)
					throw new Exception("Failed to get result. The specified key is not found in the cache.");
				var resultDoc = new XmlDocument();
				resultDoc.Load(resultStream);
				resultStream.Close();
				// The version is read here because field names and value shapes differ for version
				// 2 and up.
				int apiVersion = RouteMiddleware.GetApiVersion(OwinContext);
				return ParseParameters(resultDoc.DocumentElement, apiVersion);
			}, new JobOptions { Timeout = InfiniteTimeout, Immediate = true });
		}

		private static ReportParameterInfo[] ParseParameters(XmlElement xmlElement, int apiVersion)
		{
			// Each child element of the root yields one parameter, in document order.
			return xmlElement.ChildNodes.OfType<XmlElement>().Select(xmlParam =>
			{
				// Name, DataType and State are read without a presence check. Boolean flags are
				// false when their attribute is absent; otherwise the value must parse as true or
				// false in any letter case. Prompt falls back to Name, and DateOnly holds for any
				// DateDomain except "DateTime". ValidValues and Values come from the first child
				// element of that name and stay null when it is absent. DependentParameters splits
				// comma-separated text, so " a, b,,c " gives a, b and c.
				var param = new ReportParameterInfo
				{
					Name = xmlParam.Attributes["Name"].Value,
					MultiValue = xmlParam.HasAttribute("MultiValue") && bool.Parse(xmlParam.Attributes["MultiValue"].Value),
					MultiLine = xmlParam.HasAttribute("Multiline") && bool.Parse(xmlParam.Attributes["Multiline"].Value),
					DefinesValidValues =
						xmlParam.HasAttribute("DefinesValidValues") &&
						bool.Parse(xmlParam.Attributes["DefinesValidValues"].Value),
					DataType = xmlParam.Attributes["DataType"].Value,
					DateOnly = xmlParam.HasAttribute("DateDomain") &&
								xmlParam.Attributes["DateDomain"].Value != "DateTime",
					Prompt =
						xmlParam.HasAttribute("Prompt") ? xmlParam.Attributes["Prompt"].Value : xmlParam.Attributes["Name"].Value,
					Nullable = xmlParam.HasAttribute("Nullable") && bool.Parse(xmlParam.Attributes["Nullable"].Value),
					SelectAllEnabled = xmlParam.HasAttribute("SelectAllEnabled") && bool.Parse(xmlParam.Attributes["SelectAllEnabled"].Value),

					AvailableValues = xmlParam["ValidValues"].IfNotNull(vals => {
						// Version 2 and up gives capitalized Value, Label and IsSpecial; older
						// versions give lowercase value and label only. Label falls back to the
						// element text, and IsSpecial is true whenever the attribute exists,
						// whatever its value.
						if (apiVersion >= 2)
							return vals.ChildNodes.OfType<XmlElement>().Select(n => new JObject {
								{ "Value", n.InnerText },
								{ "Label", (n.Attributes["Label"] != null) ? n.Attributes["Label"].Value : n.InnerText },
								{ "IsSpecial", n.HasAttribute("IsSpecial") }
							}).ToArray();
						return vals.ChildNodes.OfType<XmlElement>().Select(n => new JObject {
							{ "value", n.InnerText },
							{ "label", (n.Attributes["Label"] != null) ? n.Attributes["Label"].Value : n.InnerText }
						}).ToArray();
					}),

					State = xmlParam.Attributes["State"].Value,
					Values = xmlParam["Values"].IfNotNull(vals => vals.ChildNodes.OfType<XmlElement>().Select<XmlElement, object>(n => {
						// Version 2 and up wraps each value as an object with IsSpecial; older
						// versions send plain strings.
						if (apiVersion >= 2)
							return new JObject {
								{ "Value", n.InnerText },
								{ "IsSpecial", n.HasAttribute("IsSpecial") }
							};
						return n.InnerText;
					}).ToArray()),
					AllowBlank = xmlParam.HasAttribute("AllowBlank") && bool.Parse(xmlParam.Attributes["AllowBlank"].Value),
					Hidden = xmlParam.HasAttribute("Hidden") && bool.Parse(xmlParam.Attributes["Hidden"].Value),
					DependentParameters = xmlParam["DependentParameters"].IfNotNull(vals => vals.InnerText.Trim().Split(new char[] { ','}, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToArray())
				};
				return param;
			}).ToArray();
		}

	}
}
