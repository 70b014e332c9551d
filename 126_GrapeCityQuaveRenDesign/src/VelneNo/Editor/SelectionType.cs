/*
 * Selection shape, which is none, stream or block, and is marked Serializable.
 */
using System;

namespace VelneNo.Editor
{
	[Serializable]
	internal enum SelectionType
	{
		None,
		Stream,
		Block
	};
}
