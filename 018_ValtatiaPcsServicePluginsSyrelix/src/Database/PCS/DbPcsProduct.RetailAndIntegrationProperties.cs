/*
 * Holds the retail price, POS, meat-grade and integration fields of a product record and tracks
 * whether they have changed. Each property reads a private backing field directly, and each setter
 * writes it only when the new value differs by object.Equals. On a change the setter stores the
 * value, sets the shared _isDirty flag and calls RaisePropertyChanged with the property's name as
 * a string. Assigning a value equal to the current one does nothing: no dirty flag and no event.
 * The constructor only marks the instance as new through _isNew, so a fresh object counts as new
 * but not yet dirty.
 */
using System;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.PCS
{
	public partial class DbPcsProduct : INotifyPropertyChanged
	{
        /// <summary>
        /// Ungesetzt
        /// </summary>
        public decimal? fldPriceRetailCost
		{   
			// The getter returns the backing field unchanged with no default or calculation, so an
			// unset price reads as null.
			get => _paramfldPriceRetailCost;
            set
            {
                // object.Equals boxes both nullable decimals. Null against null counts as equal,
                // so nothing happens. Decimal equality is numeric, so assigning 2.50 when 2.5 is
                // stored also counts as equal, and the old value with its scale stays in place.
                if (!object.Equals(_paramfldPriceRetailCost, value))
                {
                    // The field is written before the flag and the event, so a PropertyChanged
                    // handler that reads fldPriceRetailPrice1 already sees the new value.
                    _paramfldPriceRetailCost = value;
                    // This setter only ever sets _isDirty to true and never clears it; setting a
                    // price back to its earlier value still leaves the object dirty.
                    _isDirty = true;
                    // The event name is a string literal and must match the property name exactly,
                    // or listeners bound to fldPriceRetailPrice1 will not be notified.
                    RaisePropertyChanged("fldPriceRetailCost");
                }
            }
		}

        /// <summary>
        /// Preisgruppe 1, Herausgabepreis
        /// </summary>
        public decimal? fldPriceRetailPrice1
        {
            get => _paramfldPriceRetailPrice1;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice1, value))
                {
                    _paramfldPriceRetailPrice1 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice1");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 2, Standardzielpreis
        /// </summary>
        public decimal? fldPriceRetailPrice2
        {
            get => _paramfldPriceRetailPrice2;
            set
            {
                // Each price group has its own field and its own check, so changing group 2 leaves
                // groups 1 to 10 and their events untouched.
                if (!object.Equals(_paramfldPriceRetailPrice2, value))
                {
                    _paramfldPriceRetailPrice2 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice2");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 3, Kulanzpreis
        /// </summary>
        public decimal? fldPriceRetailPrice3
        {
            get => _paramfldPriceRetailPrice3;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice3, value))
                {
                    _paramfldPriceRetailPrice3 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice3");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 4
        /// </summary>
        public decimal? fldPriceRetailPrice4
        {
            get => _paramfldPriceRetailPrice4;
            set
            {
                // Any value passes through, including negative prices or values out of order with
                // the other groups; nothing here compares price groups with each other.
                if (!object.Equals(_paramfldPriceRetailPrice4, value))
                {
                    _paramfldPriceRetailPrice4 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice4");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 5
        /// </summary>
        public decimal? fldPriceRetailPrice5
        {
            get => _paramfldPriceRetailPrice5;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice5, value))
                {
                    _paramfldPriceRetailPrice5 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice5");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 6, Bio Standardzielpreis
        /// </summary>
        public decimal? fldPriceRetailPrice6
        {
            get => _paramfldPriceRetailPrice6;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice6, value))
                {
                    _paramfldPriceRetailPrice6 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice6");
                }
            }
        }

        /// <summary>
        /// Herausgabe, wenn es eine abweichende Artikelbezeichnung gibt
        /// </summary>
        public string fldProductRetailReadyDescription
        {
            get => _paramfldProductRetailReadyDescription;
            set
            {
                // For strings, object.Equals compares ordinal and case-sensitive, so "Fisch" and
                // "fisch" count as a change. Null and the empty string also differ, so replacing
                // null with "" marks the record dirty.
                if (!object.Equals(_paramfldProductRetailReadyDescription, value))
                {
                    _paramfldProductRetailReadyDescription = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductRetailReadyDescription");
                }
            }
        }

        /// <summary>
        /// Tagesbedarf (Fisch)
        /// </summary>
        public int? fldProductPickedTarget
        {
            get => _paramfldProductPickedTarget;
            set
            {
                // Null and 0 are different values here, so assigning 0 to an unset daily
                // requirement counts as a change and raises the event.
                if (!object.Equals(_paramfldProductPickedTarget, value))
                {
                    _paramfldProductPickedTarget = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductPickedTarget");
                }
            }
        }

        /// <summary>
        /// Stored independently of fldProductPickedTarget. Setting the count does not change this
        /// weight, and setting the weight does not change the count.
        /// </summary>
        public decimal? fldProductPickedTargetWeight
        {
            get => _paramfldProductPickedTargetWeight;
            set
            {
                if (!object.Equals(_paramfldProductPickedTargetWeight, value))
                {
                    _paramfldProductPickedTargetWeight = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductPickedTargetWeight");
                }
            }
        }

        public decimal? fldProductRetailReadyFixWeight
        {
            get => _paramfldProductRetailReadyFixWeight;
            set
            {
                // The fixed weight is stored as given, with no unit conversion and no check
                // against zero or negative values.
                if (!object.Equals(_paramfldProductRetailReadyFixWeight, value))
                {
                    _paramfldProductRetailReadyFixWeight = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductRetailReadyFixWeight");
                }
            }
        }

        /// <summary>
        /// Artikel ist Stückartig und es macht wenig Sinn die Stücke auseinader zu nehmen
        /// </summary>
        public bool? fldProductPiecesDependent
        {
            get => _paramfldProductPiecesDependent;
            set
            {
                // As a bool? this field has three states. Moving from null to false is a change,
                // although both may read as "not pieces dependent" to a caller that treats null as
                // false.
                if (!object.Equals(_paramfldProductPiecesDependent, value))
                {
                    _paramfldProductPiecesDependent = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductPiecesDependent");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 7
        /// </summary>
        public decimal? fldPriceRetailPrice7
        {
            get => _paramfldPriceRetailPrice7;
            set
            {
                // Price groups 7 to 10 follow the same compare, store, flag and notify steps as
                // groups 1 to 6.
                if (!object.Equals(_paramfldPriceRetailPrice7, value))
                {
                    _paramfldPriceRetailPrice7 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice7");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 8
        /// </summary>
        public decimal? fldPriceRetailPrice8
        {
            get => _paramfldPriceRetailPrice8;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice8, value))
                {
                    _paramfldPriceRetailPrice8 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice8");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 9
        /// </summary>
        public decimal? fldPriceRetailPrice9
        {
            get => _paramfldPriceRetailPrice9;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice9, value))
                {
                    _paramfldPriceRetailPrice9 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice9");
                }
            }
        }

        /// <summary>
        /// Preisgruppe 10
        /// </summary>
        public decimal? fldPriceRetailPrice10
        {
            get => _paramfldPriceRetailPrice10;
            set
            {
                if (!object.Equals(_paramfldPriceRetailPrice10, value))
                {
                    _paramfldPriceRetailPrice10 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldPriceRetailPrice10");
                }
            }
        }

        public bool? fldProductHideReplenishment
        {
            get => _paramfldProductHideReplenishment;
            set
            {
                // Null, false and true are all distinct here, so clearing the flag to null after
                // it was false raises a change.
                if (!object.Equals(_paramfldProductHideReplenishment, value))
                {
                    _paramfldProductHideReplenishment = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductHideReplenishment");
                }
            }
        }

        /// <summary>
        /// Warnung anzeigen x Tage vor Überschreiten des Artikeldaten MHD
        /// </summary>
        public int? fldProductWarningDays
        {
            get => _paramfldProductWarningDays;
            set
            {
                // No range is enforced, so 0 or a negative number of warning days is accepted and
                // stored as given.
                if (!object.Equals(_paramfldProductWarningDays, value))
                {
                    _paramfldProductWarningDays = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductWarningDays");
                }
            }
        }

        /// <summary>
        /// Fleischqualitätsgruppe für Shabu Shabu-Produkte
        /// </summary>
        public long fldMSAShabuShabuGradeID
        {
            // Unlike the grade IDs further down, which are int?, this grade ID is a non-nullable
            // long. An untouched instance reads 0, and assigning 0 to it raises no event and
            // leaves _isDirty unchanged.
            get => _paramfldMSAShabuShabuGradeID;
            set
            {
                // Both operands box to long, so the comparison is by value; for example, stored 5
                // and new 5 are equal and the setter exits.
                if (!object.Equals(_paramfldMSAShabuShabuGradeID, value))
                {
                    _paramfldMSAShabuShabuGradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSAShabuShabuGradeID");
                }
            }
        }

        /// <summary>
        /// Fleischqualitätsgruppe für Yakiniku-Produkte
        /// </summary>
        public long fldMSAYakinikuGradeID
        {
            get => _paramfldMSAYakinikuGradeID;
            set
            {
                // This check matches the Shabu Shabu grade: it uses a long with no null state, and
                // a first assignment of 0 is ignored as no change.
                if (!object.Equals(_paramfldMSAYakinikuGradeID, value))
                {
                    _paramfldMSAYakinikuGradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSAYakinikuGradeID");
                }
            }
        }

        public bool? fldProductFrozen
        {
            get => _paramfldProductFrozen;
            set
            {
                // A tri-state flag. A reader that tests == true treats both null and false as not
                // frozen, but the setter still reports a change between them.
                if (!object.Equals(_paramfldProductFrozen, value))
                {
                    _paramfldProductFrozen = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductFrozen");
                }
            }
        }

        public bool? fldProductExport
        {
            get => _paramfldProductExport;
            set
            {
                if (!object.Equals(_paramfldProductExport, value))
                {
                    _paramfldProductExport = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductExport");
                }
            }
        }

        /// <summary>
        /// ProductA2Code
        /// </summary>
        public string fldProductCustom4
        {
            get => _paramfldProductCustom4;
            set
            {
                // The string is stored as given, with no trimming, length limit or format check.
                if (!object.Equals(_paramfldProductCustom4, value))
                {
                    _paramfldProductCustom4 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductCustom4");
                }
            }
        }

        /// <summary>
        /// Portion
        /// </summary>
        public string fldProductCustom5
        {
            get => _paramfldProductCustom5;
            set
            {
                if (!object.Equals(_paramfldProductCustom5, value))
                {
                    _paramfldProductCustom5 = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductCustom5");
                }
            }
        }

        /// <summary>
        /// Artikel wird mit den Zielsystemen Cloud, Marktplatz und Onlineshop synchronisiert
        /// </summary>
        public bool? ProductIsSynch
        {
            get => _paramProductIsSynch;
            set
            {
                // Only the flag itself is stored here; changing it does not touch any other field.
                if (!object.Equals(_paramProductIsSynch, value))
                {
                    _paramProductIsSynch = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductIsSynch");
                }
            }
        }

        /// <summary>
        /// Etikettenbezeichnung
        /// </summary>
        public string ProductLabel
        {
            get => _paramProductLabel;
            set
            {
                // Whitespace counts in the comparison, so "Label" and "Label " are different
                // values and cause a change.
                if (!object.Equals(_paramProductLabel, value))
                {
                    _paramProductLabel = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductLabel");
                }
            }
        }

        /// <summary>
        /// Rabattsperrpreis für POS-Systeme
        /// </summary>
        public decimal? ProductPrice2
        {
            get => _paramProductPrice2;
            set
            {
                // Nothing ties this price to ProductMinPrice or to the retail price groups; each
                // is validated, if at all, outside these setters.
                if (!object.Equals(_paramProductPrice2, value))
                {
                    _paramProductPrice2 = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductPrice2");
                }
            }
        }

        /// <summary>
        /// POS-Artikelschriftfarbe
        /// </summary>
        public string ProductPosForeColor
        {
            get => _paramProductPosForeColor;
            set
            {
                // The colour is kept as a raw string and is not parsed, so an unreadable colour
                // text is stored without error.
                if (!object.Equals(_paramProductPosForeColor, value))
                {
                    _paramProductPosForeColor = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductPosForeColor");
                }
            }
        }

        /// <summary>
        /// POS-Artikelhintergrundfarbe
        /// </summary>
        public string ProductPosBackColor
        {
            get => _paramProductPosBackColor;
            set
            {
                // Compared as a string, so two spellings of the same colour, for example different
                // letter case, count as a change.
                if (!object.Equals(_paramProductPosBackColor, value))
                {
                    _paramProductPosBackColor = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductPosBackColor");
                }
            }
        }

        /// <summary>
        /// POS-Artikelsortierung
        /// </summary>
        public int? ProductPosSortOrder
        {
            get => _paramProductPosSortOrder;
            set
            {
                // Null and 0 are different sort values, and duplicates across products are not
                // prevented here.
                if (!object.Equals(_paramProductPosSortOrder, value))
                {
                    _paramProductPosSortOrder = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductPosSortOrder");
                }
            }
        }

        /// <summary>
        /// MindestVK-Preis
        /// </summary>
        public decimal? ProductMinPrice
        {
            get => _paramProductMinPrice;
            set
            {
                // No check against the price groups or ProductPrice2 takes place, so the minimum
                // price may be higher than a sale price.
                if (!object.Equals(_paramProductMinPrice, value))
                {
                    _paramProductMinPrice = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductMinPrice");
                }
            }
        }

        /// <summary>
        /// Rabatt erlaubt
        /// </summary>
        public bool PosAllowDiscount
        {
            // Non-nullable, so it reads false until assigned. A first assignment of false raises
            // no event and does not mark the record dirty.
            get => _paramPosAllowDiscount;
            set
            {
                if (!object.Equals(_paramPosAllowDiscount, value))
                {
                    _paramPosAllowDiscount = value;
                    _isDirty = true;
                    RaisePropertyChanged("PosAllowDiscount");
                }
            }
        }

        public bool? IgnoreVariableMeasure
        {
            get => _paramIgnoreVariableMeasure;
            set
            {
                // Tri-state like the other bool? flags; null is stored as a distinct value and
                // does not default to false.
                if (!object.Equals(_paramIgnoreVariableMeasure, value))
                {
                    _paramIgnoreVariableMeasure = value;
                    _isDirty = true;
                    RaisePropertyChanged("IgnoreVariableMeasure");
                }
            }
        }

        /// <summary>
        /// IntegrationSystemProductGLCode
        /// </summary>
        public string ProductGLCode
        {
            get => _paramProductGLCode;
            set
            {
                // A case-sensitive ordinal compare, so re-sending the same code in a different
                // case counts as a change.
                if (!object.Equals(_paramProductGLCode, value))
                {
                    _paramProductGLCode = value;
                    _isDirty = true;
                    RaisePropertyChanged("ProductGLCode");
                }
            }
        }

        /// <summary>
        /// Fleischreifung und Garung für RoastCombiOven
        /// </summary>
        public int? fldMSARoastCombiOvenGradeID
        {
            // These grade IDs are int?, unlike the long Shabu Shabu and Yakiniku grades, so null
            // is a valid "no grade" state here.
            get => _paramfldMSARoastCombiOvenGradeID;
            set
            {
                if (!object.Equals(_paramfldMSARoastCombiOvenGradeID, value))
                {
                    _paramfldMSARoastCombiOvenGradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSARoastCombiOvenGradeID");
                }
            }
        }

        public int? fldMSASousVideDicedGradeID
        {
            get => _paramfldMSASousVideDicedGradeID;
            set
            {
                // Null against null is equal and causes no event; null to any number, including 0,
                // counts as a change.
                if (!object.Equals(_paramfldMSASousVideDicedGradeID, value))
                {
                    _paramfldMSASousVideDicedGradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSASousVideDicedGradeID");
                }
            }
        }     

        /// <summary>
        /// Fleischreifung Cold2
        /// </summary>
        public int? fldMSARoastCold2GradeID
        {
            get => _paramfldMSARoastCold2GradeID;
            set
            {
                // Cold2 and Cold10 are separate fields, so setting one never affects the other.
                if (!object.Equals(_paramfldMSARoastCold2GradeID, value))
                {
                    _paramfldMSARoastCold2GradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSARoastCold2GradeID");
                }
            }
        }

        /// <summary>
        /// Fleischreifung Cold10
        /// </summary>
        public int? fldMSARoastCold10GradeID
        {
            get => _paramfldMSARoastCold10GradeID;
            set
            {
                if (!object.Equals(_paramfldMSARoastCold10GradeID, value))
                {
                    _paramfldMSARoastCold10GradeID = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldMSARoastCold10GradeID");
                }
            }
        }

        public DateTime? fldModifiedDate
        {
            get => _paramfldModifiedDate;
            set
            {
                // DateTime equality compares only ticks and ignores Kind, so assigning the same
                // instant with a different Kind is treated as no change and the old Kind stays.
                // None of the other setters update this date; it changes only when assigned
                // directly.
                if (!object.Equals(_paramfldModifiedDate, value))
                {
                    _paramfldModifiedDate = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldModifiedDate");
                }
            }
        }

        /// <summary>
        /// Kolli-Tara-Gewicht bzw. Paketgewicht mit Verpackung aber ohne Ware
        /// </summary>
        public decimal? fldProductCartonTareWeight
        {
            get => _paramfldProductCartonTareWeight;
            set
            {
                // The carton tare weight is stored independently of the other weight fields, with
                // no check for negative or zero values.
                if (!object.Equals(_paramfldProductCartonTareWeight, value))
                {
                    _paramfldProductCartonTareWeight = value;
                    _isDirty = true;
                    RaisePropertyChanged("fldProductCartonTareWeight");
                }
            }
        }

        public string IntegrationSystemProductSource
        {
            get => _paramIntegrationSystemProductSource;
            set
            {
                // The source string and IntegrationSystemProductID are set separately; this setter
                // does not require or change the ID.
                if (!object.Equals(_paramIntegrationSystemProductSource, value))
                {
                    _paramIntegrationSystemProductSource = value;
                    _isDirty = true;
                    RaisePropertyChanged("IntegrationSystemProductSource");
                }
            }
        }

        /// <summary>
        /// Integrations-Systemproduktschlüssel
        /// </summary>
        public string IntegrationSystemProductID
        {
            get => _paramIntegrationSystemProductID;
            set
            {
                // The key is compared as an ordinal string, so a leading or trailing space is seen
                // as a different key and causes a change.
                if (!object.Equals(_paramIntegrationSystemProductID, value))
                {
                    _paramIntegrationSystemProductID = value;
                    _isDirty = true;
                    RaisePropertyChanged("IntegrationSystemProductID");
                }
            }
        }

        /// <summary>
        /// The constructor assigns no field values, so the nullable properties start as null and
        /// the non-nullable ones as 0 or false.
        /// </summary>
        public DbPcsProduct()
		{
			// Only _isNew is set here and _isDirty is left unchanged; any value later assigned
			// through these setters then also marks the new instance dirty.
			_isNew = true;
		}
    }
}
