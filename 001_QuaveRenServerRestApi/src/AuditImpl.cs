/*
 * Records audit events for REST requests (document updates, uploads, deletes, overwrites,
 * downloads, model clones, report rendering and export, login and logoff) by handing an auditing
 * service, found through the OWIN context, the current user, the request source and client and
 * server addresses. Document events first load the document through the session and record nothing
 * if it is absent. Most paths also record nothing when no auditing service is registered. The
 * request source comes from the AuditSource query parameter and defaults to RestApi.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaveRen.Server.Auditing;
using QuaveRen.Server.Documents;
using QuaveRen.Server.Extensibility.Documents;
using QuaveRen.Server.RestApi.Handlers;
using QuaveRen.Server.Security;
using QuaveRen.Server.Validation;
using Microsoft.Owin;
using TeslaDb;
using TeslaDb.Common;
using TeslaDb.Server;
using QuaveRen.Server.Storage;

namespace QuaveRen.Server.RestApi
{
	internal static class AuditImpl
	{
		public static void OnUpdateReport(this IOwinContext ctx, IDocumentSession session, DocumentId id)
		{
			var source = GetAuditSource(ctx);
			// Only updates coming from one of the two web designer sources are audited; a report
			// update from any other source leaves no record.
			if (source == AuditRequestSource.WebDesigner ||
			    source == AuditRequestSource.WebDesignerRest)
				AuditWithActionType<Report>(
					AuditActionType.ReportUpdated, ctx, session, id);
		}

		public static void OnUpload<T>(this IOwinContext ctx, IDocumentSession session, DocumentId id) where T: Document
		{
			AuditWithActionType<T>(
				AuditActionType.ResourceUploaded, ctx, session, id);
		}

		public static void OnDelete<T>(IOwinContext ctx, IDocumentSession session, DocumentId id) where T: Document
		{
			AuditWithActionType<T>(
				AuditActionType.ResourceDeleted, ctx, session, id);
		}

		public static void OnOverwrite<T>(this IOwinContext ctx, IDocumentSession session, DocumentId id) where T: Document
		{
			AuditWithActionType<T>(
				AuditActionType.ResourceOverwritten, ctx, session, id);
		}

		private static void AuditWithActionType<T>(AuditActionType actionType, IOwinContext ctx, IDocumentSession session, DocumentId id) where T : Document
		{
			// Passes null as the version, unlike OnDownload, which can pass a specific one; a
			// missing document ends the method before the service is looked up.
			var document = session.GetCollection<T>().Get(id, null);
			if (document == null)
				return;

			// LookupService can yield null here, and a missing service drops the event instead of
			// raising an error.
			var auditing = RestServices.LookupService<IAuditingService>(ctx);
			if (auditing == null)
				return;

			auditing.Audit(ctx.GetCurrentUser(), document, GetAuditSource(ctx), actionType);
		}

		public static void OnRendering(IOwinContext ctx, string recordId)
		{
			var auditing = RestServices.LookupService<IAuditingService>(ctx);
			if (auditing == null)
				return;

			auditing.AuditRequestInfo(recordId, ctx.GetCurrentUser(), GetAuditSource(ctx), AuditActionType.ReportRendered);
		}

		public static void OnExport(IOwinContext ctx, string recordId)
		{
			var auditing = RestServices.LookupService<IAuditingService>(ctx);
			if (auditing == null)
				return;

			auditing.AuditRequestInfo(recordId, ctx.GetCurrentUser(), GetAuditSource(ctx), AuditActionType.ReportExported);
		}

		public static void OnDownload<T>(this IOwinContext ctx, IDocumentSession session, DocumentId id, int? version = null) where T : Document
		{
			// The optional version lets a download of a particular revision be audited against
			// that revision's document.
			var doc = session.GetCollection<T>().Get(id, version);
			if (doc == null)
				return;

			var auditing = RestServices.LookupService<IAuditingService>(ctx);
			if (auditing == null)
				return;

			auditing.Audit(ctx.GetCurrentUser(), doc, GetAuditSource(ctx), AuditActionType.ResourceDownloaded);
		}

		public static void OnCloneModel(IOwinContext ctx, IDocumentSession session, DocumentId id)
		{
			AuditWithActionType<Model>(AuditActionType.ModelCloned, ctx, session, id);
		}

		public static void OnLogin(IOwinContext ctx, UserDescription userDescription, bool isSuccess)
		{
			AuditAuth(AuditActionType.Login, ctx, userDescription, isSuccess);
		}

		public static void OnLogoff(IOwinContext ctx, UserDescription userDescription)
		{
			AuditAuth(AuditActionType.Logoff, ctx, userDescription, true);
		}

		public static void AuditAction(IOwinContext ctx, string auditRecordId, AuditActionType action)
		{
			IUser user = ctx.GetCurrentUser();
			AuditRequestSource source = GetAuditSource(ctx);
			// sessions from Viewer Host carry no audit source, so they arrive as RestApi
			if (source == AuditRequestSource.RestApi)
				source = AuditRequestSource.ViewerHostServices;

			var auditing = RestServices.GetService<IAuditingService>(ctx);
			AuditRecord audit = new AuditRecord { Id = auditRecordId };

			// The user's name and email go through IfNotNull, so with no current user both fields
			// stay null while the record is still logged.
			audit.OperationContext = new RequestOperationContext
			{
				ActionType = action,
				RequestSource = source,
				User = user.IfNotNull(u => u.Name),
				Email = user.IfNotNull(u => u.Email),
				ClientIp = GetClientIp(ctx),
				ServerIp = GetServerIp(ctx)
			};
			auditing.Log(audit);
		}

		private static AuditRequestSource GetAuditSource(IOwinContext ctx)
		{
			AuditRequestSource source = AuditRequestSource.RestApi;
			// Enum.TryParse resets source to its default when parsing fails, which is why the
			// fallback below returns RestApi explicitly. Examples: AuditSource=WebDesigner gives
			// WebDesigner, while an absent or unknown value gives RestApi.
			if (!string.IsNullOrEmpty(ctx.Request.Query["AuditSource"]) &&
				Enum.TryParse(ctx.Request.Query["AuditSource"], out source))
			{
				return source;
			}

			return AuditRequestSource.RestApi;
		}

		private static void AuditAuth(AuditActionType type, IOwinContext ctx, UserDescription userDescription, bool isSuccess)
		{
			// IfNotNull skips the whole record when no service is registered. Each login or logoff
			// record gets a fresh GUID as its id and stores "Success" or "Fail" in Details.
			RestServices.LookupService<IAuditingService>(ctx).IfNotNull(auditService =>
			{
				AuditRecord log = new AuditRecord { Id = Guid.NewGuid().ToString() };

				log.OperationContext = new RequestOperationContext
				{
					ActionType = type,
					User = userDescription.FriendlyUserName,
					Email = userDescription.Email,
					Details = isSuccess ? "Success" : "Fail",
					ClientIp = GetClientIp(ctx),
					ServerIp = GetServerIp(ctx),
					RequestSource = GetAuditSource(ctx)
				};

				auditService.Log(log);
			});
		}
		
		/// <summary>
		/// Try get client ip from header value 'X-ARS-Audit-ClientIp' if request succefully forwarded.
		/// </summary>
		private static string GetClientIp(IOwinContext ctx)
		{
			var remoteIpAddress = ctx.Request.RemoteIpAddress;
			var localIpAddress = ctx.Request.LocalIpAddress;
			
			return remoteIpAddress == localIpAddress ? GetHeaderValue(ctx.Request.Headers, "X-ARS-Audit-ClientIp") ?? remoteIpAddress : remoteIpAddress;
		}

		/// <summary>
		/// Try get server ip from header value 'X-ARS-Audit-ServerIp' if request succefully forwarded.
		/// </summary>
		private static string GetServerIp(IOwinContext ctx)
		{
			var remoteIpAddress = ctx.Request.RemoteIpAddress;
			var localIpAddress = ctx.Request.LocalIpAddress;

			// Same rule as the client address, but when the header is absent or the addresses
			// differ, the fallback is the local address.
			return remoteIpAddress == localIpAddress ? GetHeaderValue(ctx.Request.Headers, "X-ARS-Audit-ServerIp") ?? localIpAddress : localIpAddress;
		}

		private static string GetHeaderValue(
			IDictionary<string, string[]> headers, string key)
		{
			string[] values;
			// A missing header yields null, which lets the callers' ?? fall back to a socket
			// address.
			if (!headers.TryGetValue(key, out values))
				return null;

			// Only the first value is used, and an empty value array also yields null.
			return values.FirstOrDefault();
		}
	}
}
