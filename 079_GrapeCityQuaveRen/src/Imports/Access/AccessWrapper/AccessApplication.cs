/*
 * Drives an Access instance through COM late binding. OpenDatabase resolves the Access.Application
 * ProgID, creates the COM object and opens a database file; after that, the caller can list
 * reports, open one, export its XML layout and close it. Every COM call goes through AccessHelper,
 * and every wrapper derives from AccessObjectBase, so disposing a wrapper releases its COM
 * reference. The nested wrappers (DoCmd, CurrentProject, AllReports, ReportObject) are
 * short-lived: each is built from its parent's COM object, read, then disposed in a using block.
 * The _hasDatabaseBeenOpened flag links OpenCurrentDatabase to Dispose, which closes the database
 * before the application's COM reference is released.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Globalization;

namespace GrapeCity.QuaveRen.Imports.Access.AccessWrapper
{
    /// <summary>
    /// An Access Application object.
    /// </summary>
    internal class AccessApplication : AccessObjectBase
    {

        /// <summary>
        /// Compared with COMException.ErrorCode. GetAccessAppType and IsAccessInstalled both treat
        /// this code as Access not being installed, and any other COM error code as a different
        /// failure.
        /// </summary>
        private const int CO_E_CLASSSTRING = unchecked((int)0x800401F3);
        private const string ACCESS_APPLICATION_PROGID = "Access.Application";

        /// <summary>
        /// Set only after OpenCurrentDatabase succeeds and cleared before closing, so Dispose calls
        /// CloseCurrentDatabase at most once and skips it when no database was opened.
        /// </summary>
        private bool _hasDatabaseBeenOpened;

        private AccessApplication(object comObject)
            : base(comObject)
        {
        }

        /// <summary>
        /// Creates an AccessApplication and opens the given database file.
        /// </summary>
        public static AccessApplication OpenDatabase(FileInfo databaseFile)
        {
            // A null file is rejected before any COM object exists, so nothing needs releasing on
            // this path.
            if (databaseFile == null)
                throw new AccessWrapperException(Strings.NoDatabaseFileException);

            // Throws AccessWrapperException when the ProgID cannot be resolved, before
            // CreateInstance is tried.
            Type accessAppType = GetAccessAppType();
            object unmanagedObject;
            try
            {
                unmanagedObject = Activator.CreateInstance(accessAppType);
            }
            catch (COMException ex)
            {
                // COM failures while instantiating get a message that names the ProgID; any other
                // exception falls through to the generic message.
                throw new AccessWrapperException(
                    string.Format(CultureInfo.InvariantCulture, Strings.ProgIDInvalidTypeException, ACCESS_APPLICATION_PROGID), ex);
            }
            catch (Exception ex)
            {
                throw new AccessWrapperException(Strings.UnknownErrorException, ex);
            }
            catch
            {
                throw new AccessWrapperException(Strings.UnknownErrorException);
            }

            // When the database cannot be opened, the COM object is released at once.
            AccessApplication accessApplication = new AccessApplication(unmanagedObject);
            try
            {
                // If opening fails, the flag is still false, so Dispose releases the COM object
                // without attempting CloseCurrentDatabase.
                accessApplication.OpenCurrentDatabase(databaseFile);
            }
            catch
            {
                accessApplication.Dispose();
                throw;
            }

            return accessApplication;
        }

        /// <summary>
        /// If Access is installed, returns an Access application type, otherwise
        /// throws a nice exception.
        /// </summary>
        private static Type GetAccessAppType()
        {
            try
            {
                // Passing true makes GetTypeFromProgID throw instead of returning null, so callers
                // get either a type or an AccessWrapperException.
                return Type.GetTypeFromProgID(ACCESS_APPLICATION_PROGID, true);
            }
            catch (COMException ex)
            {
                // Only the class-string error is reported as Access missing. Any other COM code is
                // reported as the object not being creatable, which IsAccessInstalled rethrows
                // instead of answering false.
                if (ex.ErrorCode == CO_E_CLASSSTRING)
                {
                    throw new AccessWrapperException(Strings.AccessNotInstalledException, ex);
                }
                else
                {
                    throw new AccessWrapperException(string.Format(CultureInfo.InvariantCulture, Strings.AccessObjectNotCreatableException, ACCESS_APPLICATION_PROGID), ex);
                }
            }
        }

        /// <summary>
        /// Opens the given file in this Application object.
        /// </summary>
        private void OpenCurrentDatabase(FileInfo databaseFile)
        {
            try
            {
                // The database is opened by its full path with false as the second argument; the
                // flag is set only once the call returns.
                AccessHelper.CallMethod(UnmanagedObject, "OpenCurrentDatabase", databaseFile.FullName, false);
                _hasDatabaseBeenOpened = true;
            }
            catch (AccessWrapperException ex)
            {
                // Only an AccessWrapperException is rewrapped with the file path; any other
                // exception type passes through unchanged.
                _hasDatabaseBeenOpened = false;
                throw new AccessWrapperException(
                    string.Format(CultureInfo.InvariantCulture, Strings.DatabaseNotOpenException, databaseFile.FullName), ex);
            }
        }

        /// <summary>
        /// Closes the current database.
        /// </summary>
        private void CloseCurrentDatabase()
        {
            if (!_hasDatabaseBeenOpened)
                return;

            // Cleared before the COM call, so if closing throws, a later Dispose does not try to
            // close again.
            _hasDatabaseBeenOpened = false;
            AccessHelper.CallMethod(UnmanagedObject, "CloseCurrentDatabase", null);
        }

        protected override void Dispose(bool disposing)
        {
            // Order matters: closing needs UnmanagedObject, which base.Dispose releases and sets
            // to null.
            CloseCurrentDatabase();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets all Reports in the current database.
        /// </summary>
        public string[] GetReportList()
        {
            string[] reportNames;

            // The project is disposed as soon as the names are copied into the managed array; a
            // database with no reports yields an empty array.
            using (CurrentProject currentProject = CreateCurrentProject())
            {
                reportNames = currentProject.ReportNames;
            }

            return reportNames;
        }

        /// <summary>
        /// Saves the layout of the given report to the given Directory, in xml format.
        /// </summary>
        public void ExportXml(string reportName, DirectoryInfo tempDirectory)
        {
            // Exports the named report with its layout written to reportLayout.xml inside
            // tempDirectory, and the directory itself given as the next argument; the other
            // optional slots are null. The path is joined with a backslash separator.
            AccessHelper.CallMethod(UnmanagedObject, "ExportXML",
                                    3, reportName, null, null,
                                    tempDirectory.FullName + "\\reportLayout.xml", tempDirectory.FullName,
                                    null, null, null, null);

        }

        /// <summary>
        /// Opens a design-view of the given report.
        /// </summary>
        public AccessReport OpenReport(string reportName)
        {
            // The report is opened through DoCmd first, and the Reports collection is read only
            // afterwards, so the lookup by name runs after the report has been opened.
            using (DoCmd doCmd = CreateDoCmd())
            {
                doCmd.OpenReport(reportName);
            }

            object reportsCollection = null;

            try
            {
                reportsCollection = AccessHelper.GetProperty(UnmanagedObject, "Reports");

                object unmanagedAccessReport = AccessHelper.GetProperty(reportsCollection, "Item", reportName);

                // The returned AccessReport keeps the report's COM object and a reference to this
                // application; only the intermediate Reports collection is released below.
                return new AccessReport(this, unmanagedAccessReport, reportName);
            }
            finally
            {
                // Released on both success and failure; it stays null if reading the Reports
                // property itself threw.
                if (reportsCollection != null)
                    Marshal.ReleaseComObject(reportsCollection);
            }
        }

        public void CloseReport(string reportName)
        {
            try
            {
                using (DoCmd doCmd = CreateDoCmd())
                {
                    doCmd.CloseReport(reportName);
                }
            }
            catch (AccessWrapperException ex)
            {
                // Adds the report name to the error; exceptions other than AccessWrapperException
                // pass through unwrapped.
                throw new AccessWrapperException(string.Format(CultureInfo.InvariantCulture, Strings.CloseReportError, reportName), ex);
            }
        }

        private DoCmd CreateDoCmd()
        {
            return DoCmd.CreateFrom(this);
        }

        private CurrentProject CreateCurrentProject()
        {
            return CurrentProject.CreateFrom(this);
        }

        /// <summary>
        /// Tries to get the Access.Application type. This should
        /// give a reasonable indication of whether Access is installed.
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
                // GetAccessAppType keeps the original COMException as InnerException, so the
                // class-string code can be recognised here.
                var comException = ex.InnerException as COMException;
                if (comException != null)
                {
                    if (comException.ErrorCode == CO_E_CLASSSTRING)
                        return false;
                }
                // Any other failure, such as a class that is registered but not creatable, is
                // rethrown instead of being reported as not installed.
                throw;
            }
        }

        /// <summary>
        /// Wraps the DoCmd COM object read from the application; the constructor parameter receives
        /// that DoCmd object, not the application.
        /// </summary>
        private sealed class DoCmd : AccessObjectBase
        {
            private readonly string _baseObjName;

            private DoCmd(string baseObjName, object unmanagedAccessApplication)
                : base (unmanagedAccessApplication)
            {
                _baseObjName = baseObjName;
            }

            internal static DoCmd CreateFrom(AccessApplication application)
            {
                object unmanagedObject = AccessHelper.GetProperty(application.UnmanagedObject, "DoCmd");
                // The name is the application's runtime COM type name plus ".DoCmd"; it is passed
                // as the first argument to each AccessHelper.CallMethod this wrapper makes.
                return new DoCmd(application.UnmanagedObject.GetType().FullName + ".DoCmd", unmanagedObject);
            }

            public void OpenReport(string reportName)
            {
                AccessHelper.CallMethod(_baseObjName, UnmanagedObject, "OpenReport", reportName, 1);
            }

            public void CloseReport(string reportName)
            {
                AccessHelper.CallMethod(_baseObjName, UnmanagedObject, "Close", 3, reportName, 2);
            }
        }

        private sealed class CurrentProject : AccessObjectBase
        {
            private CurrentProject(object unmanagedAccessApplication)
                : base(unmanagedAccessApplication)
            {
            }

            /// <summary>
            /// Reads the application's CurrentProject property; the new wrapper owns that COM
            /// reference and releases it on Dispose.
            /// </summary>
            internal static CurrentProject CreateFrom(AccessApplication application)
            {
                object currentProject = AccessHelper.GetProperty(application.UnmanagedObject, "CurrentProject");
                return new CurrentProject(currentProject);
            }

            public string[] ReportNames
            {
                get
                {
                    string[] reportNames;

                    // AllReports is disposed as soon as its names are copied, so no COM reference
                    // outlives the getter.
                    using (AllReports allReports = CreateAllReports())
                    {
                        reportNames = allReports.ReportNames;
                    }

                    return reportNames;
                } 
            }

            private AllReports CreateAllReports()
            {
                return AllReports.CreateFrom(this);
            }

            private sealed class AllReports : AccessObjectBase
            {
                private AllReports(object unmanagedCurrentProject)
                    : base(unmanagedCurrentProject)
                {
                }

                internal static AllReports CreateFrom(CurrentProject currentProject)
                {
                    object allReports = AccessHelper.GetProperty(currentProject.UnmanagedObject, "AllReports");
                    return new AllReports(allReports);
                }

                private int Count
                {
                    get { return (int)AccessHelper.GetProperty(UnmanagedObject, "Count"); }
                }

                public string[] ReportNames
                {
                    get
                    {
                        // Count is read once. With a Count of 2, the loop fetches Item(0) and
                        // Item(1), reads each Name and releases each item before fetching the
                        // next.
                        int count = Count;
                        string[] names = new string[count];
                        for (int i = 0; i < count; i++)
                        {
                            using (ReportObject reportObject = CreateReportObject(i))
                            {
                                names[i] = reportObject.Name;
                            }
                        }
                        return names;
                    }
                }

                private ReportObject CreateReportObject(int index)
                {
                    return ReportObject.CreateFrom(this, index);
                }

                private sealed class ReportObject : AccessObjectBase
                {
                    private ReportObject(object unmanagedAllReports)
                        : base(unmanagedAllReports)
                    {
                    }

                    internal static ReportObject CreateFrom(AllReports allReports, int index)
                    {
                        // The index is passed as the Item argument, zero-based as supplied by the
                        // ReportNames loop.
                        object reportObject = AccessHelper.GetProperty(allReports.UnmanagedObject, "Item", index);
                        return new ReportObject(reportObject);
                    }

                    public string Name
                    {
                        get { return (string)AccessHelper.GetProperty(UnmanagedObject, "Name"); }
                    }
                }
            }
        }
    }
}
