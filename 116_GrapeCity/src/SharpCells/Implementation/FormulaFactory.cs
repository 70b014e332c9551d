/*
 * Chooses the formula implementation. Raw record data is accepted only for BIFF version 8 and
 * otherwise raises NotSupportedException, while a token list is wrapped with no version check;
 * both receive the workbook's external data.
 */
using System;
using GrapeCity.SharpCells.Implementation.Biff;
using GrapeCity.SharpCells.Implementation.Biff.Formulas;
using System.Collections;
using GrapeCity.SharpCells.Implementation.Formulas;
using System.Globalization;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation
{
	internal class FormulaFactory
	{
		//parsed/unparsed

		public static FormulaImplementation GetUnparsed(FormulaData data, ExternalDataBlock externalData)
		{
			if (data.BiffVersion == 8)
			{
				return new UnparsedFormulaImplementation(data, externalData);
			}
			throw new NotSupportedException(
				String.Format(CultureInfo.InvariantCulture, Resources.GetString("UnsupportedBiff"), "Formula Factory"));
		}

		public static FormulaImplementation GetParsed(IList tokens, ExternalDataBlock externalData)
		{
			return new ParsedFormulaImplementation(tokens, externalData);
		}
	}
}
