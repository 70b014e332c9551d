using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// An object model of a style sheet.
	/// </summary>
	[Serializable]
	public sealed class StyleSheet : List<Style>
	{
		/// <summary>
		/// Initializes a new instance of the StyleSheet class.
		/// </summary>
		public StyleSheet()
		{
		}

		/// <summary>
		/// Gets or updates a value indicating whether the style sheet has been upgraded to the latest version.
		/// </summary>
		internal bool AutoUpgrade { get; set; }

		/// <summary>
		/// Gets a style by name.
		/// </summary>
		public Style this[string styleName] => this.FirstOrDefault(x => x.Name == styleName);

		/// <summary>
		/// Loads a style sheet from a stream.
		/// </summary>
		/// <param name="stream">A stream of data to be loaded.</param>
		public static StyleSheet Load(Stream stream)
		{
			// Parses the XML and then checks it in a fixed order. Names come first, then parent
			// links are resolved, then cycles are checked, because the cycle walk follows
			// ParentStyle links that exist only after SetParents.
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			Manager manager = new Manager();
			// Setting XmlResolver to null stops the reader from fetching external DTDs or entities
			// referenced by the stream.
			using (ManagedXmlReader reader = new ManagedXmlReader(new XmlTextReader(stream) { XmlResolver = null }, new Manager()))
			{
				SurrogateBase styleSheetSurrogate = manager.Surrogates.GetSurrogate(typeof(StyleSheet));
				StyleSheet styleSheet = (StyleSheet)styleSheetSurrogate.Read(reader);
				// Any two styles with the same name make loading throw.
				foreach (Style style in styleSheet)
					styleSheet.CheckStyleName(style.Name, style);
				styleSheet.SetParents();
				foreach (Style style in styleSheet)
					CheckStyleHierarchy(style);
				return styleSheet;
			}
		}

		/// <summary>
		/// Saves the style sheet to stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		public void Save(Stream stream)
		{
			// Writes UTF-16 indented XML through the same surrogate type used by Load.
			if (stream == null) throw new ArgumentNullException(nameof(stream));
			using (XmlWriter xmlWriter = new XmlTextWriter(stream, Encoding.Unicode) { Formatting = Formatting.Indented })
			{
				Manager manager = new Manager();
				SurrogateBase surrogate = manager.Surrogates.GetSurrogate(typeof(StyleSheet));
				surrogate.Write(this, xmlWriter);
			}
		}

		private void SetParents()
		{
			foreach (Style style in this)
			{
				// An unknown parent name leaves ParentStyle null instead of throwing.
				string parentName = style.ParentName;
				if (parentName != String.Empty)
					style.ParentStyle = this.FirstOrDefault(x => x.Name == parentName);
			}
		}

		private void CheckStyleName(string styleName, Style ignoringStyle)
		{
			if (styleName == null)
				throw new ArgumentNullException(nameof(styleName));
			if (ignoringStyle == null)
				throw new ArgumentNullException(nameof(ignoringStyle));
			// The style itself is skipped by reference, so only a second style with the same name
			// counts as a duplicate.
			if (this.Any(style => !object.ReferenceEquals(style, ignoringStyle) && style.Name == styleName))
				throw new Exception("Another style with same name already exists");
		}

		private static void CheckStyleHierarchy(Style style)
		{
			// Follows the parent chain until it ends at null, and throws if the chain leads back
			// to the starting style or to a style already passed. For example, A→B→A fails for A.
			var visited = new List<Style>();
			Style parentStyle = style;
			do
			{
				parentStyle = parentStyle.ParentStyle;
				if (object.ReferenceEquals(style, parentStyle) || visited.Any(v => object.ReferenceEquals(v, parentStyle)))
					throw new Exception("Cyclic hierarchy of styles!");
				visited.Add(parentStyle);
			} while (parentStyle != null);
		}
	}
}
