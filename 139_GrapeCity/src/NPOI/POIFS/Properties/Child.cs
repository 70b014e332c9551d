using NPOI.POIFS.Properties;
using NPOI.POIFS.Storage;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Record;

namespace NPOI.POIFS.Properties
{
	/// <summary>A member of a linked list of children.</summary>
	internal interface Child
	{
		/// <summary>The previous child.</summary>
		Child PreviousChild { get; set; }

		/// <summary>The next child.</summary>
		Child NextChild { get; set; }
	}
}
