/*
 * Starts Access through COM automation, opens one database file in it, and supports the report
 * operations: listing names, exporting a report's XML, and opening and closing a report. Each call
 * reaches Access through late-bound AccessHelper calls on the application object or on short-lived
 * wrappers for DoCmd, CurrentProject, AllReports and report items. Those wrappers are disposed as
 * soon as their value has been read. Failures are turned into AccessWrapperException with a
 * localized message. Disposing the application first closes the database, if one was opened, and
 * then lets the base class release the COM object.
 */
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Imports.Access;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;
using System;
using System.Globalization;
using System.IO;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal class AccessApplication : UnmanagedWrapper
	{
		/// <summary>
		/// HRESULT that COM reports when a ProgID has no registered class. GetAccessAppType and
		/// IsAccessInstalled both treat it as meaning Access is not installed.
		/// </summary>
		private const int CO_E_CLASSSTRING = unchecked((int)0x800401F3);
		private const string ACCESS_APPLICATION_PROGID = "Access.Application";

		private AccessApplication(object comObject)
			: base(comObject)
		{
		}

		/// <summary>
		/// The only way to obtain an instance. If opening the database fails, the newly created
		/// Access instance is disposed before the exception is rethrown, so the caller is never
		/// left holding a half-built wrapper.
		/// </summary>
		public static AccessApplication OpenDatabase(FileInfo databaseFile)
		{
			if(databaseFile == null)
				throw new AccessWrapperException(Strings.NoDatabaseFileException);

			Type accessAppType = GetAccessAppType();

			object unmanagedSinkMgr = GetUnmanagedObject(accessAppType);
			AccessApplication accApp = new AccessApplication(unmanagedSinkMgr);
			try
			{
				accApp.OpenCurrentDatabase(databaseFile);
			}
			catch
			{
				((IDisposable)accApp).Dispose();
				throw;
			}

			return accApp;
		}

        /// <summary>
        /// A COMException from creating the instance gets the invalid-ProgID message. Any other
        /// exception is wrapped as an unknown error, with the original kept as the inner exception.
        /// </summary>
        private static object GetUnmanagedObject(Type accessAppType)
        {
            try
            {
                return Activator.CreateInstance(accessAppType);
            }
            catch (COMException e)
            {
                throw new AccessWrapperException(
                    string.Format(CultureInfo.InvariantCulture, Strings.ProgIDInvalidTypeException, AccessApplication.ACCESS_APPLICATION_PROGID)
                    , e);
            }
            catch (Exception e)
            {
                throw new AccessWrapperException(Strings.UnknownErrorException, e);
            }
            catch
            {
                throw new AccessWrapperException(Strings.UnknownErrorException);
            }
        }


        /// <summary>
        /// Passing true makes an unregistered ProgID throw instead of returning null. The
        /// COMException is kept as the inner exception so IsAccessInstalled can inspect its error
        /// code.
        /// </summary>
        private static Type GetAccessAppType()
		{
			try
			{
				return Type.GetTypeFromProgID(ACCESS_APPLICATION_PROGID, true);
			}
			catch (COMException e)
			{
				if (e.ErrorCode == CO_E_CLASSSTRING)
				{
					// not installed
					throw new AccessWrapperException(Strings.AccessNotInstalledException, e);
				}
				// error 
				throw new AccessWrapperException(
					string.Format(CultureInfo.InvariantCulture, Strings.AccessObjectNotCreatableException, AccessApplication.ACCESS_APPLICATION_PROGID)
					, e);
			}
		}


		/// <summary>
		/// True only after OpenCurrentDatabase has succeeded. CloseCurrentDatabase checks it so
		/// that disposal never closes a database that was not opened.
		/// </summary>
		private bool _hasDatabaseBeenOpened;
		
		private void OpenCurrentDatabase(FileInfo databaseFile)
		{
			try
			{
				// The second argument is false, which asks Access for a non-exclusive open.
				AccessHelper.CallMethod(UnmanagedObject, "OpenCurrentDatabase", new object[] { databaseFile.FullName, false });
				// this method is executed in here for strict setting of this field
				this._hasDatabaseBeenOpened = true;
			}
			catch (AccessWrapperException ex)
			{
				// this method is executed in here for strict setting of this field
				this._hasDatabaseBeenOpened = false;
				// Only AccessWrapperException is rewrapped with the file path; other exception
				// types pass through unchanged.
				throw new AccessWrapperException(
					string.Format(CultureInfo.InvariantCulture, Strings.DatabaseNotOpenException, databaseFile.FullName), ex);
			}
		}

		private void CloseCurrentDatabase()
		{
			if (this._hasDatabaseBeenOpened == false)
				return;


			// The flag is cleared before the COM call, so if closing throws, a later dispose does
			// not try again.
			this._hasDatabaseBeenOpened = false;
			AccessHelper.CallMethod(UnmanagedObject, "CloseCurrentDatabase", null);
		}

		/// <summary>
		/// Closes the database whether or not disposing is true, then defers to the base class to
		/// release the COM object.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			this.CloseCurrentDatabase();
			base.Dispose(disposing);
		}

		
