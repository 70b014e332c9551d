/*
 * Lists three storage kinds for resources: Unmanaged, Managed and ManagedNoDispose.
 */
using GrapeCity.QuaveRen.Core.Document;
using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Core.Document.ResourceStorage
{
	internal enum ResourceStorageType
	{
		Unmanaged,
		Managed,
		ManagedNoDispose
	}
}
