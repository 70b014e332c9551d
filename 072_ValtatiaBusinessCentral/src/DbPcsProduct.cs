/*
 * Fills a prepared SqlCommand's parameters from this product's fields and raises property-change
 * notifications for bound listeners. SetParamsInsert writes 107 values into Parameters[0] through
 * Parameters[106] strictly by position, so the caller must build the command with its parameters
 * already added in exactly this order before calling it. Nullable and reference fields send
 * DBNull.Value when they hold nothing, while a handful of fields are copied as they are. Both
 * methods only read the instance's m_ fields and the PropertyChangedEvent delegate; neither
 * changes the object's state.
 */
using System;
using System.Xml.Serialization;
using Microsoft.VisualBasic;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using FluentResults;
using Valtatia.PcsService.Common;

namespace Valtatia.BusinessCentral
{
	public partial class DbPcsProduct : INotifyPropertyChanged
	{

		/// <summary>
		/// Tells INotifyPropertyChanged subscribers that the named property changed, and does
		/// nothing when there are no subscribers. The name is passed through unchecked, so it must
		/// match the property's exact name for data bindings to pick up the change.
		/// </summary>
		protected void RaisePropertyChanged(string strPropertyName)
		{
			// Reading the delegate into a local first means a handler removed on another thread
			// between the null check and the call cannot leave a null delegate to be invoked.
			PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
			if (propertyChangedEvent != null)
			{
				// Handlers run synchronously on the calling thread with this object as sender, so
				// an exception thrown by a handler propagates out of this method to whoever
				// changed the property.
				propertyChangedEvent(this, new PropertyChangedEventArgs(strPropertyName));
			}
		}

