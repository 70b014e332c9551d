/*
 * Reads the DrawingML text-style, paragraph-property, bullet, spacing and picture elements of a
 * chart part into object-model types, with one static loader per element. Most loaders fetch the
 * object currently open on the chart part manager with Get, return quietly when it is not the
 * expected parent type, and attach a new value to it. Values for elements that hold children are
 * then Pushed, so that the loaders for those children find them as their parent. Calls must
 * therefore follow the XML nesting: for example LoadLnSpc before LoadSpcPct, and LoadBuBlip before
 * LoadBlip before the alpha loaders. The colour-modifier and alpha-effect loaders only forward to
 * SerializationUtils.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using D = Infragistics.Documents.Excel.Serialization.XLSX.DML.DMLUtils;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	internal partial class ChartDeserializer
	{
		/// <summary>
		/// The colour-modifier loaders from here down to LoadInvGamma only cast to the chart part
		/// manager and forward to the SerializationUtils loader of the same name, passing false.
		/// Finding the colour and storing the value both happen there.
		/// </summary>
		public static void LoadGreenMod( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadGreenMod( partManager as ObjectModelChartPartManager, false );
		}
		public static void LoadBlue( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadBlue( partManager as ObjectModelChartPartManager, false );
		}
		public static void LoadBlueOff( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadBlueOff( partManager as ObjectModelChartPartManager, false );
		}
		public static void LoadBlueMod( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadBlueMod( partManager as ObjectModelChartPartManager, false );
		}
		public static void LoadGamma( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadGamma( partManager as ObjectModelChartPartManager, false );
		}
		public static void LoadInvGamma( XmlPartManagerBase partManager )
		{
			SerializationUtils.LoadInvGamma( partManager as ObjectModelChartPartManager, false );
		}

		// DrawingML - TextStyle - defPPr
		public static void LoadDefPPr( XmlPartManagerBase partManager )
		{
			// The as cast yields null when the manager is not a chart part manager; every loader
			// below uses the same cast.
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// Default paragraph properties belong to a text list style. When the open object is of
			// another type, the element is skipped rather than attached to the wrong owner.
			CT_TextListStyle_DML parent = Get<CT_TextListStyle_DML>( pm, false );
			if ( parent == null )
				return;

			// Read builds the paragraph properties from the current element.
			CT_TextParagraphProperties_DML value = CT_TextParagraphProperties_DML.Read( pm );
			parent.DefPPr = value;
			// Pushing the properties makes them the CT_TextParagraphProperties_DML parent that
			// LoadLnSpc, the bullet loaders, LoadTabLst and LoadDefRPr look up.
			Push( pm, value );
		}
		// DrawingML - TextStyle - lvl1pPr
		public static void LoadLvl1pPr( XmlPartManagerBase partManager )
		{
			// The nine level loaders share one helper and differ only in the element property id
			// they pass, which keeps lvl1pPr through lvl9pPr in separate slots.
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl1pPr );
		}
		// DrawingML - TextStyle - lvl2pPr
		public static void LoadLvl2pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl2pPr );
		}
		// DrawingML - TextStyle - lvl3pPr
		public static void LoadLvl3pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl3pPr );
		}
		// DrawingML - TextStyle - lvl4pPr
		public static void LoadLvl4pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl4pPr );
		}
		// DrawingML - TextStyle - lvl5pPr
		public static void LoadLvl5pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl5pPr );
		}
		// DrawingML - TextStyle - lvl6pPr
		public static void LoadLvl6pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl6pPr );
		}
		// DrawingML - TextStyle - lvl7pPr
		public static void LoadLvl7pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl7pPr );
		}
		// DrawingML - TextStyle - lvl8pPr
		public static void LoadLvl8pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl8pPr );
		}
		// DrawingML - TextStyle - lvl9pPr
		public static void LoadLvl9pPr( XmlPartManagerBase partManager )
		{
			ChartDeserializer.LoadLvlpPrHelper( partManager, ElementPropertyIds.CT_TextListStyle_lvl9pPr );
		}
		// DrawingML - LineSpacing
		public static void LoadLnSpc( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// Line spacing starts empty; its amount comes from a child handled by LoadSpcPct or
			// LoadSpcPts, which looks up this pushed CT_TextSpacing. Without the Push those
			// children would find no spacing parent and return without storing anything.
			CT_TextSpacing value = new CT_TextSpacing();
			parent.LnSpc = value;
			Push( pm, value );
		}
		// DrawingML - SpaceBefore
		public static void LoadSpcBef( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// Follows the same pattern as LoadLnSpc. Each spacing kind gets its own CT_TextSpacing
			// object, so the before, after and line values never share state.
			CT_TextSpacing value = new CT_TextSpacing();
			parent.SpcBef = value;
			Push( pm, value );
		}
		// DrawingML - SpaceAfter
		public static void LoadSpcAft( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			CT_TextSpacing value = new CT_TextSpacing();
			parent.SpcAft = value;
			Push( pm, value );
		}

		// DrawingML - TextBulletColorFollowText
		public static void LoadBuClrTx( XmlPartManagerBase partManager )
		{
			// Follow-text bullet colour carries no data of its own, so a bare marker object is
			// stored through SetProperty and nothing is pushed.
			CT_TextParagraphProperties_DML parent = Get< CT_TextParagraphProperties_DML >( partManager as ObjectModelChartPartManager, false );
			if ( parent == null )
				return;

			CT_TextBulletColorFollowText textbulletcolorfollowtext = new CT_TextBulletColorFollowText();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buClrTx, textbulletcolorfollowtext );
		}
		// DrawingML – TextBulletColor / buClr
		public static void LoadBuClr( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// The colour object is created empty and stored under the buClr property id before it
			// is pushed, so later loaders that look up the open object receive it as their parent.
			CT_Color_DML value = new CT_Color_DML();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buClr, value );
			Push( pm, value );
		}
		// DrawingML - TextBulletSizeFollowText
		public static void LoadBuSzTx( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			CT_TextBulletSizeFollowText value = new CT_TextBulletSizeFollowText();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buSzTx, value );
			Push( pm, value );
		}
		// DrawingML - TextBulletSizePercent
		public static void LoadBuSzPct( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			Int32 val;
			// Read supplies the integer val of the current element. It is copied into a new object
			// that is stored but not pushed, so it never becomes a parent.
			CT_TextBulletSizePercent.Read( pm, out val );
			CT_TextBulletSizePercent value = new CT_TextBulletSizePercent { Val = val };
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buSzPct, value );
		}
		// DrawingML - TextBulletSizePoint
		public static void LoadBuSzPts( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			Int32 val;
			// Follows the same steps as LoadBuSzPct, but stores the value under the point-size
			// property id.
			CT_TextBulletSizePoint.Read( pm, out val );
			CT_TextBulletSizePoint value = new CT_TextBulletSizePoint { Val = val };
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buSzPts, value );
		}
		// DrawingML - TextBulletTypefaceFollowText
		public static void LoadBuFontTx( XmlPartManagerBase partManager )
		{
			CT_TextParagraphProperties_DML parent = Get< CT_TextParagraphProperties_DML >( partManager as ObjectModelChartPartManager, false );
			if ( parent == null )
				return;

			// Like LoadBuClrTx, this is a data-free marker that is stored without a Push.
			CT_TextBulletTypefaceFollowText value = new CT_TextBulletTypefaceFollowText();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buFontTx, value );
		}
		// DrawingML - TextBulletTypeface
		public static void LoadBuFont( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// The font is read from the current element with the element's qualified name passed
			// to the reader, then stored and pushed.
			CT_TextFont value = D.Read_CT_TextFont( pm, "http://purl.oclc.org/ooxml/drawingml/main/buFont" );
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buFont, value );
			Push( pm, value );
		}
		// DrawingML - TextNoBullet
		public static void LoadBuNone( XmlPartManagerBase partManager )
		{
			CT_TextParagraphProperties_DML parent = Get< CT_TextParagraphProperties_DML >( partManager as ObjectModelChartPartManager, false );
			if ( parent == null )
				return;

			// Like the other follow-text markers, the no-bullet object carries no data and is not
			// pushed.
			CT_TextNoBullet textnobullet = new CT_TextNoBullet();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buNone, textnobullet );
		}
		// DrawingML - TextAutonumberBullet
		public static void LoadBuAutoNum( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			ST_TextAutonumberScheme type;
			Int32? startat;
			// Read returns the numbering scheme and a start number. StartAt is an Int32?, so it
			// can hold no value as well as a number.
			CT_TextAutonumberBullet.Read( pm, out type, out startat );
			CT_TextAutonumberBullet value = new CT_TextAutonumberBullet { StartAt = startat, Type = type };
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buAutoNum, value );
		}
		// DrawingML - TextCharBullet
		public static void LoadBuChar( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			string ch;
			// The bullet character is read as a string and stored unchanged, without a Push.
			CT_TextCharBullet.Read( pm, out ch );
			CT_TextCharBullet value = new CT_TextCharBullet { Char = ch };
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buChar, value );
		}
		// DrawingML - TextBlipBullet
		public static void LoadBuBlip( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// The blip bullet is pushed empty. LoadBlip later accepts it as one of its two parent
			// types and sets the picture on it.
			CT_TextBlipBullet value = new CT_TextBlipBullet();
			parent.SetProperty( ElementPropertyIds.CT_TextParagraphProperties_buBlip, value );
			Push( pm, value );
		}
		// DrawingML((TextTabStopList)
		public static void LoadTabLst( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// The Tab list is created here, and the same List reference is assigned to
			// parent.TabLst. Tab stops later added to value.Tab through the pushed object
			// therefore appear in the paragraph properties without any copy; replacing either list
			// afterwards would break that link.
			CT_TextTabStopList value = new CT_TextTabStopList { Tab = new List< CT_TextTabStop >() };
			parent.TabLst = value.Tab;

			Push( pm, value );
		}

		// DrawingML - TextParagraph - Default Run Properties (DefRPr)
		public static void LoadDefRPr( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			CT_TextParagraphProperties_DML parent = Get<CT_TextParagraphProperties_DML>( pm, false );
			if ( parent == null )
				return;

			// Default run properties are read with the element's qualified name and pushed, so
			// character-level children can attach to them.
			CT_TextCharacterProperties_DML value = CT_TextCharacterProperties_DML.Read( pm, "http://purl.oclc.org/ooxml/drawingml/main/defRPr" );
			parent.DefRPr = value;
			Push( pm, value );
		}
		// DrawingML - TextSpacingPercent
		public static void LoadSpcPct( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// Percent spacing is stored only inside a CT_TextSpacing opened by LoadLnSpc,
			// LoadSpcBef or LoadSpcAft; anywhere else the element is ignored.
			CT_TextSpacing parent = Get<CT_TextSpacing>( pm, false );
			if ( parent == null )
				return;

			Int32 val;
			CT_TextSpacingPercent.Read( pm, out val );
			CT_TextSpacingPercent value = new CT_TextSpacingPercent { Val = val };
			// Nothing here clears SpcPts, so when both a percent and a point child appear under
			// one spacing, both properties end up set.
			parent.SpcPct = value;
		}
		// DrawingML - TextSpacingPoint
		public static void LoadSpcPts( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// Follows the same steps as LoadSpcPct, storing a point amount instead of a percent.
			CT_TextSpacing parent = Get<CT_TextSpacing>( pm, false );
			if ( parent == null )
				return;

			Int32 val;
			CT_TextSpacingPoint.Read( pm, out val );
			CT_TextSpacingPoint value = new CT_TextSpacingPoint { Val = val };
			parent.SpcPts = value;
		}

		// DrawingML((blip)
		public static void LoadBlip( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// A blip may sit under a blip bullet or under blip-fill properties.
			// GetISupportSetPropertyImpl returns the open object only when it is one of these
			// types, and the same property id is then used for either owner.
			Type[] supportedtypes = new Type[] { typeof( CT_TextBlipBullet ), typeof( CT_BlipFillProperties_DML ) };
			ISupportSetProperty parent = SerializationUtils.GetISupportSetPropertyImpl( pm, supportedtypes, false );
			if ( parent == null )
				return;

			CT_Blip_DML value = CT_Blip_DML.Read( pm );
			parent.SetProperty( ElementPropertyIds.CT_Blip_blip, value );
			// Pushing the blip makes it an accepted parent for the alpha and bi-level loaders
			// below.
			Push( pm, value );
		}
		// DrawingML((alphaBiLevel)
		public static void LoadAlphaBiLevel( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// Each alpha-effect loader accepts either a blip or an effect container as parent. The
			// type array is built afresh on every call and handed to SerializationUtils, which
			// finds the parent and attaches the value.
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaBiLevel( pm, supportedtypes );
		}
		// DrawingML((alphaCeiling)
		public static void LoadAlphaCeiling( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaCeiling( pm, supportedtypes );
		}
		// DrawingML((alphaFloor)
		public static void LoadAlphaFloor( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaFloor( pm, supportedtypes );
		}
		// DrawingML((alphaInv)
		public static void LoadAlphaInv( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaInv( pm, supportedtypes );
		}
		// DrawingML((alphaModFix)
		public static void LoadAlphaModFix( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaModFix( pm, supportedtypes );
		}
		// DrawingML((alphaRepl)
		public static void LoadAlphaRepl( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadAlphaRepl( pm, supportedtypes );
		}
		// DrawingML((biLevel)
		public static void LoadBiLevel( XmlPartManagerBase partManager )
		{
			ObjectModelChartPartManager pm = partManager as ObjectModelChartPartManager;
			// Bi-level uses the same two accepted parent types as the alpha loaders, so it works
			// under a blip or an effect container alike.
			Type[] supportedtypes = new Type[] { typeof( CT_Blip_DML ), typeof( CT_EffectContainer ) };
			SerializationUtils.LoadBiLevel( pm, supportedtypes );
		}
	}
}
