/*
 * Holds custom expression source, code module names and class instances as one serializable unit,
 * and reports whether any of them carries content.
 */
using System;

namespace GrapeCity.QuaveRen.Expressions.Remote
{
	[Serializable]
	internal sealed class CustomCode
	{
		public string Code
		{
			get;
			set;
		}

		public string[] CodeModules
		{
			get;
			set;
		}

		public CodeClassInstance[] ClassInstances
		{
			get;
			set;
		}

		public bool IsEmpty
		{
			get
			{
				// True only when Code is null or empty and both arrays are null or zero-length.
				if (string.IsNullOrEmpty(Code))
				{
					if (CodeModules != null)
					{
						if (CodeModules.Length != 0)
						{
							return false;
						}
					}
					if (ClassInstances != null)
					{
						return ClassInstances.Length == 0;
					}
					return true;
				}
				return false;
			}
		}
	}
}
