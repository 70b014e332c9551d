/*
 * Declares Excel's COM real-time data server interface with DispIds 10 to 15. The server gets an
 * IRTDUpdateEvent callback at start, connects, refreshes and disconnects topics by integer id, and
 * answers heartbeat and terminate calls.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel;

[ComImport]
[Guid("EC0E6191-DB51-11D3-8F3E-00C04F3651B8")]
[TypeIdentifier]
public interface IRtdServer
{
	[DispId(10)]
	int ServerStart(IRTDUpdateEvent callback);

	[DispId(11)]
	object ConnectData(int topicId, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)] ref Array strings, ref bool newValues);

	[return: MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_VARIANT)]
	[DispId(12)]
	Array RefreshData(ref int topicCount);

	[DispId(13)]
	void DisconnectData(int topicId);

	[DispId(14)]
	int Heartbeat();

	[DispId(15)]
	void ServerTerminate();
}
