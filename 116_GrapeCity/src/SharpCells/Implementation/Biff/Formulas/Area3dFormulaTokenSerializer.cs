/*
 * Converts a 3-D area formula token to and from bytes: one id byte, a 2-byte external sheet index,
 * then the area in the form used by the shared WriteAreaA helper. The caller consumes the id byte
 * before calling Read and passes it in as id, so Read starts at the sheet index and must keep the
 * same field order as Write.
 */
using System.IO;
using GrapeCity.SharpCells.Implementation.Formulas;

namespace GrapeCity.SharpCells.Implementation.Biff.Formulas
{
	internal class Area3dFormulaTokenSerializer : FormulaTokenSerializer
	{
		public override void Write(SerializationManager manager, FormulaSerializationContext context, Token token)
		{
			BinaryWriter binaryWriter = manager.BinaryWriter;
			Area3dToken area3dToken = (Area3dToken)token;
			binaryWriter.Write((byte)area3dToken.Id);
			binaryWriter.Write((ushort)area3dToken.ExternalReference.ExternalSheet.BiffIndex);
			FormulaTokenSerializerUtility.WriteAreaA(binaryWriter, area3dToken.ExternalReference.CellReference);
		}

		public override Token Read(SerializationManager manager, FormulaSerializationContext context, FormulaTokenId id)
		{
			BinaryReader binaryReader = manager.BinaryReader;
			Area3dToken area3dToken = new Area3dToken();
			area3dToken.TokenClass = ClassifiedToken.GetTokenClass(id);
			ushort externalSheetIndex = binaryReader.ReadUInt16();
			area3dToken.ExternalReference = new ExternalData.ExternalReference();
			// The stored index is turned into a sheet object through the workbook's external data,
			// so that table has to be loaded before formulas are read.
			area3dToken.ExternalReference.ExternalSheet = context.Workbook.ExternalData.GetExternalSheet(externalSheetIndex);
			FormulaTokenSerializerUtility.ReadAreaA(binaryReader, ref area3dToken.ExternalReference.CellReference);
			return area3dToken;
		}
	}
}
