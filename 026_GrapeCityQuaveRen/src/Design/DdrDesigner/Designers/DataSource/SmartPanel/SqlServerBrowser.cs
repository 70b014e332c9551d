using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    //SqlServerBrowser is a c# wrapper around the odbc32 native browse functions.
    //Enables the ability to query a list of all available SQL Servers on the network
    //or a list of all databases on a server for a given username/password combination. Extracting this 
    //information is an essential prerequsite to allowing a user to build a connection string.    
    internal static class SqlServerBrowser
    {
        //authentication modes for browsing for databases.
        //based on the supported authentication methods for a connection string
        internal enum AuthenticationMode
        {
            TrustedAuthentication,
            UserPassword
        }

        private enum OdbcConnectAttribute
        {
            Servers = 0,
            Databases
        }

        //GetDatabaseNames queries a given server for all databases that the specified username and password 
        //has access to
        public static string[] GetDatabaseNames(
            string serverName, AuthenticationMode authenticationMode, string username, string password)
        {
            //connection string used against the database server to browse
            //Set server name, driver to SQLServerName and authentication mode
            string connectionString = "DRIVER={SQL Server};SERVER=" + serverName + ";";

            switch (authenticationMode)
            {
                case AuthenticationMode.TrustedAuthentication:
                    //There is a bug in the MDAC (Microsoft Data Access Components) implementation
                    //of SQLBrowseConnect() -- when using SqlODBC.dll (the ODBC driver for SQL Server) 
                    //and connecting using trusted security with the .NET framework installed you get
                    //an ODBC error message stating that the requested attribute is not supported.
                    //This a known problem that is never going to be fixed by the MDAC team as the MDAC team
                    //is trying to get away from MDAC/will not be modifying it.
                    //The actual bug is that 'currently' an invalid attribute is passed to to SQLBrowseConnect
                    //(SQL_ACESS_MODE). In more recent drivers this parameter is properly ignored.
                    //No known work around is available.  Most projects involving SQL developers using their
                    //own active directory accounts have their security so locked down that they are not allowed
                    //to query master. The best we can do is to give them a hint.

                    return GetDatabaseListTrustedConnectHack(serverName);

                case AuthenticationMode.UserPassword:
                    {
                        //connect using username/password
                        connectionString += string.Format(
                            CultureInfo.InvariantCulture, "UID={0}; PWD={1}", username, password);
                    }
                    break;
            }


            // A failed browse yields an empty string and therefore an empty array. Callers cannot
            // tell failure apart from a server with no databases.
            string outConnectionString = SqlBrowseConnectHelper(connectionString);

            //Parse and extract the list of databases from the connection string
            return GetOdbcAttributeValueList(outConnectionString, OdbcConnectAttribute.Databases);
        }

        public static void GetDatabaseNamesAsync(string serverName, AuthenticationMode authenticationMode, string username,
            string password, WaitCallback callback, ISynchronizeInvoke invoker)
        {
            GetDatabaseNamesAsyncHandler asyncHandler = new GetDatabaseNamesAsyncHandler(
                serverName, authenticationMode, username, password, callback, invoker);
            // The browse runs on a thread-pool thread. The result reaches the caller only through
            // the callback.
            ThreadPool.QueueUserWorkItem(asyncHandler.DoWorkCallback);
        }

        public static string[] GetServerNames()
        {
            // "DRIVER={SQL Server};". Browse all available sql server instances
            string connectString = "DRIVER={SQL Server};";
            string outConnectionString = SqlBrowseConnectHelper(connectString);

            return GetOdbcAttributeValueList(outConnectionString, OdbcConnectAttribute.Servers);
        }

        public static void GetServerNamesAsync(WaitCallback callback, ISynchronizeInvoke invoker)
        {
            GetServerNamesAsyncHandler asyncHandler = new GetServerNamesAsyncHandler(callback, invoker);
            ThreadPool.QueueUserWorkItem(asyncHandler.DoWorkCallback);
        }

        /// <summary>
        /// Unlike the ODBC path, this method does not catch anything. A failed Open or query throws
        /// to the caller, and the async handler swallows it. Names come from the DATABASE_NAME
        /// column of sp_databases.
        /// </summary>
        private static string[] GetDatabaseListTrustedConnectHack(string serverName)
        {
            //connect to the master database. In order to enumerate a list of databases you must be connected
            //to the master database (unless you are enumerating a sqlserver < sql2000)
            
            string connectionString = "SERVER=" + serverName + ";DATABASE=master;Integrated Security=SSPI";

            ArrayList databaseNames = new ArrayList();

            using (SqlConnection masterConnection = new SqlConnection(connectionString))
            {
                masterConnection.Open();

                using (SqlCommand queryCommand = masterConnection.CreateCommand())
                {
                    queryCommand.CommandType = CommandType.StoredProcedure;
                    queryCommand.CommandText = "sp_databases"; 
                    using (IDataReader masterSysDataBasesReader = queryCommand.ExecuteReader())
                    {
                        while (masterSysDataBasesReader.Read())
                        {
                            databaseNames.Add(masterSysDataBasesReader["DATABASE_NAME"]);
                        }
                    }
                }
            }
            // ToArray(typeof(string)) needs every collected value to be a string. Any other value
            // makes the cast throw.
            return (string[]) databaseNames.ToArray(typeof(string));
        }

        //processes a given partial connection string against the SQL Server driver
        // and returns the completed  connection string returned by the DRIVER
        //empty if failed
        private static string SqlBrowseConnectHelper(string driverConnectString)
        {
            // Both handles start as Zero so the finally block frees only what was actually
            // allocated.
            IntPtr environmentHandle = IntPtr.Zero;
            IntPtr connectionHandle = IntPtr.Zero;

            try
            {
                //Allocate an Environment handle
                environmentHandle = NativeMethods_Odbc32.CreateEnvironmentHandle(NativeMethods_Odbc32.EnvAttributeOdbcVersion.SQL_OV_ODBC3);
                if (environmentHandle == IntPtr.Zero)
                    return string.Empty;
                
                // Allocate connnection handle
                string sqlState;
                if (!NativeMethods_Odbc32.Succeeded(NativeMethods_Odbc32.SQLAllocHandle(
                    NativeMethods_Odbc32.HandleTypeIdentifier.SQL_HANDLE_DBC, environmentHandle, out connectionHandle)))
                {
                    NativeMethods_Odbc32.GetErrorMessageForHandle(
                        NativeMethods_Odbc32.HandleTypeIdentifier.SQL_HANDLE_ENV, environmentHandle, out sqlState);
                    return string.Empty;
                }

                StringBuilder connectionOutBuilder = new StringBuilder(2048);
                ushort stringLength;

                // With a partial connection string, SQLBrowseConnect returns SQL_NEED_DATA and
                // lists the choices for the next missing attribute in braces inside the output.
                // The output is capped at the builder's capacity of 2048 characters.
                NativeMethods_Odbc32.SqlResultCode result = NativeMethods_Odbc32.SQLBrowseConnect(connectionHandle, driverConnectString,
                    (ushort)driverConnectString.Length, connectionOutBuilder, (ushort)connectionOutBuilder.Capacity, out stringLength);

                // Every other result, SQL_SUCCESS included, is treated as having no list to offer.
                if (result != NativeMethods_Odbc32.SqlResultCode.SQL_NEED_DATA)
                {
                    return string.Empty;
                }

                string stateReturned;

                NativeMethods_Odbc32.GetErrorMessageForHandle(
                    NativeMethods_Odbc32.HandleTypeIdentifier.SQL_HANDLE_DBC, connectionHandle, out stateReturned);

                // Only an empty state or 01000 counts as success. Any other diagnostic state
                // discards the output.
                if (!String.IsNullOrEmpty(stateReturned) && stateReturned != "01000")
                    return string.Empty;

                return connectionOutBuilder.ToString();
            }
            catch (Exception)
            {
                // Every failure, thrown or returned, maps to an empty string, so browsing never
                // throws from here.
                return string.Empty;
            }
            finally
            {
                // Both helpers skip Zero handles and swallow exceptions, so cleanup cannot mask
                // the return value.
                NativeMethods_Odbc32.FreeEnvironmentHandleSafely(environmentHandle);
                NativeMethods_Odbc32.FreeConnectionHandleSafely(connectionHandle);
            }
        }

        // retrieves a list of attribute values from an odbc partial connection string
        private static string[] GetOdbcAttributeValueList(string connectString, OdbcConnectAttribute connectAttribute)
        {
            // Only the first brace pair is read. For example, "DATABASE:Database={master,sales};"
            // yields {"master", "sales"}. Items are split on commas and not trimmed. A string
            // without braces, or an empty one, yields an empty array.
            int openBrace = connectString.IndexOf('{') + 1;
            if (openBrace >= 0)
            {
                int closeBrace = connectString.IndexOf('}', openBrace);
                if ((closeBrace - openBrace) > 0)
                {
                    return connectString.Substring(openBrace, closeBrace - openBrace).Split(new char[] { ',' });
                }
            }
            return new string[0];
        }

        private sealed class GetDatabaseNamesAsyncHandler
        {
            private readonly string _serverName;
            private readonly AuthenticationMode _authenticationMode;
            private readonly string _username;
            private readonly string _password;
            private readonly WaitCallback _callback;
            private readonly ISynchronizeInvoke _invoker;

            public GetDatabaseNamesAsyncHandler(string serverName, AuthenticationMode authenticationMode, string username,
                string password, WaitCallback callback, ISynchronizeInvoke invoker)
            {
                _serverName = serverName;
                _authenticationMode = authenticationMode;
                _username = username;
                _password = password;
                _callback = callback;
                _invoker = invoker;
            }

            internal void DoWorkCallback(object unused)
            {
                // Starts empty so the callback still receives an array when the browse throws.
                string[] databaseNames = new string [0];
                try
                {
                    databaseNames = SqlServerBrowser.GetDatabaseNames(_serverName, _authenticationMode, _username,
                                        _password);
                }
                // We have to ignore exceptions.
                // Getting database names is an additional convenience feature, not a basic necessity.
                catch (Exception)
                {
                }
                finally
                {
                    // The finally block delivers a result whether or not the browse succeeded. A
                    // null callback means nothing is delivered.
                    if (_callback != null)
                    {
                        if (_invoker != null)
                        {
                            // Only a Control whose handle exists and is not disposed receives the
                            // result, marshalled through BeginInvoke. Any other invoker gets only
                            // a trace warning.
                            Control controlInvoker = _invoker as Control;
                            //If the handle is created, it won't throw an exceptions.
                            if (controlInvoker != null && controlInvoker.IsHandleCreated && !controlInvoker.IsDisposed)
                            {
                                _invoker.BeginInvoke(_callback, new object[] { databaseNames});
                            }
                            else // This is an emergency measure. Closing this dialog would be better.
                            {
                                Trace.TraceWarning("Get database names callback invoker is destroyed. Ignoring callback.");
                            }
                        }
                        else
                        {
                            //No synchronization
                            _callback(databaseNames);
                        }
                    }
                }
            }
        }

        private sealed class GetServerNamesAsyncHandler
        {
            private readonly WaitCallback _callback;
            private readonly ISynchronizeInvoke _invoker;

            internal GetServerNamesAsyncHandler(WaitCallback callback, ISynchronizeInvoke invoker)
            {
                // Unlike the database handler, this one requires a callback.
                if (callback == null)
                    throw new ArgumentNullException("callback");

                _callback = callback;
                _invoker = invoker;
            }

            internal void DoWorkCallback(object unused)
            {
                // Starts empty so the callback still receives an array when the browse throws.
                string[] serverNames = new string[0];

                try
                {
                    serverNames = SqlServerBrowser.GetServerNames();
                }
                    // We have to ignore exceptions.
                    // Getting server names is an additional convenience feature, not a basic necessity.
                catch (Exception)
                {
                }
                finally
                {
                    if (_callback != null)
                    {
                        if (_invoker != null)
                        {
                            // Same delivery rule as the database handler: only a live Control
                            // invoker gets the result, and everything else is traced and dropped.
                            Control controlInvoker = _invoker as Control;
                            //If the handle is created, it won't throw an exceptions.
                            if (controlInvoker != null && controlInvoker.IsHandleCreated && !controlInvoker.IsDisposed)
                            {
                                _invoker.BeginInvoke(_callback, new object[] { serverNames });
                            }
                            else // This is an emergency measure. Closing this dialog would be better.
                            {
                                Trace.TraceWarning("Get server names callback invoker is destroyed. Ignoring callback.");
                            }
                        }
                        else
                        {
                            //No synchronization
                            _callback(serverNames);
                        }
                    }
                }
            }
        }

        private static class NativeMethods_Odbc32
        {
            //One of the three environment attributes
            internal enum EnvAttribute : ushort
            {
                SQL_ATTR_ODBC_VERSION = 200
                , SQL_ATTR_CONNECTION_POOLING = 201
                , SQL_ATTR_CP_MATCH = 202
            }

            //SQL_ATTR_ODBC_VERSION
            internal enum EnvAttributeOdbcVersion : uint
            {
                SQL_OV_ODBC2 = 2
                , SQL_OV_ODBC3 = 3
            }

            internal enum HandleTypeIdentifier : short
            {
                SQL_HANDLE_ENV = 1
                , SQL_HANDLE_DBC = 2
                , SQL_HANDLE_STMT = 3
                , SQL_HANDLE_DESC = 4
            }

            //Return Codes for ODBC APIs. 
            internal enum SqlResultCode : short
            {
                SQL_SUCCESS = 0
                , SQL_SUCCESS_WITH_INFO = 1
                , SQL_NO_DATA = 100
                , SQL_ERROR = (-1)
                , SQL_INVALID_HANDLE = (-2)
                , SQL_STILL_EXECUTING = 2
                , SQL_NEED_DATA = 99
            }


            [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
            internal static extern SqlResultCode SQLAllocHandle(HandleTypeIdentifier HandleType,
                                                                IntPtr InputHandle, out IntPtr OutputHandle);

            [DllImport("odbc32.dll", SetLastError = true)]
            internal static extern SqlResultCode SQLSetEnvAttr(IntPtr EnvironmentHandle, EnvAttribute Attribute, IntPtr ValuePtr, int StringLength);

            [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
            internal static extern SqlResultCode SQLBrowseConnect(IntPtr ConnectionHandle, String InConnectionString,
                ushort StringLength1, StringBuilder OutConnectionString, ushort BufferLength, out ushort StringLength2Ptr);

            [DllImport("odbc32.dll")]
            private static extern SqlResultCode SQLDisconnect(IntPtr ConnectionHandle);

            [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
            private static extern SqlResultCode SQLFreeHandle(HandleTypeIdentifier HandleType, IntPtr InputHandle);

            [DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
            private static extern SqlResultCode SQLGetDiagRec(HandleTypeIdentifier HandleType, IntPtr Handle,
                short RecNumber, StringBuilder SQLState, out int NativeErrorPtr, StringBuilder MessageText, short BufferLength,
                out short TextLengthPtr);

            internal static bool Succeeded(SqlResultCode result)
            {
                // SQL_NEED_DATA does not count as success here, which is why
                // SqlBrowseConnectHelper checks it separately.
                return (((short)result == (short)SqlResultCode.SQL_SUCCESS) ||
                        (result == SqlResultCode.SQL_SUCCESS_WITH_INFO));
            }

            // Allocates the Environment handle and sets the neccessary attributes.
            internal static IntPtr CreateEnvironmentHandle(EnvAttributeOdbcVersion odbcVersion)
            {
                IntPtr environmentHandle = IntPtr.Zero;

                try
                {
                    // Allocate Environment Handle
                    if (!Succeeded(SQLAllocHandle(HandleTypeIdentifier.SQL_HANDLE_ENV, IntPtr.Zero, out environmentHandle)))
                    {
                        environmentHandle = IntPtr.Zero;
                        return environmentHandle;
                    }

                    // ODBC passes integer attributes by value in the pointer slot, so the length
                    // argument is 0.
                    IntPtr odbcVersionAttribute = new IntPtr((int)odbcVersion);

                    // Set the ODBC version
                    if (!Succeeded(SQLSetEnvAttr(environmentHandle, EnvAttribute.SQL_ATTR_ODBC_VERSION, odbcVersionAttribute, 0)))
                    {
                        // A handle whose version could not be set is freed, so callers only ever
                        // get a configured handle or Zero.
                        FreeEnvironmentHandleSafely(environmentHandle);
                        environmentHandle = IntPtr.Zero;
                        return environmentHandle;
                    }
                }
                catch (Exception)
                {
                    FreeEnvironmentHandleSafely(environmentHandle);
                    return IntPtr.Zero;
                }

                return environmentHandle;
            }

            // Returns the last error message from a given handle.
            internal static string GetErrorMessageForHandle(HandleTypeIdentifier handleType, IntPtr handle, out string sqlState)
            {
                try
                {
                    StringBuilder sqlStateStr = new StringBuilder(128);
                    int nativeError;
                    StringBuilder message = new StringBuilder(1024);
                    short bufferLength;

                    // Only the first diagnostic record is read. sqlState is assigned even when the
                    // call fails and may then be empty.
                    SqlResultCode result = SQLGetDiagRec(handleType, handle, 1, sqlStateStr, out nativeError, message,
                                                              (short) message.Capacity, out bufferLength);

                    sqlState = sqlStateStr.ToString();
                    if (!Succeeded(result))
                        return string.Empty;

                    return message.ToString();
                }
                catch (Exception)
                {
                    sqlState = String.Empty;
                    return string.Empty;
                }
            }

            internal static void FreeEnvironmentHandleSafely(IntPtr environmentHandle)
            {
                try
                {
                    if (environmentHandle != IntPtr.Zero)
                        SQLFreeHandle(HandleTypeIdentifier.SQL_HANDLE_ENV, environmentHandle);
                }
                catch (Exception)
                {
                    // We have to ignore exceptions.
                    // Closing the handle is an additional convenience feature, not a basic necessity.    
                }
            }

            internal static void FreeConnectionHandleSafely(IntPtr connectionHandle)
            {
                try
                {
                    if (connectionHandle != IntPtr.Zero)
                    {
                        // ODBC refuses to free a connection handle that is still connected, so
                        // disconnect comes first.
                        SQLDisconnect(connectionHandle);
                        SQLFreeHandle(HandleTypeIdentifier.SQL_HANDLE_DBC, connectionHandle);
                    }
                }
                catch (Exception)
                {
                    // We have to ignore exceptions.
                    // Closing the handle is an additional convenience feature, not a basic necessity.
                }
            }
        }
    }
}
