namespace GrapeCity.SpreadBuilder.Imaging
{
	/// <summary>
	/// 図形フォーマット
	/// </summary>
	internal class FSP
	{
		public FPSPLcustom spid;
		/// <summary>
		/// The trailing numbers give each flag's bit value in the packed flag word.
		/// </summary>
		public bool fGroup;		//== 0x00000001;
		public bool fChild;		//== 0x00000002;
		public bool fPatriarch;	//== 0x00000004;
		public bool fDeleted;	//== 0x00000008;
		public bool fOleShape;	//== 0x00000010;
		public bool fHaveMaster;//== 0x00000020;
		public bool fFlipH;		//== 0x00000040;
		public bool fFlipV;		//== 0x00000080;
		public bool fConnector;//== 0x00000100;
		public bool fHaveAnchor;//== 0x00000200;
		public bool fBackground;//== 0x00000400;
		public bool fHaveSpt;	//== 0x00000800;
		public uint reserved;
	}
}
