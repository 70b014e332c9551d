/*
 * Holds the layout settings of one band in a banded list (height, keep-together, grow and shrink
 * flags, background color, visibility and action) and reads and writes them as designer XML. Each
 * public setter stores its value and then calls the owning list's UpdateCustomReportItemAndNotify,
 * so values loaded from XML through those setters also raise notifications. WriteXml wraps
 * WriteXmlProperties in an element named after the band and writes only values that differ from
 * the constructor defaults. ReadXml hands each child element to ReadXmlProperty and stops at the
 * band's own end element. Report items are read as names only, and InitializeReportItems must run
 * afterwards to resolve them through FindReportItem.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using System.Xml;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList
{
	internal abstract class Band : IInteractiveReportItem
	{
		/// <summary>
		/// WriteXmlProperties leaves out Height when it equals this zero length, so a band that has
		/// no Height element keeps this value.
		/// </summary>
		private static readonly Length DefaultHeight = Length.Zero;
		private Length _height;
		private bool _keepTogether;
		private bool _canGrow;
		private bool _canShrink;
		private string _name;
		private Style _style;
		private readonly ReportItemCollection _reportItems;
		/// <summary>
		/// Holds the names collected by ReadReportItems until InitializeReportItems resolves them
		/// into _reportItems and clears the list.
		/// </summary>
		private readonly List<string> _reportItemNames;
		private readonly BandedListComponent _bandedList;
		private readonly string _bandName;
		private Action _action;
		/// <summary>
		/// An empty ToggleItem and a constant False Hidden are the values IsDefaultToggleItem and
		/// IsDefaultHidden accept, so a new band writes no Visibility element.
		/// </summary>
		private string _toggleItem = string.Empty;
		private ExpressionInfo _hidden = ExpressionInfo.FromString(bool.FalseString);

		#region Contructors

		protected Band(BandedListComponent bandedList, string bandName)
		{
			_bandedList = bandedList;
			_bandName = bandName;

			_height = DefaultHeight;
			_canGrow = true;
			// CanGrow and KeepTogether start true and CanShrink starts false. The writer emits
			// each flag only when it differs from these values, and the reader leaves a flag
			// unchanged when its element is absent.
			_keepTogether = true;

			_reportItems = new ReportItemCollection();
			_reportItemNames = new List<string>();

			_style = new Style();
			_action = new Action();
		}

		#endregion

		#region Properties

		public Action Action
		{
			get { return _action; }
			set
			{
				_action = value;
				// Every assignment triggers its own notification, so setting several properties in
				// a row notifies the list once for each.
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets the ToggleItem.
		/// </summary>
		internal string ToggleItem
		{
			get { return _toggleItem; }

			set
			{
				_toggleItem = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets the Hidden expression.
		/// </summary>
		internal ExpressionInfo Hidden
		{
			get { return _hidden; }

			set
			{
				_hidden = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		internal Length Height
		{
			get { return _height; }

			set
			{
				// SetHeight stores the value without notifying, for callers that handle
				// notification themselves.
				SetHeight(value);
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		internal void SetHeight(Length height)
		{
			_height = height;
		}

		/// <summary>
		/// Gets or sets whether to keep together.
		/// </summary>
		internal bool KeepTogether
		{
			get { return _keepTogether; }

			set
			{
				_keepTogether = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets whether it can grow.
		/// </summary>
		internal bool CanGrow
		{
			get { return _canGrow; }

			set
			{
				_canGrow = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets or sets whether it can shrink.
		/// </summary>
		internal bool CanShrink
		{
			get { return _canShrink; }

			set
			{
				_canShrink = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		/// <summary>
		/// Gets the name.
		/// </summary>
		internal string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Sets the name.
		/// </summary>
		/// <param name="name"></param>
		internal void SetName(string name)
		{
			_name = name;
		}

		/// <summary>
		/// Gets the report item collection.
		/// </summary>
		internal ReportItemCollection ReportItems
		{
			get { return _reportItems; }
		}

		/// <summary>
		/// Represents the element style of the report item.
		/// </summary>
		public Style Style
		{
			get { return _style; }
			set
			{
				_style = value;
				_bandedList.UpdateCustomReportItemAndNotify();
			}
		}

		#endregion

		#region Xml Serialization

		protected virtual void WriteXmlProperties(XmlWriter writer)
		{
			// Height is written only when it is valid and non-zero; a zero height is omitted and
			// reads back as DefaultHeight.
			if (Height.IsValid && Height != DefaultHeight)
				writer.WriteElementString("Height", Height.ToString());

			// KeepTogether and CanGrow are written only when false, and CanShrink only when true,
			// mirroring the constructor defaults.
			if (KeepTogether != true)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(KeepTogether));

			if (CanGrow != true)
				writer.WriteElementString("CanGrow", XmlConvert.ToString(CanGrow));

			if (CanShrink == true)
				writer.WriteElementString("CanShrink", XmlConvert.ToString(CanShrink));


			// Only each item's name is written, as a ReportItemReference; ReadReportItems reads
			// those names back and InitializeReportItems looks them up.
			if (ReportItems != null && ReportItems.Count > 0)
			{
				writer.WriteStartElement("ReportItems");
				foreach (var ri in ReportItems)
				{
					writer.WriteStartElement("ReportItemReference");
					writer.WriteAttributeString("Name", ri.Name);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			// Only BackgroundColor is persisted, and ReadStyle reads nothing else back.
			if (Style != null)
			{
				writer.WriteStartElement("Style");
				writer.WriteElementString("BackgroundColor", Style.BackgroundColor);
				writer.WriteEndElement();
			}
			// The Visibility element is written when either Hidden or ToggleItem is non-default,
			// and it contains only the non-default child.
			if (!IsDefaultHidden || !IsDefaultToggleItem)
			{
				writer.WriteStartElement("Visibility");

				if (!IsDefaultHidden)
				{
					writer.WriteStartElement("Hidden");
					writer.WriteString(Hidden.ToString());
					writer.WriteEndElement();
				}

				if(!IsDefaultToggleItem)
				{
					writer.WriteStartElement("ToggleItem");
					writer.WriteString(ToggleItem);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			// The Action element is written only if at least one part is set. The null-conditional
			// counts treat a missing Slice, Slicers, ApplyParameters or Parameters as zero
			// entries.
			if (!Action.BookmarkLink.IsEmptyString
				|| !Action.Hyperlink.IsEmptyString
				|| !Action.Drillthrough.ReportName.IsEmptyString
				|| (Action.Slice?.Slicers?.Count ?? 0) != 0
				|| (Action.ApplyParameters?.Parameters?.Count ?? 0) != 0)
				WriteXmlAction(writer, Action);
		}

		/// <summary>
		/// Children are written in a fixed order: BookmarkLink, Drillthrough, Hyperlink, Slice,
		/// ApplyParameters. ReadAction matches children by name, so it does not depend on this
		/// order.
		/// </summary>
		protected void WriteXmlAction(XmlWriter writer, Action action)
		{
			writer.WriteStartElement("Action");
			if (!action.BookmarkLink.IsEmptyString)
				writer.WriteElementString("BookmarkLink", action.BookmarkLink.ToString());
			if (!action.Drillthrough.ReportName.IsEmptyString)
				WriteXmlDrillthrough(writer, action.Drillthrough);
			if (!action.Hyperlink.IsEmptyString)
				writer.WriteElementString("Hyperlink", action.Hyperlink.ToString());
			if ((action.Slice?.Slicers?.Count ?? 0) != 0)
				WriteXmlSlice(writer, action.Slice);
			if ((action.ApplyParameters?.Parameters?.Count ?? 0) != 0)
				WriteXmlApplyParameters(writer, action.ApplyParameters);
			writer.WriteEndElement();
		}

		protected void WriteXmlApplyParameters(XmlWriter writer, ApplyParametersAction action)
		{
			writer.WriteStartElement("ApplyParameters");
			{
				writer.WriteStartElement("Parameters");
				foreach (var param in action.Parameters)
				{
					writer.WriteStartElement("Parameter");
					writer.WriteAttributeString("Name", param.Name);
					// Value is omitted when it is the empty expression, and Type is omitted when
					// it is NotSet. ReadApplyParameter falls back to NotSet when Type is missing.
					if (param.Value != ExpressionInfo.EmptyString)
						writer.WriteElementString("Value", param.Value);
					if (param.Type != ApplyParameterType.NotSet)
						writer.WriteElementString("Type", param.Type.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		protected void WriteXmlDrillthrough(XmlWriter writer, Drillthrough drillthrough)
		{
			writer.WriteStartElement("Drillthrough");
			{
				// The Parameters block is emitted only when the first parameter has a non-empty
				// name; when it is emitted, every parameter in the collection is written.
				if (drillthrough.Parameters != null && drillthrough.Parameters.Count > 0 && drillthrough.Parameters[0].Name.Length > 0)
				{
					writer.WriteStartElement("Parameters");
					foreach (var p in drillthrough.Parameters)
					{
						writer.WriteStartElement("Parameter");
						writer.WriteAttributeString("Name", p.Name);
						// Omit is written unless it is empty or exactly "false" (case-sensitive).
						// Value is written in every case, as "" when it is the empty expression.
						if (p.Omit.Expression.Length > 0 && p.Omit.Expression != "false")
							writer.WriteElementString("Omit", p.Omit);
						writer.WriteElementString("Value", p.Value != ExpressionInfo.EmptyString ? p.Value : "");
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
				}
				// ReportName comes after Parameters. WriteXmlAction reaches this method only when
				// ReportName is non-empty.
				writer.WriteElementString("ReportName", drillthrough.ReportName.ToString());
			}
			writer.WriteEndElement();
		}

		protected void WriteXmlSlice(XmlWriter writer, SliceAction slice)
		{
			writer.WriteStartElement("Slice");
			{
				writer.WriteStartElement("Slicers");
				foreach (var slicer in slice.Slicers)
				{
					writer.WriteStartElement("Slicer");
					writer.WriteAttributeString("Name", slicer.Name);
					if (slicer.Value != ExpressionInfo.EmptyString)
						writer.WriteElementString("Value", slicer.Value);
					if (slicer.Type != SliceType.NotSet)
						writer.WriteElementString("Type", slicer.Type.ToString());
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Counts as default only when Hidden is a constant with a non-null expression that equals
		/// "False" ignoring case, so "false" and "FALSE" both qualify. A non-constant expression
		/// never counts as default.
		/// </summary>
		private bool IsDefaultHidden => Hidden is { IsConstant: true, Expression: { } } && string.Compare(Hidden.Expression, bool.FalseString, true) == 0;

		private bool IsDefaultToggleItem => String.IsNullOrEmpty(ToggleItem);

		/// <summary>
		/// Writes the element into the specified xml writer.
		/// </summary>
		internal void WriteXml(XmlWriter writer)
		{
			// The element name is the band name given to the constructor, and ReadXml uses the
			// same name to recognise the end of the band.
			writer.WriteStartElement(_bandName);

			WriteXmlProperties(writer);

			writer.WriteEndElement();
		}

		/// <summary>
		/// Reads the xml properties of the element from the specified reader.
		/// </summary>
		/// <param name="reader">An "System.Xml.XmlTextReader" instance
		/// which reads the designer xml file.
		/// </param>
		protected virtual void ReadXmlProperty(XmlTextReader reader)
		{
			// read the main nodes
			switch (reader.LocalName)
			{
				// Values are assigned through the public setters, so each one notifies the list.
				// Unknown element names are ignored, and ReadXml's loop then walks through their
				// children.
				case "Height":
					Height = new Length(reader.ReadString());
					break;

				case "KeepTogether":
					// Convert.ToBoolean accepts "true" and "false" in any case, which covers
					// XmlConvert's lowercase output; any other text throws FormatException.
					KeepTogether = Convert.ToBoolean(reader.ReadString());
					break;

				case "CanGrow":
					CanGrow = Convert.ToBoolean(reader.ReadString());
					break;

				case "CanShrink":
					CanShrink = Convert.ToBoolean(reader.ReadString());
					break;

				case "ReportItems":
					ReadReportItems(reader);
					break;

				case "Style":
					Style = ReadStyle(reader);
					break;

				case "Visibility":
					ReadVisibility(reader);
					break;

				case "Action":
					Action = ReadAction(reader);
					break;
			}
		}

		/// <summary>
		/// Reads the band element from the specified xml reader.
		/// </summary>
		/// <param name="reader">An "System.Xml.XmlTextReader" instance
		/// which reads the designer xml file.
		/// </param>
		internal void ReadXml(XmlTextReader reader)
		{
			// A self-closing band element has no children and no end element, so reading on would
			// consume the siblings that follow it.
			if (reader.IsEmptyElement)
				return;

			// read the nodes inside of this node.
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						ReadXmlProperty(reader);
						break;

					case XmlNodeType.EndElement:
						// Only the band's own end element stops the loop. End elements of nested
						// children are consumed by the sub-readers or skipped here.
						if (_bandName == reader.LocalName)
							return;
						break;
				}
			}
		}

		protected Style ReadStyle(XmlTextReader reader)
		{
			var style = new Style();

			// The name is captured before reading, because Read moves the reader off the start
			// element.
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "BackgroundColor")
						{
							// ReadString leaves the reader on BackgroundColor's end element, which
							// does not match elementName, so the loop continues until Style
							// closes.
							style.BackgroundColor = reader.ReadString();
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return style;
						break;
				}
			}

			return style;
		}

		private void ReadVisibility(XmlTextReader reader)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						string localName = reader.LocalName;
						switch (localName)
						{
							case "Hidden":
								// Hidden and ToggleItem go through their setters, which notify the
								// list.
								Hidden = ExpressionInfo.FromString(reader.ReadString());
								break;
							case "ToggleItem":
								ToggleItem = reader.ReadString();
								break; 
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Builds a fresh Action that the Action setter then assigns, replacing the previous one
		/// completely rather than merging into it.
		/// </summary>
		protected Action ReadAction(XmlTextReader reader)
		{
			var action = new Action();

			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						string localName = reader.LocalName;
						switch (localName)
						{
							case "BookmarkLink":
								action.BookmarkLink = ExpressionInfo.FromString(reader.ReadString());
								break;
							case "Drillthrough":
								// The drillthrough is filled in place on the new action's existing
								// Drillthrough object instead of being returned.
								ReadDrillthrough(reader, action.Drillthrough);
								break;
							case "Hyperlink":
								action.Hyperlink = ExpressionInfo.FromString(reader.ReadString());
								break;
							case "Slice":
								action.Slice = ReadSlice(reader);
								break;
							case "ApplyParameters":
								action.ApplyParameters = ReadApplyParameters(reader);
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return action;
						break;
				}
			}

			return action;
		}

		protected void ReadDrillthrough(XmlTextReader reader, Drillthrough drillthrough)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						string localName = reader.LocalName;
						switch (localName)
						{
							case "ReportName":
								drillthrough.ReportName = ExpressionInfo.FromString(reader.ReadString());
								break;
							case "Parameters":
								ReadParameters(reader, drillthrough.Parameters);
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		private ApplyParametersAction ReadApplyParameters(XmlTextReader reader)
		{
			var action = new ApplyParametersAction();

			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						string localName = reader.LocalName;
						switch (localName)
						{
							case "Parameters":
								ReadParameters(reader, action.Parameters);
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return action;
						break;
				}
			}

			return action;
		}

		/// <summary>
		/// This overload fills the ApplyParametersCollection; the overload further down handles a
		/// drillthrough's ParameterCollection.
		/// </summary>
		protected void ReadParameters(XmlTextReader reader, ApplyParametersCollection parameters)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if(reader.LocalName == "Parameter")
						{
							parameters.Add(ReadApplyParameter(reader));
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		private ApplyParameter ReadApplyParameter(XmlTextReader reader)
		{
			var param = new ApplyParameter();
			// The name is read before the IsEmptyElement check, because a self-closing Parameter
			// carries only its attributes.
			param.Name = reader.GetAttribute("Name");
			if (reader.IsEmptyElement)
				return param;
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Type":
								// Parsing ignores case; unrecognised text becomes NotSet, and
								// WriteXmlApplyParameters then omits Type.
								param.Type = Enum.TryParse(reader.ReadString(), true, out ApplyParameterType res)
									? res
									: ApplyParameterType.NotSet;
								break;
							case "Value":
								param.Value = ExpressionInfo.FromString(reader.ReadString());
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return param;
						break;
				}
			}

			return param;
		}

		protected SliceAction ReadSlice(XmlTextReader reader)
		{
			var slice = new SliceAction();

			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						string localName = reader.LocalName;
						switch (localName)
						{
							case "Slicers":
								ReadSlicers(reader, slice.Slicers);
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return slice;
						break;
				}
			}

			return slice;
		}

		protected void ReadParameters(XmlTextReader reader, ParameterCollection parameters)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "Parameter")
						{
							parameters.Add(ReadParameter(reader));
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		protected Parameter ReadParameter(XmlTextReader reader)
		{
			// Omit and Value are read as expressions; a parameter without them keeps whatever
			// defaults Parameter provides.
			var param = new Parameter();
			param.Name = reader.GetAttribute("Name");
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Omit":
								param.Omit = ExpressionInfo.FromString(reader.ReadString());
								break;
							case "Value":
								param.Value = ExpressionInfo.FromString(reader.ReadString());
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return param;
						break;
				}
			}

			return param;
		}

		protected void ReadSlicers(XmlTextReader reader, SlicersCollection slicers)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "Slicer")
						{
							slicers.Add(ReadSlicer(reader));
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		protected Slicer ReadSlicer(XmlTextReader reader)
		{
			// Mirrors ReadApplyParameter: the Name attribute first, then optional Type and Value
			// children, with unknown Type text mapped to NotSet.
			var param = new Slicer();
			param.Name = reader.GetAttribute("Name");
			if (reader.IsEmptyElement)
				return param;
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "Type":
								param.Type = Enum.TryParse(reader.ReadString(), true, out SliceType res)
									? res
									: SliceType.NotSet;
								break;
							case "Value":
								param.Value = ExpressionInfo.FromString(reader.ReadString());
								break;
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return param;
						break;
				}
			}

			return param;
		}

		protected void ReadReportItems(XmlTextReader reader)
		{
			var elementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "ReportItemReference")
						{
							// GetAttribute returns null when Name is absent, and both null and
							// empty names are skipped.
							var name = reader.GetAttribute("Name");
							if (!string.IsNullOrEmpty(name))
								_reportItemNames.Add(name);
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == elementName)
							return;
						break;
				}
			}
		}

		/// <summary>
		/// Call this after ReadXml, once the list can find its items by name. Names that
		/// FindReportItem cannot resolve are dropped without error.
		/// </summary>
		internal void InitializeReportItems()
		{
			foreach (var name in _reportItemNames)
			{
				if (string.IsNullOrEmpty(name))
					continue;
				var reportItem = _bandedList.FindReportItem(name);
				if (reportItem != null)
				{
					// An item without a defined height, unless it is a Line, is sized to reach the
					// band's bottom. For example, a band height of 1in and an item Top of 0.25in
					// give a height of 0.75in. This step uses the band Height, which must already
					// have been read.
					if (reportItem.Height.IsUndefined && !(reportItem is Line))
						reportItem.Height = Height - reportItem.Top;
					_reportItems.Add(reportItem);
				}
			}

			// Clearing the names means a second call adds nothing unless ReadReportItems has
			// collected new names in between.
			_reportItemNames.Clear();
		}

		#endregion

		public BandedListComponent BandedListComponent
		{
			get { return _bandedList; }
		}
	}
}
