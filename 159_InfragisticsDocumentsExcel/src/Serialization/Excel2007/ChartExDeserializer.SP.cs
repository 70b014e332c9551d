/*
 * Builds the DrawingML fill, line, effect and text-decoration objects of a chart-ex part while its
 * elements are read, with one static handler per element. Top-level handlers (solid, gradient,
 * blip, pattern and group fills, line, effect list and effect container) create or read an object,
 * attach it through an ISupportSetProperty obtained for a list of allowed owner types, and push
 * it. Child handlers fetch a parent of the type they need with Get<T>, set one property on it, and
 * push their own object only when it may need to be found later. The handlers therefore depend on
 * parents being loaded before their children. When Get yields null, a child handler attaches
 * nothing and pushes nothing.
 */
namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
	using System;
	using System.IO;
	using System.Xml.Serialization;
	using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;
	using Infragistics.Documents.OfficeOpenXml.Core;
	using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
	using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX;
	using Infragistics.Documents.Excel.Serialization.XLSX.DML;

    internal partial class ChartExDeserializer		
	{
      #region LoadSolidFill

        /// <summary>
        /// Creates an empty CT_SolidColorFillProperties without reading any attributes, offers it
        /// to the setter for one of the allowed owner types, and pushes it whether or not an owner
        /// took it.
        /// </summary>
        public static void LoadSolidFill(XmlPartManagerBase partManager)
        {
            // These are the owner types that may receive a solid fill. Gradient and pattern fills
            // use the same six, while blip and group fills leave out CT_LineProperties_DML.
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_FillEffect),
            typeof(CT_FillOverlayEffect),
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_LineProperties_DML),
            typeof(CT_TextUnderlineFillGroupWrapper),
            typeof(CT_ShapeProperties_DML)
            };

            // The as-cast yields null rather than throwing when partManager is some other type,
            // and that null is then passed on to both the setter lookup and Push.
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_SolidColorFillProperties object_1554 = new CT_SolidColorFillProperties();

            // When this lookup yields null, the fill is attached to nothing, but the Push below
            // still runs.
            ISupportSetProperty setInterface_1553 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_1553 != null)
            {
                // The numeric id is cast to ElementPropertyIds and tells the setter which property
                // of the owner receives the fill.
                setInterface_1553.SetProperty((ElementPropertyIds)1553, object_1554);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_1554);
        }
        #endregion //LoadSolidFill


        #region LoadGradFill

        /// <summary>
        /// Reads the gradient's flip and rotWithShape attributes, builds the gradient object from
        /// them, attaches it to an allowed owner and pushes it so that its child elements can find
        /// it.
        /// </summary>
        public static void LoadGradFill(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_FillEffect),
            typeof(CT_FillOverlayEffect),
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_LineProperties_DML),
            typeof(CT_TextUnderlineFillGroupWrapper),
            typeof(CT_ShapeProperties_DML)
            };

            
               ST_TileFlipMode? flip_725;
               bool? rotWithShape_1378;
               // Attributes are read into nullable locals before the object exists, so an
               // attribute that Read leaves unset stays null on the object instead of taking a
               // default.
               CT_GradientFillProperties.  Read(partManager as ObjectModelChartExPartManager, out flip_725, out rotWithShape_1378);
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            
            var object_726 = new CT_GradientFillProperties
            {
                Flip = flip_725,
                RotWithShape = rotWithShape_1378,
            };

            ISupportSetProperty setInterface_725 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_725 != null)
            {
                setInterface_725.SetProperty((ElementPropertyIds)725, object_726);
            }

            // LoadGsLst, LoadLin, LoadPath and LoadTileRect all look up CT_GradientFillProperties
            // with Get, so this push must come first. For example, gradFill, then gsLst, then two
            // gs elements produces a GsLst whose Gs list holds both stops in read order.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_726);
        }
        #endregion //LoadGradFill


        #region LoadBlipFill

        /// <summary>
        /// Unlike the solid and group fills, the blip fill is built entirely by
        /// CT_BlipFillProperties_DML.Read rather than by a bare constructor. It is then attached
        /// and pushed for LoadSrcRect, LoadTile and LoadStretch.
        /// </summary>
        public static void LoadBlipFill(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_FillEffect),
            typeof(CT_FillOverlayEffect),
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_TextUnderlineFillGroupWrapper),
            typeof(CT_ShapeProperties_DML)
            };

            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_BlipFillProperties_DML value_470 = CT_BlipFillProperties_DML.Read(partManagerAsObjectModelChartExPartManager);

            ISupportSetProperty setInterface_469 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_469 != null)
            {
                setInterface_469.SetProperty((ElementPropertyIds)128, value_470);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_470);
        }
        #endregion //LoadBlipFill


        #region LoadPattFill

        /// <summary>
        /// Reads only the prst attribute. The foreground and background colors are attached
        /// afterwards by LoadFgClr and LoadBgClr, which find this object through Get.
        /// </summary>
        public static void LoadPattFill(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_FillEffect),
            typeof(CT_FillOverlayEffect),
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_LineProperties_DML),
            typeof(CT_TextUnderlineFillGroupWrapper),
            typeof(CT_ShapeProperties_DML)
            };

            
               ST_PresetPatternVal? prst_1189;
               CT_PatternFillProperties.  Read(partManager as ObjectModelChartExPartManager, out prst_1189);
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            
            var object_1187 = new CT_PatternFillProperties
            {
                Prst = prst_1189,
            };

            ISupportSetProperty setInterface_1174 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_1174 != null)
            {
                setInterface_1174.SetProperty((ElementPropertyIds)1174, object_1187);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_1187);
        }
        #endregion //LoadPattFill


        #region LoadGrpFill

        /// <summary>
        /// No attributes or children are read for a group fill, so an empty CT_GroupFillProperties
        /// is attached and pushed.
        /// </summary>
        public static void LoadGrpFill(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_FillEffect),
            typeof(CT_FillOverlayEffect),
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_TextUnderlineFillGroupWrapper),
            typeof(CT_ShapeProperties_DML)
            };

            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_GroupFillProperties value_999 = new CT_GroupFillProperties();

            ISupportSetProperty setInterface_998 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_998 != null)
            {
                setInterface_998.SetProperty((ElementPropertyIds)752, value_999);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_999);
        }
        #endregion //LoadGrpFill


        #region LoadGsLst

        /// <summary>
        /// Creates the stop list with its Gs list already allocated, because LoadGs calls Gs.Add
        /// directly and would fail on a null list.
        /// </summary>
        public static void LoadGsLst(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_GradientStopList object_728 = new CT_GradientStopList {
             Gs = new System.Collections.Generic.List<CT_GradientStop>(), };

            CT_GradientFillProperties object_726 = Get<CT_GradientFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            // Without an enclosing gradient fill, the new list is dropped and never pushed.
            if (object_726 == null)
            {
                return;
            }
            object_726.GsLst = object_728;

            // Pushed so that each following gs element can append its stop to this list.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_728);
        }
        #endregion //LoadGsLst


        #region LoadLin

        /// <summary>
        /// Reads ang and scaled before looking for a gradient parent, so the read happens even when
        /// the result is then dropped.
        /// </summary>
        public static void LoadLin(XmlPartManagerBase partManager)
        {
               int? ang_1184;
               bool? scaled_1381;
               CT_LinearShadeProperties.  Read(partManager as ObjectModelChartExPartManager, out ang_1184, out scaled_1381);
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            
            var object_1182 = new CT_LinearShadeProperties
            {
                Ang = ang_1184,
                Scaled = scaled_1381,
            };

            CT_GradientFillProperties object_726 = Get<CT_GradientFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_726 == null)
            {
                return;
            }
            // Writes into the gradient's Group, which LoadPath also writes through Group.Path.
            // Nothing is pushed, since no handler here looks up CT_LinearShadeProperties.
            object_726.Group.Lin = object_1182;
        }
        #endregion //LoadLin


        #region LoadPath

        /// <summary>
        /// Checks for the gradient parent before reading attributes, which is the reverse of
        /// LoadLin. With no parent present, the path attribute is never read.
        /// </summary>
        public static void LoadPath(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_GradientFillProperties object_726 = Get<CT_GradientFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_726 == null)
            {
                return;
            }
            
               ST_PathShadeType? path_1198;
               CT_PathShadeProperties.  Read(partManagerAsObjectModelChartExPartManager, out path_1198);
            
              CT_PathShadeProperties object_1196 = new CT_PathShadeProperties
            {
                Path = path_1198,
            };

            object_726.Group.Path = object_1196;

            // Pushed for LoadFillToRect, which stores its rectangle on this object.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_1196);
        }
        #endregion //LoadPath


        #region LoadTileRect

        /// <summary>
        /// Sets the gradient's TileRect from a relative rectangle read by DMLUtils. A second
        /// tileRect under the same gradient replaces the first.
        /// </summary>
        public static void LoadTileRect(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
             var value_1201 = DMLUtils.Read_CT_RelativeRect(partManagerAsObjectModelChartExPartManager);

            CT_GradientFillProperties object_726 = Get<CT_GradientFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_726 == null)
            {
                return;
            }
            object_726.TileRect = value_1201;
        }
        #endregion //LoadTileRect


        #region LoadGs

        /// <summary>
        /// Pos is a non-nullable ST_PositiveFixedPercentage, unlike the nullable attributes read
        /// elsewhere, so the stop always carries whatever value Read assigns.
        /// </summary>
        public static void LoadGs(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

                ST_PositiveFixedPercentage pos_730;
                CT_GradientStop.  Read(partManagerAsObjectModelChartExPartManager, out pos_730);
             
              CT_GradientStop object_731 = new CT_GradientStop
            {
                Pos = pos_730,
            };

            CT_GradientStopList object_728 = Get<CT_GradientStopList>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_728 == null)
            {
                return;
            }
            // Stops are appended in the order their elements arrive, and nothing here sorts them
            // by Pos. For example, stops read at positions 100000 and then 0 stay in that order.
            object_728.Gs.Add(object_731);

            // The stop is pushed, although no handler here retrieves a CT_GradientStop.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_731);
        }
        #endregion //LoadGs


        #region LoadFillToRect

        /// <summary>
        /// Reads the rectangle before checking for a path parent and discards it if no parent is
        /// found. This stores the rectangle on the path shade, not on the gradient itself.
        /// </summary>
        public static void LoadFillToRect(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
             var value_1290 = DMLUtils.Read_CT_RelativeRect(partManagerAsObjectModelChartExPartManager);

            CT_PathShadeProperties object_1196 = Get<CT_PathShadeProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1196 == null)
            {
                return;
            }
            object_1196.FillToRect = value_1290;
        }
        #endregion //LoadFillToRect


        #region LoadSrcRect

        /// <summary>
        /// Stores the source rectangle on the blip fill. As in LoadFillToRect, the rectangle is
        /// read before the parent check.
        /// </summary>
        public static void LoadSrcRect(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
             var value_1345 = DMLUtils.Read_CT_RelativeRect(partManagerAsObjectModelChartExPartManager);

            CT_BlipFillProperties_DML object_470 = Get<CT_BlipFillProperties_DML>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_470 == null)
            {
                return;
            }
            object_470.SrcRect = value_1345;
        }
        #endregion //LoadSrcRect


        #region LoadTile

        /// <summary>
        /// Writes Group.Tile of the blip fill. LoadStretch writes Group.Stretch on the same Group
        /// object, so when both elements occur both properties end up set.
        /// </summary>
        public static void LoadTile(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
             var value_1348 = DMLUtils.Read_CT_TileInfoProperties(partManagerAsObjectModelChartExPartManager);

            CT_BlipFillProperties_DML object_470 = Get<CT_BlipFillProperties_DML>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_470 == null)
            {
                return;
            }
            object_470.Group.Tile = value_1348;
        }
        #endregion //LoadTile


        #region LoadStretch

        /// <summary>
        /// Creates the stretch object only after the blip fill parent is confirmed.
        /// </summary>
        public static void LoadStretch(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_BlipFillProperties_DML object_470 = Get<CT_BlipFillProperties_DML>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_470 == null)
            {
                return;
            }
            
              CT_StretchInfoProperties object_1352 = new CT_StretchInfoProperties();

            object_470.Group.Stretch = object_1352;

            // Pushed because LoadFillRect looks up CT_StretchInfoProperties to store its
            // rectangle.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_1352);
        }
        #endregion //LoadStretch


        #region LoadFillRect

        /// <summary>
        /// The rectangle is read only after the stretch parent is confirmed, so with no parent
        /// present fillRect is never read.
        /// </summary>
        public static void LoadFillRect(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_StretchInfoProperties object_1352 = Get<CT_StretchInfoProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1352 == null)
            {
                return;
            }
            
              var value_1354 = DMLUtils.Read_CT_RelativeRect(partManagerAsObjectModelChartExPartManager);

            object_1352.FillRect = value_1354;
        }
        #endregion //LoadFillRect


        #region LoadFgClr

        /// <summary>
        /// Creates the color before the parent check and discards it when no pattern fill is found.
        /// The color starts empty and no handler here fills it.
        /// </summary>
        public static void LoadFgClr(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

            var value_465 = new CT_Color_DML();

            CT_PatternFillProperties object_1187 = Get<CT_PatternFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1187 == null)
            {
                return;
            }
            object_1187.FgClr = value_465;

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_465);
        }
        #endregion //LoadFgClr


        #region LoadBgClr

        /// <summary>
        /// Same as LoadFgClr, except that the color is created only after the pattern fill is found
        /// and is stored as BgClr.
        /// </summary>
        public static void LoadBgClr(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_PatternFillProperties object_1187 = Get<CT_PatternFillProperties>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1187 == null)
            {
                return;
            }

              var value_467 = new CT_Color_DML();

            object_1187.BgClr = value_467
            ;

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_467);
        }
        #endregion //LoadBgClr


        #region LoadClrFrom

        /// <summary>
        /// Attaches an empty starting color to a CT_ColorChangeEffect found through Get. No handler
        /// here creates that effect, so if Get finds none, nothing is attached or pushed.
        /// </summary>
        public static void LoadClrFrom(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_ColorChangeEffect object_1419 = Get<CT_ColorChangeEffect>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1419 == null)
            {
                return;
            }

               var object_466 = new CT_Color_DML();

            object_1419.ClrFrom = object_466;

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_466);
        }
        #endregion //LoadClrFrom


        #region LoadClrTo

        /// <summary>
        /// Sets the end color of the same color-change effect that LoadClrFrom uses, following the
        /// same steps.
        /// </summary>
        public static void LoadClrTo(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_ColorChangeEffect object_1419 = Get<CT_ColorChangeEffect>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1419 == null)
            {
                return;
            }

              var object_468 = new CT_Color_DML();

            object_1419.ClrTo = object_468
            ;

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_468);
        }
        #endregion //LoadClrTo


        #region LoadTab

        /// <summary>
        /// Appends one tab stop with optional pos and algn to the tab list. Unlike LoadGsLst, no
        /// list is allocated here, so Tab must already be non-null before Add is called. Nothing is
        /// pushed.
        /// </summary>
        public static void LoadTab(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_TextTabStopList textTabStopList_1543 = Get<CT_TextTabStopList>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if( textTabStopList_1543 == null)
            {
               return;
            }


                    int? pos_1552;
                    ST_TextTabAlignType? algn_1762;
                    CT_TextTabStop.  Read(partManagerAsObjectModelChartExPartManager, out pos_1552, out algn_1762);
            
                    CT_TextTabStop object_1549 = new CT_TextTabStop
                    {
                        Algn = algn_1762,
                        Pos = pos_1552,
                    };

            textTabStopList_1543.Tab.Add(object_1549);
        }
        #endregion //LoadTab


        #region LoadLn

        /// <summary>
        /// Line properties may only go to text character or shape properties, a narrower owner list
        /// than the fills use.
        /// </summary>
        public static void LoadLn(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_ShapeProperties_DML)
            };

            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_LineProperties_DML value_846 = CT_LineProperties_DML.Read(partManagerAsObjectModelChartExPartManager);

            ISupportSetProperty setInterface_845 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_845 != null)
            {
                setInterface_845.SetProperty((ElementPropertyIds)918, value_846);
            }

            // Pushing matters here because the solid, gradient and pattern fill handlers list
            // CT_LineProperties_DML among their allowed owners.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_846);
        }
        #endregion //LoadLn


        #region LoadEffectLst

        /// <summary>
        /// Starts an empty CT_EffectList for text or shape properties. No handler here adds effects
        /// to it.
        /// </summary>
        public static void LoadEffectLst(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_ShapeProperties_DML)
            };

            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             CT_EffectList value_559 = new CT_EffectList();

            ISupportSetProperty setInterface_558 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_558 != null)
            {
                setInterface_558.SetProperty((ElementPropertyIds)560, value_559);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_559);
        }
        #endregion //LoadEffectLst


        #region LoadEffectDag

        /// <summary>
        /// Follows the LoadEffectLst pattern, but the container is built by
        /// CT_EffectContainer.Read.
        /// </summary>
        public static void LoadEffectDag(XmlPartManagerBase partManager)
        {
            Type[] extensionPropertyIdAllowedExtensionInstancesTypes = new Type[]
            {
            typeof(CT_TextCharacterProperties_DML),
            typeof(CT_ShapeProperties_DML)
            };

            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

             // This call receives the uncast partManager, while the setter lookup and Push receive
             // the cast one.
             CT_EffectContainer value_866 = CT_EffectContainer.Read(partManager);

            ISupportSetProperty setInterface_858 = SerializationUtils.GetISupportSetPropertyImpl(partManagerAsObjectModelChartExPartManager, extensionPropertyIdAllowedExtensionInstancesTypes, false);
            if (setInterface_858 != null)
            {
                setInterface_858.SetProperty((ElementPropertyIds)558, value_866);
            }

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_866);
        }
        #endregion //LoadEffectDag


        #region LoadHighlight
        /// <summary>
        /// Stores an empty highlight color on the text character properties found through Get and
        /// pushes it. Nothing is created when no such parent exists.
        /// </summary>
        public static void LoadHighlight(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
            CT_TextCharacterProperties_DML object_1555 = Get<CT_TextCharacterProperties_DML>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1555 == null)
            {
                return;
            }

               var object_2243 = new CT_Color_DML();

            object_1555.Highlight = object_2243;

            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, object_2243);
        }
        #endregion //LoadHighlight


        #region LoadULnTx

        /// <summary>
        /// Stores a follow-text marker in Group_TextLine.ULnTx. LoadULn writes ULn on the same
        /// Group_TextLine, and this handler pushes nothing.
        /// </summary>
        public static void LoadULnTx(XmlPartManagerBase partManager)
        {
            // The as-cast result is passed straight to Get and converts implicitly back to the
            // base part manager type.
            CT_TextCharacterProperties_DML object_1555 = Get<CT_TextCharacterProperties_DML>(partManager as ObjectModelChartExPartManager, true);
            if (object_1555 == null)
            {
                return;
            }
            
             var textUnderlineLineFollowText_2244 = new CT_TextUnderlineLineFollowText();
            
            object_1555.Group_TextLine.ULnTx = textUnderlineLineFollowText_2244;
        }
        #endregion //LoadULnTx


        #region LoadULn

        /// <summary>
        /// Reads full line properties for the underline into Group_TextLine.ULn.
        /// </summary>
        public static void LoadULn(XmlPartManagerBase partManager)
        {
            ObjectModelChartExPartManager partManagerAsObjectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

            CT_TextCharacterProperties_DML object_1555 = Get<CT_TextCharacterProperties_DML>(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, true);
            if (object_1555 == null)
            {
                return;
            }
            
            var value_2245 = CT_LineProperties_DML.Read(partManagerAsObjectModelChartExPartManager);

            object_1555.Group_TextLine.ULn = value_2245;

            // Pushed so that a fill element under the underline can find a CT_LineProperties_DML
            // owner, the way it does for LoadLn.
            Push(partManagerAsObjectModelChartExPartManager as XmlPartManagerBase, value_2245);
        }
        #endregion //LoadULn


        #region LoadUFillTx

        /// <summary>
        /// Stores a follow-text marker for the underline fill in Group_TextFill.UFillTx. Like
        /// LoadULnTx, it reads no attributes and pushes nothing.
        /// </summary>
        public static void LoadUFillTx(XmlPartManagerBase partManager)
        {

            CT_TextCharacterProperties_DML object_1555 = Get<CT_TextCharacterProperties_DML>(partManager as ObjectModelChartExPartManager, true);
            if (object_1555 == null)
            {
                return;
            }

              var textUnderlineFillFollowText_2246 = new CT_TextUnderlineFillFollowText();


            object_1555.Group_TextFill.UFillTx = textUnderlineFillFollowText_2246;
        }
        #endregion //LoadUFillTx
    }
}
