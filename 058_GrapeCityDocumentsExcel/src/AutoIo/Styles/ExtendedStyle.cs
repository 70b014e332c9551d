/*
 * Groups three optional parts under one style object. A StyleRule is reached through FontSetting
 * and Items. A StyleFlags is reached through Caption, Tooltip, Visible and Enabled. An
 * ExtendedStyleData holds Name, Type, Version and an Extra JSON object. As in CombinedStyle, each
 * part is created on the first assignment to any of its properties, and getters return null while
 * it is absent. Core and Flags expose the rule and flags parts whole, so replacing them changes
 * what the wrapper properties read.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class ExtendedStyle : IWorksheetStyleData
	{
		private StyleRule _core;
		public StyleRule Core
		{
			get { return _core; }
			set { _core = value; }
		}

		/// <summary>
		/// FontSetting and Items read and write the rule's Border and Borders slots.
		/// </summary>
		public StyleKey FontSetting
		{
			get { return _core?.Border; }
			set
			{
				if (_core == null)
				{
					_core = new StyleRule();
				}
				_core.Border = value;
			}
		}

		public IReadOnlyList<RangeEntry> Items
		{
			get { return _core?.Borders; }
			set
			{
				if (_core == null)
				{
					_core = new StyleRule();
				}
				_core.Borders = value;
			}
		}

		private StyleFlags _flags;
		public StyleFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		/// <summary>
		/// Caption, Tooltip, Visible and Enabled map in that order onto the flags' FillColor,
		/// PatternColor, IsEnabled and IsHidden slots, the same slots CombinedStyle exposes under
		/// those names.
		/// </summary>
		public string Caption
		{
			get { return _flags?.FillColor; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.FillColor = value;
			}
		}

		public string Tooltip
		{
			get { return _flags?.PatternColor; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.PatternColor = value;
			}
		}

		public bool? Visible
		{
			get { return _flags?.IsEnabled; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.IsEnabled = value;
			}
		}

		public bool? Enabled
		{
			get { return _flags?.IsHidden; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.IsHidden = value;
			}
		}

		private ExtendedStyleData _extended;

		/// <summary>
		/// Shared by the four setters below so the extended part is created once and then reused.
		/// </summary>
		private void EnsureExtended()
		{
			if (_extended == null)
			{
				_extended = new ExtendedStyleData();
			}
		}

		public string Name
		{
			get { return _extended?.Name; }
			set
			{
				EnsureExtended();
				_extended.Name = value;
			}
		}

		public string Type
		{
			get { return _extended?.Type; }
			set
			{
				EnsureExtended();
				_extended.Type = value;
			}
		}

		public string Version
		{
			get { return _extended?.Version; }
			set
			{
				EnsureExtended();
				_extended.Version = value;
			}
		}

		/// <summary>
		/// The JObject is stored by reference as given, so later edits made through another holder
		/// of it show up here.
		/// </summary>
		public JObject Extra
		{
			get { return _extended?.Extra; }
			set
			{
				EnsureExtended();
				_extended.Extra = value;
			}
		}

		public override bool Equals(object obj)
		{
			// Each part is compared with its own equality, and a null part equals only a null
			// part.
			return obj is ExtendedStyle other &&
				   EqualityComparer<StyleRule>.Default.Equals(_core, other._core) &&
				   EqualityComparer<StyleFlags>.Default.Equals(_flags, other._flags) &&
				   EqualityComparer<ExtendedStyleData>.Default.Equals(_extended, other._extended) &&
				   Enabled == other.Enabled;
		}

		public override int GetHashCode()
		{
			int hashCode = -1916294212;
			hashCode = hashCode * -1521134295 + EqualityComparer<StyleRule>.Default.GetHashCode(_core);
			hashCode = hashCode * -1521134295 + EqualityComparer<StyleFlags>.Default.GetHashCode(_flags);
			hashCode = hashCode * -1521134295 + EqualityComparer<ExtendedStyleData>.Default.GetHashCode(_extended);
			hashCode = hashCode * -1521134295 + Enabled.GetHashCode();
			return hashCode;
		}
	}
}