#region public report method

		/// <summary>
		/// Names come from CurrentProject.AllReports, which lists every report in the database, not
		/// only the open ones. Each intermediate wrapper is disposed once the array is built.
		/// </summary>
		public string[] GetReportList()
		{
			string[] reportNames;
			using (CurrentProjectWrapper currentProject = this.CreateCurrentProject())
			{
				reportNames = currentProject.ReportNames;
			}
			return reportNames;
		}
        

		/// <summary>
		/// The fifth argument places the layout XML at reportLayout.xml inside tempDirectory, and
		/// the sixth passes the directory itself. Because the file name is fixed, repeated exports
		/// into one directory target the same path.
		/// </summary>
		public void ExportXml(string reportName, DirectoryInfo tempDirectory)
		{
			AccessHelper.CallMethod(UnmanagedObject, "ExportXML", new object[] {
                3//XMLExportTableDef = 3; {defns,data} ASCII SaveAsTable
                ,reportName
                , null
                , null
                , tempDirectory.FullName + @"\" + "reportLayout.xml"
                , tempDirectory.FullName
                , null
                , null
                , null
                , null });
		}

        /// <summary>
        /// Access's Reports collection holds only open reports, so the report is first opened in
        /// preview through DoCmd and then looked up by name. Only the Reports collection reference
        /// is released here; the report item is handed to ReportObject together with this
        /// application.
        /// </summary>
        public ReportObject OpenReport(string reportName)
		{
			using (DoCmdWrapper doCmd = this.CreateDoCmd())
			{
				doCmd.OpenReport(reportName);
			}

            object allReportsObject = null;
            try
            {
                allReportsObject = AccessHelper.GetProperty(UnmanagedObject, "Reports");

                object reportObject = AccessHelper.GetProperty(allReportsObject, "Item", new object[] { reportName });

                return new ReportObject(this, reportObject, reportName);
            }
            finally
            {
                if (allReportsObject != null)
                    Marshal.ReleaseComObject(allReportsObject);
            }
		}

		/// <summary>
		/// Closes the report without saving and rewraps wrapper errors with the report name.
		/// </summary>
		public void CloseReport(string reportName)
		{
			try
			{
				using (DoCmdWrapper doCmd = this.CreateDoCmd())
				{
					doCmd.CloseReport(reportName);
				}
			}
			catch (AccessWrapperException ex)
			{
				throw new AccessWrapperException(
					string.Format(CultureInfo.InvariantCulture, Strings.CloseReportError, reportName), ex);
			}
		}

		#endregion

		private DoCmdWrapper CreateDoCmd()
		{
			return DoCmdWrapper.CreateFrom(this);
		}
		
		private CurrentProjectWrapper CreateCurrentProject()
		{
			return CurrentProjectWrapper.CreateFrom(this);
		}

		/// <summary>
		/// Only the not-registered error code yields false. Any other failure to resolve the ProgID
		/// is rethrown, so callers must still handle AccessWrapperException.
		/// </summary>
		public static bool IsAccessInstalled()
		{
            try
            {
                GetAccessAppType();
				return true;
            }
            catch (AccessWrapperException ex)
            {
			    COMException comEx = ex.InnerException as COMException;
				if (comEx != null && comEx.ErrorCode == CO_E_CLASSSTRING)
                {
                    // not installed
                    return false;
                }
                else
                {
                    throw;
                }

            }


        }

		/// <summary>
		/// Wraps the application's DoCmd object; one is created for each call and disposed straight
		/// afterwards.
		/// </summary>
		sealed class DoCmdWrapper : UnmanagedWrapper
		{
			private readonly string _baseObjName;

			private DoCmdWrapper(string baseObjName, object unmanagedAccessApplication)
                : base(unmanagedAccessApplication)
			{
				this._baseObjName = baseObjName;
			}

			internal static DoCmdWrapper CreateFrom(AccessApplication application)
			{
				object unmanagedObject = AccessHelper.GetProperty(application.UnmanagedObject, "DoCmd");
				// The label joins the runtime type name of the application COM object with
				// ".DoCmd". It is passed to every CallMethod made through this wrapper.
				return new DoCmdWrapper(application.UnmanagedObject.GetType().FullName + ".DoCmd", unmanagedObject);
			}

			public void OpenReport(string reportName)
			{
				AccessHelper.CallMethod(this._baseObjName, UnmanagedObject, "OpenReport", new object[] {
					reportName // ReportName
                    , 1 //acViewPreview
				});
			}

			public void CloseReport(string reportName)
			{
				AccessHelper.CallMethod(this._baseObjName, UnmanagedObject, "Close", new object[] {
					3//acReport
					, reportName
					, 2//acSaveNo
				});
			}
		}

		/// <summary>
		/// Wrapper chain of CurrentProject, then AllReports, then one item per index. Each level is
		/// built from its parent's COM object through a CreateFrom factory.
		/// </summary>
		sealed class CurrentProjectWrapper : UnmanagedWrapper
		{
			private CurrentProjectWrapper(object unmanagedAccessApplication)
                : base(unmanagedAccessApplication)
			{
			}

			internal static CurrentProjectWrapper CreateFrom(AccessApplication application)
			{
				object unmanagedObject = AccessHelper.GetProperty(application.UnmanagedObject, "CurrentProject");
				return new CurrentProjectWrapper(unmanagedObject);
			}

			public string[] ReportNames
			{
				get
				{
					string[] names;
					using (AllReportsWrapper reports = this.CreateAllReports())
					{
						names = reports.ReportNames;
					}
					return names;
				}
			}

			private AllReportsWrapper CreateAllReports()
			{
				return AllReportsWrapper.CreateFrom(this);
			}

			internal sealed class AllReportsWrapper : UnmanagedWrapper
			{
				private AllReportsWrapper(object unmanagedCurrentProject)
                    : base(unmanagedCurrentProject)
				{
				}

				internal static AllReportsWrapper CreateFrom(CurrentProjectWrapper currentProject)
				{
					object unmanagedObject = AccessHelper.GetProperty(currentProject.UnmanagedObject, "AllReports");
					return new AllReportsWrapper(unmanagedObject);
				}

				private int Count
				{
					get
					{
						// Count is unboxed directly to int, so the late-bound call must return a
						// boxed Int32.
						return (int)AccessHelper.GetProperty(UnmanagedObject, "Count");
					}
				}

				/// <summary>
				/// Reads Count once, then fetches each item by position: it wraps the item, reads
				/// its Name and disposes it before moving on. At most one item wrapper is alive at
				/// a time, and a Count of zero gives an empty array.
				/// </summary>
				public string[] ReportNames
				{
					get
					{
						int count = this.Count;
						string[] names = new string[count];

						for (int i = 0; i < count; i++)
						{
							using (ReportItem2 report = CreateReportObject(i))
							{
								names[i] = report.Name;
							}
						}

						return names;
					}
				}

				private ReportItem2 CreateReportObject(int index)
				{
					return ReportItem2.CreateFrom(this, index);
				}

				internal sealed class ReportItem2 : UnmanagedWrapper
				{
					private ReportItem2(object unmanagedAllReports)
                        : base(unmanagedAllReports)
					{
					}

					internal static ReportItem2 CreateFrom(AllReportsWrapper allReports, int index)
					{
						object unmanagedObject = AccessHelper.GetProperty(allReports.UnmanagedObject, "Item", new object[] { index });
						return new ReportItem2(unmanagedObject);
					}

					public string Name
					{
						get
						{
							return (string)AccessHelper.GetProperty(UnmanagedObject, "Name");
						}
					}

				}
			}
		}
	}
}
