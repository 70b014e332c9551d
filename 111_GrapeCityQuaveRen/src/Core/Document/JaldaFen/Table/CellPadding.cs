/*
 * Adds one flag, SameAsWholeTable, to the inherited padding and carries it through XML and binary
 * persistence. Each writer calls the base first and then appends the flag. Each reader reads the
 * base part before the flag, so the flag always follows the padding values.
 */
using GrapeCity.QuaveRen.Core.Document.CanvasSerialization;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	//
	// <class(CellPadding)>
	//  Validated: OK
	// this class provides padding Attribute for a table cell
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CellPadding : Padding
	{
		[DefaultValue(true)]
		public bool SameAsWholeTable
		{
			get
			{
				return sameAsWholeTable;
			}
			set
			{
				// Assigning the same value raises no event, so listeners see only real changes.
				if (sameAsWholeTable != value)
				{
					sameAsWholeTable = value;
					if (PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("SameAsWholeTable"));
				}
			}
		}

		//
		// <function(WriteXml)>
		//		Validated: OK?
		internal bool WriteXml(System.Xml.XmlElement controlNode)
		{
			base.WriteXml(controlNode);
			controlNode.WriteBoolAttr("SameAsWholeTable", sameAsWholeTable);
			return true;
		}

		//
		// <function(ReadXml)>
		//		Validated: OK?
		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml(controlNode);
			// The field is passed by ref, so ReadBool writes straight into it.
			controlNode.ReadBool("SameAsWholeTable", ref sameAsWholeTable);
			return true;
		}

		// File, Load
		//
		// <function(Save)>
		// <function(Load)>
		//  Validated: OK?
		internal override void Save(BinaryWriter writer, short fileVersion)
		{
			base.Save(writer, fileVersion);
			writer.Write(sameAsWholeTable);
		}
		internal override void Load(BinaryReader reader, short fileVersion)
		{
			base.Load(reader, fileVersion);
			// Read after the base fields to mirror Save; reading in another order would misalign
			// the stream.
			sameAsWholeTable = reader.ReadBoolean();
		}

		// properties
		#region properties

		// fields
		private bool sameAsWholeTable = true;

		#endregion

		// constructor
		#region constructor

		//
		// <function(public CellPadding())>
		//		Standard constructor
		//  Validated: OK
		public CellPadding()
		{
		}

		#endregion
	}
}
