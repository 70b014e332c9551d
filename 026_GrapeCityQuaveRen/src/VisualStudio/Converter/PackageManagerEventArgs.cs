/*
 * Carries the project, package, version, progress position and any exception of one package
 * install or uninstall step to event handlers, and turns the stored exception into text for
 * display.
 */
using System;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class PackageManagerEventArgs : EventArgs
    {
        public string ProjectName;
        public string PackageName;
        public string PackageVersion;

        public int Index;
        public int Total;

        public string Message;

        public Exception Error;

        public PackageManagerEventArgs()
        {
        }

        /// <summary>
        /// Index and Total default to zero, which is what callers get when they report no progress
        /// position.
        /// </summary>
        public PackageManagerEventArgs(string prjName, string pkgName, string pkgVer = null, int index = 0, int total = 0)
        {
            ProjectName = prjName;
            PackageName = pkgName;
            PackageVersion = pkgVer;
            Index = index;
            Total = total;
        }

        /// <summary>
        /// Requires Error to be set. For an exception whose type is named
        /// PackageReferenceRollbackException, the message is followed by each entry of its
        /// LogMessages collection, read by reflection through Count, the indexer Item and each
        /// item's Message, one per line; any other exception returns only its Message, with no
        /// trailing line break.
        /// </summary>
        public string GetErrorMessage()
        {
            var errType = Error.GetType();
            var errorMessage =  Error.Message + "\r\n";

            if (errType.Name == "PackageReferenceRollbackException")
            {
                var logMsgs = errType.GetProperty("LogMessages");
                if (logMsgs != null)
                {
                    var itemProperty = logMsgs.GetValue(Error);

                    var valueProperty = itemProperty.GetType().GetProperty("Item");
                    var count = (int)itemProperty.GetType().GetProperty("Count").GetValue(itemProperty);

                    for (int i = 0; i < count; i++)
                    {
                        var item = valueProperty.GetValue(itemProperty, new object[] { i });
                        var itemMessageProperty = item.GetType().GetProperty("Message");

                        errorMessage += itemMessageProperty.GetValue(item) + "\r\n";
                    }
                }

                return errorMessage;
            }

            return Error.Message;
        }
    }
}
