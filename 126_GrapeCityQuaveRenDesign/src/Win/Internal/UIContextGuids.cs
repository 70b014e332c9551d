/*
 * Supplies fixed GUIDs for the designer, data, code, preview and data explorer UI contexts; each
 * getter parses a constant string into a new Guid, so repeated reads compare equal.
 */
using System;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal static class UIContextGuids
	{
		public static Guid DesignerUIContext
		{
			get
			{
				return new Guid("fd4e3323-97eb-4110-b0d5-967e76a4ccf0");
			}
		}
		public static Guid DataUIContext
		{
			get
			{
				return new Guid("95323EC1-4921-4696-80A4-F38E26C7F9D7");
			}
		}
		public static Guid CodeUIContext
		{
			get
			{
				return new Guid("3074D6AC-FFA3-47de-8EBF-65C5C85706BD");
			}
		}
		public static Guid PreviewUIContext
		{
			get
			{
				return new Guid("A0F5C384-2AFB-4669-8633-FD8F97F1B0D2");
			}
		}
		public static Guid DataExplorerUIContext
		{
			get
			{
				return new Guid("1BD9A2DC-7FD6-4b1a-90F7-5E311CB2E944");
			}
		}
	}
}