		/// <summary>
		/// Sets parameters purely by index, never by name, so each value's position here must match
		/// the order in which the command's parameters were added. Inserting or removing one line
		/// shifts every later value into the wrong column, usually without an error if the types
		/// happen to convert. The collection needs at least 107 entries; a shorter one throws
		/// partway through, after the earlier values have already been set.
		/// </summary>
		protected void SetParamsInsert(SqlCommand scCommand)
		{
			// The first four values are assigned as they are, without the DBNull substitution used
			// further down, so whatever the field holds becomes the parameter value directly.
			scCommand.Parameters[0].Value = this.m_strfldProductCode;
			scCommand.Parameters[1].Value = this.m_lngfldProductEANBarcode;
			scCommand.Parameters[2].Value = this.m_strfldProductGeneralStatement;
			scCommand.Parameters[3].Value = this.m_strfldProductDescription;
			// From here the recurring pattern is: a nullable field that has a value is boxed and
			// sent, and an empty one becomes DBNull.Value, because ADO.NET writes SQL NULL only
			// for DBNull, not for a plain null Value.
			SqlParameter parameter = scCommand.Parameters[4];
			decimal? decfldProductFixWeight = this.m_decfldProductFixWeight;
			// For example, a fix weight of 12.5 makes HasValue true and the parameter receives the
			// boxed decimal 12.5; an unset fix weight makes HasValue false and the parameter
			// receives DBNull.Value. GetObjectValue only ever sees one of those two objects here.
			object objectValue = RuntimeHelpers.GetObjectValue(decfldProductFixWeight.HasValue ? (object)decfldProductFixWeight.GetValueOrDefault() : DBNull.Value);
			parameter.Value = objectValue;
			SqlParameter parameter2 = scCommand.Parameters[5];
			decimal? decfldProductMinWeight = this.m_decfldProductMinWeight;
			object obj2 = RuntimeHelpers.GetObjectValue(decfldProductMinWeight.HasValue ? (object)decfldProductMinWeight.GetValueOrDefault() : DBNull.Value);
			parameter2.Value = obj2;
			SqlParameter parameter3 = scCommand.Parameters[6];
			decimal? decfldProductMaxWeight = this.m_decfldProductMaxWeight;
			object obj3 = RuntimeHelpers.GetObjectValue(decfldProductMaxWeight.HasValue ? (object)decfldProductMaxWeight.GetValueOrDefault() : DBNull.Value);
			parameter3.Value = obj3;
			SqlParameter parameter4 = scCommand.Parameters[7];
			short? shtfldProductMSAGrade = this.m_shtfldProductMSAGrade;
			object obj4 = RuntimeHelpers.GetObjectValue(shtfldProductMSAGrade.HasValue ? (object)shtfldProductMSAGrade.GetValueOrDefault() : DBNull.Value);
			parameter4.Value = obj4;
			// Reference fields use ?? instead of HasValue: a null reference is replaced by
			// DBNull.Value, but an empty string is still sent as an empty string rather than NULL.
			SqlParameter parameter5 = scCommand.Parameters[8];
			object objectValue2 = this.m_strfldProductHungStyle;
			object obj7 = RuntimeHelpers.GetObjectValue(objectValue2 ?? DBNull.Value);
			parameter5.Value = obj7;
			// The six MSA grade IDs at indexes 9 to 14 are copied without any DBNull check, unlike
			// the MSA grade IDs read through a nullable local at indexes 102 to 105.
			scCommand.Parameters[9].Value = this.m_lngfldMSAGrillGradeID;
			scCommand.Parameters[10].Value = this.m_lngfldMSACornGradeID;
			scCommand.Parameters[11].Value = this.m_lngfldMSARoastGradeID;
			scCommand.Parameters[12].Value = this.m_lngfldMSAStirFryGradeID;
			scCommand.Parameters[13].Value = this.m_lngfldMSASlowCookGradeID;
			scCommand.Parameters[14].Value = this.m_lngfldMSAThinSliceGradeID;
			// The active and enter-pieces flags are copied directly, while most later flags go
			// through the nullable check, so only those later flags can be written as NULL by this
			// method.
			scCommand.Parameters[15].Value = this.m_blnfldProductActive;
			scCommand.Parameters[16].Value = this.m_blnfldProductEnterPieces;
			SqlParameter parameter6 = scCommand.Parameters[17];
			decimal? decfldProductPrice = this.m_decfldProductPrice;
			object obj9 = RuntimeHelpers.GetObjectValue(decfldProductPrice.HasValue ? (object)decfldProductPrice.GetValueOrDefault() : DBNull.Value);
			parameter6.Value = obj9;
			// The use-expiry flag is also assigned directly, the only flag between indexes 17 and
			// 98 handled this way.
			scCommand.Parameters[18].Value = this.m_blnfldProductUseExpiry;
			SqlParameter parameter7 = scCommand.Parameters[19];
			decimal? decfldProductTareWeight = this.m_decfldProductTareWeight;
			object obj10 = RuntimeHelpers.GetObjectValue(decfldProductTareWeight.HasValue ? (object)decfldProductTareWeight.GetValueOrDefault() : DBNull.Value);
			parameter7.Value = obj10;
			SqlParameter parameter8 = scCommand.Parameters[20];
			// intfldProductTypeID is reused further down as a scratch int? for pieces, shelf size,
			// picked, picked target, warning days, POS sort order and the four MSA grade IDs at
			// 102 to 105, so read the field on the assignment line, not the local's name.
			int? intfldProductTypeID = this.m_intfldProductTypeID;
			object obj11 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter8.Value = obj11;
			SqlParameter parameter9 = scCommand.Parameters[21];
			// blnfldProductTax is likewise reused as scratch storage for every later bool? field
			// (weight base, trigger, counter, non-inventory, pieces dependent, hide replenishment,
			// frozen, export, synch and ignore variable measure); its name describes only the
			// value held at this line.
			bool? blnfldProductTax = this.m_blnfldProductTax;
			object obj12 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter9.Value = obj12;
			SqlParameter parameter10 = scCommand.Parameters[22];
			// The weight-base flag is read into the tax flag's local; the value sent comes from
			// m_blnfldProductWeightBase, not from the tax field.
			blnfldProductTax = this.m_blnfldProductWeightBase;
			object obj13 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter10.Value = obj13;
			SqlParameter parameter11 = scCommand.Parameters[23];
			// The short? local first used for the MSA grade is reused for the specie code, which
			// shows the specie code is also a nullable short and goes out as DBNull when unset.
			shtfldProductMSAGrade = this.m_shtfldSpecieCode;
			object obj14 = RuntimeHelpers.GetObjectValue(shtfldProductMSAGrade.HasValue ? (object)shtfldProductMSAGrade.GetValueOrDefault() : DBNull.Value);
			parameter11.Value = obj14;
			SqlParameter parameter12 = scCommand.Parameters[24];
			// Package, grade and accounting code at 24 to 26 follow the reference rule: null sends
			// DBNull.Value, any other object is sent unchanged.
			object strfldProductPackage = this.m_strfldProductPackage;
			object obj15 = RuntimeHelpers.GetObjectValue(strfldProductPackage ?? DBNull.Value);
			parameter12.Value = obj15;
			SqlParameter parameter13 = scCommand.Parameters[25];
			object strfldProductGrade = this.m_strfldProductGrade;
			object obj17 = RuntimeHelpers.GetObjectValue(strfldProductGrade ?? DBNull.Value);
			parameter13.Value = obj17;
			SqlParameter parameter14 = scCommand.Parameters[26];
			object strfldProductAccountingCode = this.m_strfldProductAccountingCode;
			object obj19 = RuntimeHelpers.GetObjectValue(strfldProductAccountingCode ?? DBNull.Value);
			parameter14.Value = obj19;
			SqlParameter parameter15 = scCommand.Parameters[27];
			// The stock-level block from 27 to 34 mixes decimals and level-day strings; the second
			// minimum level lands at 31, with the first maximum level after it at 32 and the
			// second maximum level much later at 38, so field numbering does not follow index
			// order.
			decimal? decfldProductMinLevel = this.m_decfldProductMinLevel;
			object obj21 = RuntimeHelpers.GetObjectValue(decfldProductMinLevel.HasValue ? (object)decfldProductMinLevel.GetValueOrDefault() : DBNull.Value);
			parameter15.Value = obj21;
			SqlParameter parameter16 = scCommand.Parameters[28];
			decimal? decfldProductValue = this.m_decfldProductValue;
			object obj22 = RuntimeHelpers.GetObjectValue(decfldProductValue.HasValue ? (object)decfldProductValue.GetValueOrDefault() : DBNull.Value);
			parameter16.Value = obj22;
			SqlParameter parameter17 = scCommand.Parameters[29];
			decimal? decfldProductLevel = this.m_decfldProductLevel;
			object obj23 = RuntimeHelpers.GetObjectValue(decfldProductLevel.HasValue ? (object)decfldProductLevel.GetValueOrDefault() : DBNull.Value);
			parameter17.Value = obj23;
			SqlParameter parameter18 = scCommand.Parameters[30];
			// The pieces count is an int? read through the product-type local, so an unset count
			// sends NULL rather than zero.
			intfldProductTypeID = this.m_intfldProductPieces;
			object obj24 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter18.Value = obj24;
			SqlParameter parameter19 = scCommand.Parameters[31];
			decimal? decfldProductMinLevel2 = this.m_decfldProductMinLevel2;
			object obj25 = RuntimeHelpers.GetObjectValue(decfldProductMinLevel2.HasValue ? (object)decfldProductMinLevel2.GetValueOrDefault() : DBNull.Value);
			parameter19.Value = obj25;
			SqlParameter parameter20 = scCommand.Parameters[32];
			decimal? decfldProductMaxLevel = this.m_decfldProductMaxLevel;
			object obj26 = RuntimeHelpers.GetObjectValue(decfldProductMaxLevel.HasValue ? (object)decfldProductMaxLevel.GetValueOrDefault() : DBNull.Value);
			parameter20.Value = obj26;
			SqlParameter parameter21 = scCommand.Parameters[33];
			object strfldProductLevelDays = this.m_strfldProductLevelDays;
			object objectValue3 = RuntimeHelpers.GetObjectValue(strfldProductLevelDays ?? DBNull.Value);
			parameter21.Value = objectValue3;
			SqlParameter parameter22 = scCommand.Parameters[34];
			object strfldProductLevelDays2 = this.m_strfldProductLevelDays2;
			object obj28 = RuntimeHelpers.GetObjectValue(strfldProductLevelDays2 ?? DBNull.Value);
			parameter22.Value = obj28;
			SqlParameter parameter23 = scCommand.Parameters[35];
			// A set date is passed as the DateTime value itself, with no time-zone conversion or
			// rounding in this method; the same local is reused below for the last-warning date at
			// index 37.
			DateTime? dfldProductLastPrint = this.m_dfldProductLastPrint;
			object objectValue4 = RuntimeHelpers.GetObjectValue(dfldProductLastPrint.HasValue ? (object)dfldProductLastPrint.GetValueOrDefault() : DBNull.Value);
			parameter23.Value = objectValue4;
			SqlParameter parameter24 = scCommand.Parameters[36];
			// The trigger flag at 36 goes through the shared bool? local, so an unset trigger is
			// written as NULL rather than false.
			blnfldProductTax = this.m_blnfldProductTriger;
			object obj30 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter24.Value = obj30;
			SqlParameter parameter25 = scCommand.Parameters[37];
			dfldProductLastPrint = this.m_dfldProductLastWarning;
			object obj31 = RuntimeHelpers.GetObjectValue(dfldProductLastPrint.HasValue ? (object)dfldProductLastPrint.GetValueOrDefault() : DBNull.Value);
			parameter25.Value = obj31;
			SqlParameter parameter26 = scCommand.Parameters[38];
			decimal? decfldProductMaxLevel2 = this.m_decfldProductMaxLevel2;
			object obj32 = RuntimeHelpers.GetObjectValue(decfldProductMaxLevel2.HasValue ? (object)decfldProductMaxLevel2.GetValueOrDefault() : DBNull.Value);
			parameter26.Value = obj32;
			SqlParameter parameter27 = scCommand.Parameters[39];
			decimal? decfldProductLevelWeight = this.m_decfldProductLevelWeight;
			object obj33 = RuntimeHelpers.GetObjectValue(decfldProductLevelWeight.HasValue ? (object)decfldProductLevelWeight.GetValueOrDefault() : DBNull.Value);
			parameter27.Value = obj33;
			SqlParameter parameter28 = scCommand.Parameters[40];
			blnfldProductTax = this.m_blnfldProductCounter;
			object obj34 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter28.Value = obj34;
			SqlParameter parameter29 = scCommand.Parameters[41];
			intfldProductTypeID = this.m_intfldProductShelfSize;
			object obj35 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter29.Value = obj35;
			SqlParameter parameter30 = scCommand.Parameters[42];
			intfldProductTypeID = this.m_intfldProductPicked;
			object obj36 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter30.Value = obj36;
			SqlParameter parameter31 = scCommand.Parameters[43];
			// The long? local first used for the location ID is reused at index 61 for the
			// category ID, so both go out as DBNull when unset.
			long? lngfldProductLocationID = this.m_lngfldProductLocationID;
			object obj37 = RuntimeHelpers.GetObjectValue(lngfldProductLocationID.HasValue ? (object)lngfldProductLocationID.GetValueOrDefault() : DBNull.Value);
			parameter31.Value = obj37;
			SqlParameter parameter32 = scCommand.Parameters[44];
			// The customer code at 44 is written as NULL only when the field is a null reference.
			object strfldProductCustCode = this.m_strfldProductCustCode;
			object obj39 = RuntimeHelpers.GetObjectValue(strfldProductCustCode ?? DBNull.Value);
			parameter32.Value = obj39;
			SqlParameter parameter33 = scCommand.Parameters[45];
			blnfldProductTax = this.m_blnfldProductNonInventory;
			object obj40 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter33.Value = obj40;
			SqlParameter parameter34 = scCommand.Parameters[46];
			// Packets, packed and packed weight at 46 to 48 are independent nullable decimals; an
			// unset value is written as NULL rather than zero.
			decimal? decfldProductPackets = this.m_decfldProductPackets;
			object obj41 = RuntimeHelpers.GetObjectValue(decfldProductPackets.HasValue ? (object)decfldProductPackets.GetValueOrDefault() : DBNull.Value);
			parameter34.Value = obj41;
			SqlParameter parameter35 = scCommand.Parameters[47];
			decimal? decfldProductPacked = this.m_decfldProductPacked;
			object obj42 = RuntimeHelpers.GetObjectValue(decfldProductPacked.HasValue ? (object)decfldProductPacked.GetValueOrDefault() : DBNull.Value);
			parameter35.Value = obj42;
			SqlParameter parameter36 = scCommand.Parameters[48];
			decimal? decfldProductPackedWeight = this.m_decfldProductPackedWeight;
			object obj43 = RuntimeHelpers.GetObjectValue(decfldProductPackedWeight.HasValue ? (object)decfldProductPackedWeight.GetValueOrDefault() : DBNull.Value);
			parameter36.Value = obj43;
			SqlParameter parameter37 = scCommand.Parameters[49];
			// The nutrition block runs from 49 to 60: two reference fields (allergens and
			// ingredients) followed by ten nullable decimals, each becoming DBNull when unset.
			object strfldProductNutritionAllergens = this.m_strfldProductNutritionAllergens;
			object objectValue5 = RuntimeHelpers.GetObjectValue(strfldProductNutritionAllergens ?? DBNull.Value);
			parameter37.Value = objectValue5;
			SqlParameter parameter38 = scCommand.Parameters[50];
			object strfldProductNutritionIngredients = this.m_strfldProductNutritionIngredients;
			object obj45 = RuntimeHelpers.GetObjectValue(strfldProductNutritionIngredients ?? DBNull.Value);
			parameter38.Value = obj45;
			SqlParameter parameter39 = scCommand.Parameters[51];
			decimal? decfldProductNutritionPotassium = this.m_decfldProductNutritionPotassium;
			object obj46 = RuntimeHelpers.GetObjectValue(decfldProductNutritionPotassium.HasValue ? (object)decfldProductNutritionPotassium.GetValueOrDefault() : DBNull.Value);
			parameter39.Value = obj46;
			SqlParameter parameter40 = scCommand.Parameters[52];
			decimal? decfldProductNutritionSodium = this.m_decfldProductNutritionSodium;
			object obj47 = RuntimeHelpers.GetObjectValue(decfldProductNutritionSodium.HasValue ? (object)decfldProductNutritionSodium.GetValueOrDefault() : DBNull.Value);
			parameter40.Value = obj47;
			SqlParameter parameter41 = scCommand.Parameters[53];
			decimal? decfldProductNutritionSugars = this.m_decfldProductNutritionSugars;
			object obj48 = RuntimeHelpers.GetObjectValue(decfldProductNutritionSugars.HasValue ? (object)decfldProductNutritionSugars.GetValueOrDefault() : DBNull.Value);
			parameter41.Value = obj48;
			SqlParameter parameter42 = scCommand.Parameters[54];
			decimal? decfldProductNutritionCarbTotal = this.m_decfldProductNutritionCarbTotal;
			object obj49 = RuntimeHelpers.GetObjectValue(decfldProductNutritionCarbTotal.HasValue ? (object)decfldProductNutritionCarbTotal.GetValueOrDefault() : DBNull.Value);
			parameter42.Value = obj49;
			SqlParameter parameter43 = scCommand.Parameters[55];
			decimal? decfldProductNutritionFat = this.m_decfldProductNutritionFat;
			object obj50 = RuntimeHelpers.GetObjectValue(decfldProductNutritionFat.HasValue ? (object)decfldProductNutritionFat.GetValueOrDefault() : DBNull.Value);
			parameter43.Value = obj50;
			SqlParameter parameter44 = scCommand.Parameters[56];
			decimal? decfldProductNutritionFatTotal = this.m_decfldProductNutritionFatTotal;
			object obj51 = RuntimeHelpers.GetObjectValue(decfldProductNutritionFatTotal.HasValue ? (object)decfldProductNutritionFatTotal.GetValueOrDefault() : DBNull.Value);
			parameter44.Value = obj51;
			SqlParameter parameter45 = scCommand.Parameters[57];
			decimal? decfldProductNutritionProtein = this.m_decfldProductNutritionProtein;
			object obj52 = RuntimeHelpers.GetObjectValue(decfldProductNutritionProtein.HasValue ? (object)decfldProductNutritionProtein.GetValueOrDefault() : DBNull.Value);
			parameter45.Value = obj52;
			SqlParameter parameter46 = scCommand.Parameters[58];
			decimal? decfldProductNutritionEnergy = this.m_decfldProductNutritionEnergy;
			object obj53 = RuntimeHelpers.GetObjectValue(decfldProductNutritionEnergy.HasValue ? (object)decfldProductNutritionEnergy.GetValueOrDefault() : DBNull.Value);
			parameter46.Value = obj53;
			SqlParameter parameter47 = scCommand.Parameters[59];
			decimal? decfldProductNutritionSize = this.m_decfldProductNutritionSize;
			object obj54 = RuntimeHelpers.GetObjectValue(decfldProductNutritionSize.HasValue ? (object)decfldProductNutritionSize.GetValueOrDefault() : DBNull.Value);
			parameter47.Value = obj54;
			SqlParameter parameter48 = scCommand.Parameters[60];
			decimal? decfldProductNutritionServes = this.m_decfldProductNutritionServes;
			object obj55 = RuntimeHelpers.GetObjectValue(decfldProductNutritionServes.HasValue ? (object)decfldProductNutritionServes.GetValueOrDefault() : DBNull.Value);
			parameter48.Value = obj55;
			SqlParameter parameter49 = scCommand.Parameters[61];
			lngfldProductLocationID = this.m_lngfldProductCategoryID;
			object obj56 = RuntimeHelpers.GetObjectValue(lngfldProductLocationID.HasValue ? (object)lngfldProductLocationID.GetValueOrDefault() : DBNull.Value);
			parameter49.Value = obj56;
			SqlParameter parameter50 = scCommand.Parameters[62];
			// The custom fields 1 to 3 sit at 62 to 64, but custom fields 4 and 5 are at 90 and
			// 91, so adding another custom field means appending at the end rather than placing it
			// next to these.
			object strfldProductCustom = this.m_strfldProductCustom1;
			object obj57 = RuntimeHelpers.GetObjectValue(strfldProductCustom ?? DBNull.Value);
			parameter50.Value = obj57;
			SqlParameter parameter51 = scCommand.Parameters[63];
			object strfldProductCustom2 = this.m_strfldProductCustom2;
			object obj58 = RuntimeHelpers.GetObjectValue(strfldProductCustom2 ?? DBNull.Value);
			parameter51.Value = obj58;
			SqlParameter parameter52 = scCommand.Parameters[64];
			object strfldProductCustom3 = this.m_strfldProductCustom3;
			object obj59 = RuntimeHelpers.GetObjectValue(strfldProductCustom3 ?? DBNull.Value);
			parameter52.Value = obj59;
			SqlParameter parameter53 = scCommand.Parameters[65];
			object strfldProductCustomText = this.m_strfldProductCustomText1;
			object obj60 = RuntimeHelpers.GetObjectValue(strfldProductCustomText ?? DBNull.Value);
			parameter53.Value = obj60;
			SqlParameter parameter54 = scCommand.Parameters[66];
			object strfldProductCustomText2 = this.m_strfldProductCustomText2;
			object obj61 = RuntimeHelpers.GetObjectValue(strfldProductCustomText2 ?? DBNull.Value);
			parameter54.Value = obj61;
			SqlParameter parameter55 = scCommand.Parameters[67];
			object strfldProductRetailReadyPackage = this.m_strfldProductRetailReadyPackage;
			object obj62 = RuntimeHelpers.GetObjectValue(strfldProductRetailReadyPackage ?? DBNull.Value);
			parameter55.Value = obj62;
			SqlParameter parameter56 = scCommand.Parameters[68];
			// Retail cost and retail prices 1 to 6 occupy 68 to 74, while prices 7 to 10 follow at
			// 80 to 83 after other fields; a price with a value of 0 is sent as 0, and only an
			// unset one is sent as NULL.
			decimal? decfldPriceRetailCost = this.m_decfldPriceRetailCost;
			object obj63 = RuntimeHelpers.GetObjectValue(decfldPriceRetailCost.HasValue ? (object)decfldPriceRetailCost.GetValueOrDefault() : DBNull.Value);
			parameter56.Value = obj63;
			SqlParameter parameter57 = scCommand.Parameters[69];
			decimal? decfldPriceRetailPrice = this.m_decfldPriceRetailPrice1;
			object obj64 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice.HasValue ? (object)decfldPriceRetailPrice.GetValueOrDefault() : DBNull.Value);
			parameter57.Value = obj64;
			SqlParameter parameter58 = scCommand.Parameters[70];
			decimal? decfldPriceRetailPrice2 = this.m_decfldPriceRetailPrice2;
			object obj65 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice2.HasValue ? (object)decfldPriceRetailPrice2.GetValueOrDefault() : DBNull.Value);
			parameter58.Value = obj65;
			SqlParameter parameter59 = scCommand.Parameters[71];
			decimal? decfldPriceRetailPrice3 = this.m_decfldPriceRetailPrice3;
			object obj66 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice3.HasValue ? (object)decfldPriceRetailPrice3.GetValueOrDefault() : DBNull.Value);
			parameter59.Value = obj66;
			SqlParameter parameter60 = scCommand.Parameters[72];
			decimal? decfldPriceRetailPrice4 = this.m_decfldPriceRetailPrice4;
			object obj67 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice4.HasValue ? (object)decfldPriceRetailPrice4.GetValueOrDefault() : DBNull.Value);
			parameter60.Value = obj67;
			SqlParameter parameter61 = scCommand.Parameters[73];
			decimal? decfldPriceRetailPrice5 = this.m_decfldPriceRetailPrice5;
			object obj68 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice5.HasValue ? (object)decfldPriceRetailPrice5.GetValueOrDefault() : DBNull.Value);
			parameter61.Value = obj68;
			SqlParameter parameter62 = scCommand.Parameters[74];
			decimal? decfldPriceRetailPrice6 = this.m_decfldPriceRetailPrice6;
			object obj69 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice6.HasValue ? (object)decfldPriceRetailPrice6.GetValueOrDefault() : DBNull.Value);
			parameter62.Value = obj69;
			SqlParameter parameter63 = scCommand.Parameters[75];
			object strfldProductRetailReadyDescription = this.m_strfldProductRetailReadyDescription;
			object obj70 = RuntimeHelpers.GetObjectValue(strfldProductRetailReadyDescription ?? DBNull.Value);
			parameter63.Value = obj70;
			SqlParameter parameter64 = scCommand.Parameters[76];
			// The picked target reuses the int? local and the picked target weight follows at 77
			// as a separate nullable decimal; either can be set without the other.
			intfldProductTypeID = this.m_intfldProductPickedTarget;
			object obj71 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter64.Value = obj71;
			SqlParameter parameter65 = scCommand.Parameters[77];
			decimal? decfldProductPickedTargetWeight = this.m_decfldProductPickedTargetWeight;
			object obj72 = RuntimeHelpers.GetObjectValue(decfldProductPickedTargetWeight.HasValue ? (object)decfldProductPickedTargetWeight.GetValueOrDefault() : DBNull.Value);
			parameter65.Value = obj72;
			SqlParameter parameter66 = scCommand.Parameters[78];
			decimal? decfldProductRetailReadyFixWeight = this.m_decfldProductRetailReadyFixWeight;
			object obj73 = RuntimeHelpers.GetObjectValue(decfldProductRetailReadyFixWeight.HasValue ? (object)decfldProductRetailReadyFixWeight.GetValueOrDefault() : DBNull.Value);
			parameter66.Value = obj73;
			SqlParameter parameter67 = scCommand.Parameters[79];
			// The pieces-dependent flag is read through the shared bool? local into index 79.
			blnfldProductTax = this.m_blnfldProductPiecesDependent;
			object obj74 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter67.Value = obj74;
			SqlParameter parameter68 = scCommand.Parameters[80];
			decimal? decfldPriceRetailPrice7 = this.m_decfldPriceRetailPrice7;
			object obj75 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice7.HasValue ? (object)decfldPriceRetailPrice7.GetValueOrDefault() : DBNull.Value);
			parameter68.Value = obj75;
			SqlParameter parameter69 = scCommand.Parameters[81];
			decimal? decfldPriceRetailPrice8 = this.m_decfldPriceRetailPrice8;
			object obj76 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice8.HasValue ? (object)decfldPriceRetailPrice8.GetValueOrDefault() : DBNull.Value);
			parameter69.Value = obj76;
			SqlParameter parameter70 = scCommand.Parameters[82];
			decimal? decfldPriceRetailPrice9 = this.m_decfldPriceRetailPrice9;
			object obj77 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice9.HasValue ? (object)decfldPriceRetailPrice9.GetValueOrDefault() : DBNull.Value);
			parameter70.Value = obj77;
			SqlParameter parameter71 = scCommand.Parameters[83];
			decimal? decfldPriceRetailPrice10 = this.m_decfldPriceRetailPrice10;
			object obj78 = RuntimeHelpers.GetObjectValue(decfldPriceRetailPrice10.HasValue ? (object)decfldPriceRetailPrice10.GetValueOrDefault() : DBNull.Value);
			parameter71.Value = obj78;
			SqlParameter parameter72 = scCommand.Parameters[84];
			// The hide-replenishment flag and the warning days at 84 and 85 both become NULL when
			// unset, each through its own scratch local.
			blnfldProductTax = this.m_blnfldProductHideReplenishment;
			object obj79 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter72.Value = obj79;
			SqlParameter parameter73 = scCommand.Parameters[85];
			intfldProductTypeID = this.m_intfldProductWarningDays;
			object obj80 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter73.Value = obj80;
			// The Shabu Shabu and Yakiniku grade IDs at 86 and 87 are assigned directly like the
			// grade IDs at 9 to 14, with no DBNull substitution.
			scCommand.Parameters[86].Value = this.m_lngfldMSAShabuShabuGradeID;
			scCommand.Parameters[87].Value = this.m_lngfldMSAYakinikuGradeID;
			SqlParameter parameter74 = scCommand.Parameters[88];
			blnfldProductTax = this.m_blnfldProductFrozen;
			object obj81 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter74.Value = obj81;
			SqlParameter parameter75 = scCommand.Parameters[89];
			blnfldProductTax = this.m_blnfldProductExport;
			object obj82 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter75.Value = obj82;
			SqlParameter parameter76 = scCommand.Parameters[90];
			object strfldProductCustom4 = this.m_strfldProductCustom4;
			object obj83 = RuntimeHelpers.GetObjectValue(strfldProductCustom4 ?? DBNull.Value);
			parameter76.Value = obj83;
			SqlParameter parameter77 = scCommand.Parameters[91];
			object strfldProductCustom5 = this.m_strfldProductCustom5;
			object obj84 = RuntimeHelpers.GetObjectValue(strfldProductCustom5 ?? DBNull.Value);
			parameter77.Value = obj84;
			SqlParameter parameter78 = scCommand.Parameters[92];
			// The synch flag at 92 uses the shared bool? local, so an unset flag is written as
			// NULL rather than false.
			blnfldProductTax = this.m_blnProductIsSynch;
			object obj85 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter78.Value = obj85;
			SqlParameter parameter79 = scCommand.Parameters[93];
			object strProductLabel = this.m_strProductLabel;
			object obj86 = RuntimeHelpers.GetObjectValue(strProductLabel ?? DBNull.Value);
			parameter79.Value = obj86;
			SqlParameter parameter80 = scCommand.Parameters[94];
			// The decimal? local introduced for the second price is reused at index 98 for the
			// minimum price.
			decimal? decProductPrice = this.m_decProductPrice2;
			object obj87 = RuntimeHelpers.GetObjectValue(decProductPrice.HasValue ? (object)decProductPrice.GetValueOrDefault() : DBNull.Value);
			parameter80.Value = obj87;
			SqlParameter parameter81 = scCommand.Parameters[95];
			// The POS foreground and background colours at 95 and 96 are sent as whatever objects
			// the fields hold, with no formatting or validation in this method.
			object strProductPosForeColor = this.m_strProductPosForeColor;
			object obj88 = RuntimeHelpers.GetObjectValue(strProductPosForeColor ?? DBNull.Value);
			parameter81.Value = obj88;
			SqlParameter parameter82 = scCommand.Parameters[96];
			object strProductPosBackColor = this.m_strProductPosBackColor;
			object obj89 = RuntimeHelpers.GetObjectValue(strProductPosBackColor ?? DBNull.Value);
			parameter82.Value = obj89;
			SqlParameter parameter83 = scCommand.Parameters[97];
			intfldProductTypeID = this.m_intProductPosSortOrder;
			object obj90 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter83.Value = obj90;
			SqlParameter parameter84 = scCommand.Parameters[98];
			decProductPrice = this.m_decProductMinPrice;
			object obj91 = RuntimeHelpers.GetObjectValue(decProductPrice.HasValue ? (object)decProductPrice.GetValueOrDefault() : DBNull.Value);
			parameter84.Value = obj91;
			// The allow-discount flag at 99 is assigned directly, while the
			// ignore-variable-measure flag after it goes through the nullable check.
			scCommand.Parameters[99].Value = this.m_blnPosAllowDiscount;
			SqlParameter parameter85 = scCommand.Parameters[100];
			blnfldProductTax = this.m_blnIgnoreVariableMeasure;
			object obj92 = RuntimeHelpers.GetObjectValue(blnfldProductTax.HasValue ? (object)blnfldProductTax.GetValueOrDefault() : DBNull.Value);
			parameter85.Value = obj92;
			SqlParameter parameter86 = scCommand.Parameters[101];
			// The GL code at 101 follows the reference rule: null becomes DBNull.Value.
			object strProductGLCode = this.m_strProductGLCode;
			object obj93 = RuntimeHelpers.GetObjectValue(strProductGLCode ?? DBNull.Value);
			parameter86.Value = obj93;
			SqlParameter parameter87 = scCommand.Parameters[102];
			// These four MSA grade IDs at 102 to 105 are nullable ints read through the shared
			// int? local, unlike the grade IDs at 9 to 14 and 86 to 87, which are assigned
			// directly.
			intfldProductTypeID = this.m_intfldMSARoastCombiOvenGradeID;
			object obj94 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter87.Value = obj94;
			SqlParameter parameter88 = scCommand.Parameters[103];
			intfldProductTypeID = this.m_intfldMSASousVideDicedGradeID;
			object obj95 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter88.Value = obj95;
			SqlParameter parameter89 = scCommand.Parameters[104];
			intfldProductTypeID = this.m_intfldMSARoastCold2GradeID;
			object obj96 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter89.Value = obj96;
			SqlParameter parameter90 = scCommand.Parameters[105];
			intfldProductTypeID = this.m_intfldMSARoastCold10GradeID;
			object obj97 = RuntimeHelpers.GetObjectValue(intfldProductTypeID.HasValue ? (object)intfldProductTypeID.GetValueOrDefault() : DBNull.Value);
			parameter90.Value = obj97;
			SqlParameter parameter91 = scCommand.Parameters[106];
			// The modified date is the last parameter, index 106. Nothing here stamps the current
			// time, so the caller must set m_dfldModifiedDate beforehand if the row should carry
			// one; otherwise DBNull.Value is sent.
			DateTime? dfldModifiedDate = this.m_dfldModifiedDate;
			object obj98 = RuntimeHelpers.GetObjectValue(dfldModifiedDate.HasValue ? (object)dfldModifiedDate.GetValueOrDefault() : DBNull.Value);
			parameter91.Value = obj98;
		}
	}
}
