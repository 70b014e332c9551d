/*
 * Base for layout definitions; each subclass names its layout type as a string.
 */
using System;

namespace DataVisualization.models
{
	abstract class _LayoutDefinition
	{
		public abstract String _type();
	}
}
