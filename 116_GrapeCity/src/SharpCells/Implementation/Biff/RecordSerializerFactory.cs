/*
 * Builds the table mapping each record id to the serializer that handles it. The constructor
 * registers handlers for workbook-level, sheet and cell records, many of them generic short,
 * boolean, double or int handlers bound to a fixed value, and GetSerializer then looks them up by
 * id. The table belongs to each instance, and the constructor is protected, so instances are
 * created through a derived type.
 */
using System;
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	internal class RecordSerializerFactory
	{
		protected RecordSerializerFactory()
		{
			Assign(new SimpleRecordSerializer(RecordId.Eof));
			Assign(new ShortRecordSerializer(RecordId.InterfaceHdr,1252));
			Assign(new ShortRecordSerializer(RecordId.Mms,0));
			Assign(new SimpleRecordSerializer(RecordId.InterfaceEnd));  
			Assign(new ShortRecordSerializer(RecordId.CodePage,1252));
			// HideObj is registered again below; the later entry replaces this one, because Assign
			// keeps one serializer per id.
			Assign(new BooleanRecordSerializer(RecordId.HideObj ,false));
			Assign(new ShortRecordSerializer(RecordId.FNGroupCount,14));
			Assign(new WindowProtectRecordSerializer());
			Assign(new ProtectRecordSerializer());
			Assign(new PasswordRecordSerializer());
			// Replaced later by ScenProtectRecordSerializer, which has the same id, so this fixed
			// false is not the value written.
			Assign(new BooleanRecordSerializer(RecordId.ScenProtect,false));
			Assign(new ShortRecordSerializer(RecordId.Prot4RevPass,0));
			Assign(new Window1RecordSerializer());
			Assign(new BooleanRecordSerializer(RecordId.Backup,false));
			Assign(new BooleanRecordSerializer(RecordId.HideObj,false));
			Assign(new ShortRecordSerializer(RecordId.Precision,1));
			Assign(new BooleanRecordSerializer (RecordId.RefreshAll,false));
			Assign(new BooleanRecordSerializer(RecordId.BookBool,false));
			Assign(new FontRecordSerializer());
			Assign(new FormatRecordSerializer());
			Assign(new StyleRecordSerializer());
			Assign(new BooleanRecordSerializer(RecordId.DateSystem1904,false));
			Assign(new BoundSheetRecordSerializer());
			Assign(new CountryRecordSerializer());
			Assign(new ShortRecordSerializer(RecordId.CalcMode,1));
			Assign(new ShortRecordSerializer(RecordId.CalcCount,100));
			Assign(new ShortRecordSerializer(RecordId.RefMode,1));
			Assign(new BooleanRecordSerializer(RecordId.Iteration,false));
			Assign(new DoubleRecordSerializer(RecordId.Delta,0.001d));
			Assign(new BooleanRecordSerializer(RecordId.SaveRecalc,true));
			Assign(new BooleanRecordSerializer(RecordId.GridSet, true));
			Assign(new GutsRecordSerializer() );
			Assign(new DefaultRowHeightRecordSerializer());
			Assign(new WSBoolRecordSerializer());
			Assign(new SetupRecordSerializer());
			Assign(new ShortRecordSerializer(RecordId.DefColWidth, 8));
			Assign(new SelectionRecordSerializer());
			Assign(new RowRecordSerializer());
			Assign(new NumberRecordSerializer());
			Assign(new BlankRecordSerializer());
			Assign(new BoolErrRecordSerializer());
			Assign(new ShortRecordSerializer(RecordId.Unknown51, 3));
			Assign(new ShortRecordSerializer(RecordId.Units, 0));
			// Replaced later by SclRecordSerializer for the same id.
			Assign(new IntRecordSerializer(RecordId.Scl, 65537));
			Assign(new ShortRecordSerializer(RecordId.SerToCrt, 0));
			Assign(new ShortRecordSerializer(RecordId.Unknown4191, 0));
			Assign(new GrapeCity.SharpCells.Implementation.Biff.Biff8.MsoDrawingRecordSerializer());
			Assign(new GrapeCity.SharpCells.Implementation.Biff.Biff8.MsoDrawingGroupRecordSerializer());
			Assign(new RkRecordSerializer());
			Assign(new FormulaSerializer());
			Assign(new MulRkRecordSerializer());
			Assign(new MulBlankRecordSerializer());
			Assign(new ColInfoRecordSerializer());
			Assign(new PaneRecordSerializer());
			Assign(new SclRecordSerializer());
			Assign(new HeaderRecordSerializer());
			Assign(new FooterRecordSerializer());
			Assign(new HCenterRecordSerializer());
			Assign(new VCenterRecordSerializer());
			Assign(new LeftMarginRecordSerializer());
			Assign(new RightMarginRecordSerializer());
			Assign(new TopMarginRecordSerializer());
			Assign(new BottomMarginRecordSerializer());
			Assign(new PrintGridlinesRecordSerializer());
			Assign(new PrintHeadersRecordSerializer());
			Assign(new ScenProtectRecordSerializer());
			Assign(new ObjProtectRecordSerializer());
		}

		/// <summary>
		/// Returns null for an id with no registered handler, since a Hashtable indexer yields null
		/// for a missing key; callers must check before use.
		/// </summary>
		public virtual  RecordSerializer GetSerializer(short id)
		{
			return (RecordSerializer)recordSerialiers[id];
		}

		protected void Assign(RecordSerializer recordReader)
		{
			// Adding a duplicate key to a Hashtable throws, so an existing id is overwritten
			// instead; registration order therefore decides which handler wins.
			if(recordSerialiers.Contains(recordReader.Id))
			{
				recordSerialiers[recordReader.Id]=recordReader;
			}
			else
			{
				recordSerialiers.Add(recordReader.Id,recordReader);
			}
		}

		/// <summary>
		/// Keys are boxed short ids, so lookups must also pass a short; a boxed int with the same
		/// number would not match.
		/// </summary>
		Hashtable recordSerialiers=new Hashtable(200);
	}
}
