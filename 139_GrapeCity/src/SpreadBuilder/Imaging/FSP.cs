using System.Resources;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// The FSP structure specifies the type, identifier, and various other properties of an Escher shape in a drawing
	/// </summary>
	internal class FSP
	{
		/// <summary>
		/// The flags below are separate bools; their bit positions are set wherever the record is
		/// written.
		/// </summary>
		public	FPSPLcustom spid;
		public	bool fGroup;
		public	bool fChild;
		public	bool fPatriarch;
		public	bool fDeleted;
		public	bool fOleShape;
		public	bool fHaveMaster;
		public	bool fFlipH;
		public	bool fFlipV;
		public	bool fConnector;
		public	bool fHaveAnchor;
		public	bool fBackground;
		public	bool fHaveSpt;
		public	uint reserved;
	}
}
