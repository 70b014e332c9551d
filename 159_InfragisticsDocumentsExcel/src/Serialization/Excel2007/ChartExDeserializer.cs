/*
 * Builds the object tree for the text, 3-D scene, shape 3-D, geometry guide and scRGB color
 * elements of a chart-ex part, with one static handler per XML element. Each handler casts the
 * incoming part manager to ObjectModelChartExPartManager and finds the enclosing object through
 * Get or GetISupportSetPropertyImpl. It then creates or reads the object for the current element
 * and attaches it to that parent. Handlers for elements that can hold children then Push the new
 * object, so later handlers for nested elements find it as their parent; leaf handlers skip the
 * push. The handlers therefore depend on being called in document order, a parent element's
 * handler before its children's.
 */
using System;
using Infragistics.Documents.Excel;
using Infragistics.Documents.Excel.Serialization.XLSX;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.Excel.Serialization.XLSX.DML;
using Infragistics.Documents.Excel.Serialization.XLSX.DML.ChartEx;
using Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers;

namespace Infragistics.Documents.Excel.Serialization.Excel2007
{
internal partial class ChartExDeserializer
{


    #region Load


    #region ChartExPartManager

    #region Tx


    #region TxData

    #region Load_CT_TextData

    /// <summary>
    /// Handles a tx data element under a CT_Text: creates an empty CT_TextData, stores it as the
    /// text's TxData and pushes it so LoadV can fill in its value.
    /// </summary>
    public static void LoadTxData( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Text ctText = ChartExDeserializer.Get< CT_Text >(objectModelChartExPartManager, true) as CT_Text;
        // With no CT_Text available the element is ignored and nothing is pushed for the nested
        // elements to use.
        if (ctText == null)
            return;

        CT_TextData ctTextData = new CT_TextData();
        ctText.TxData = ctTextData;
        ChartExDeserializer.Push( objectModelChartExPartManager, ctTextData );
    }

    #endregion //Load_CT_TextData

    #endregion //TxData

    #region Rich

    #region Load_CT_TextBody_DML

    /// <summary>
    /// Rich-text counterpart of LoadTxData: a fresh CT_TextBody_DML becomes the text's Rich body
    /// and is pushed as the parent for LoadBodyPr, LoadLstStyle and LoadP.
    /// </summary>
    public static void LoadRich( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Text ctText = ChartExDeserializer.Get< CT_Text >(objectModelChartExPartManager, true) as CT_Text;
        if (ctText == null)
            return;

        CT_TextBody_DML ctTextBody_DML = new CT_TextBody_DML();
        ctText.Rich = ctTextBody_DML;
        ChartExDeserializer.Push( objectModelChartExPartManager, ctTextBody_DML );
    }

    #endregion //Load_CT_TextBody_DML

    #endregion //Rich

    #region V

    #region Load_V

    /// <summary>
    /// Leaf handler: copies the current element's text content into the CT_TextData pushed by
    /// LoadTxData; nothing is pushed because no child elements of v are handled here.
    /// </summary>
    public static void LoadV( XmlPartManagerBase partManager)
    {
        CT_TextData ctTextData = ChartExDeserializer.Get< CT_TextData >(  partManager as ObjectModelChartExPartManager, true );

        if ( ctTextData == null )
            return;

        // The raw string is stored without conversion, so a value such as 12.5 stays the string
        // "12.5" on V.
        String val = partManager.XmlReadManager.CurrentElementValue;

        ctTextData.V = val;
    }

    #endregion //Load_V

    #endregion //V

    #endregion //Tx

    #region BodyPr

    #region Load_CT_TextBodyProperties_DML

    /// <summary>
    /// Unlike most handlers here, the body properties are built by
    /// SerializationUtils.Read_CT_TextBodyProperties_DML from the current element rather than
    /// created empty. They are then attached as BodyPr and pushed for the autofit, warp, flat-text
    /// and 3-D handlers.
    /// </summary>
    public static void LoadBodyPr( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBody_DML ctTextBody_DML = ChartExDeserializer.Get< CT_TextBody_DML >(objectModelChartExPartManager, true) as CT_TextBody_DML;

        if (ctTextBody_DML == null)
            return;

        CT_TextBodyProperties_DML ctTextBodyProperties_DML = SerializationUtils.Read_CT_TextBodyProperties_DML(objectModelChartExPartManager);
        ctTextBody_DML.BodyPr = ctTextBodyProperties_DML;
        // Pushing after the assignment means later child handlers edit the same instance that
        // BodyPr refers to.
        ChartExDeserializer.Push( objectModelChartExPartManager, ctTextBodyProperties_DML );
    }

    #endregion //Load_CT_TextBodyProperties_DML

    #endregion //BodyPr

    #region LstStyle

    #region Load_CT_TextListStyle_DML

    /// <summary>
    /// Creates an empty list style for the CT_TextBody_DML pushed by LoadRich; it is pushed so an
    /// ext list under it can be attached by LoadExtLst_DML, whose expected types include
    /// CT_TextListStyle_DML.
    /// </summary>
    public static void LoadLstStyle(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBody_DML ctTextBody_DML = ChartExDeserializer.Get< CT_TextBody_DML >(  objectModelChartExPartManager, true);

        if ( ctTextBody_DML == null )
            return;

        CT_TextListStyle_DML ctTextListStyle_DML = new CT_TextListStyle_DML();
        ctTextBody_DML.LstStyle = ctTextListStyle_DML;
        ChartExDeserializer.Push(objectModelChartExPartManager, ctTextListStyle_DML);
    }

    #endregion //Load_CT_TextListStyle_DML

    #endregion //LstStyle

    #region P

    #region Load_CT_TextParagraph_DML

    /// <summary>
    /// Paragraphs are appended, not assigned: each p element adds one more CT_TextParagraph_DML to
    /// P, so a body with three p elements ends with three entries in document order.
    /// </summary>
    public static void LoadP(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBody_DML ctTextBody_DML = ChartExDeserializer.Get< CT_TextBody_DML >(  objectModelChartExPartManager, true);

        if ( ctTextBody_DML == null )
            return;

        CT_TextParagraph_DML ctTextParagraph_DML = new CT_TextParagraph_DML();
        // P is used without a null check, so the CT_TextBody_DML constructor has to provide the
        // list.
        ctTextBody_DML.P.Add(ctTextParagraph_DML);
        ChartExDeserializer.Push(objectModelChartExPartManager, ctTextParagraph_DML);
    }

    #endregion //Load_CT_TextParagraph_DML

    #endregion //P

    #region PrstTxWarp

    #region Load_PrstTxWarp

    /// <summary>
    /// Reads the preset text-warp shape type from the element via CT_PresetTextShape.Read, wraps it
    /// in a new CT_PresetTextShape and pushes it, since LoadAvLst lists CT_PresetTextShape among
    /// the parents that can receive an adjust-value list.
    /// </summary>
    public static void LoadPrstTxWarp( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBodyProperties_DML ctTextBodyProperties_DML = ChartExDeserializer.Get< CT_TextBodyProperties_DML >(objectModelChartExPartManager, true ) as CT_TextBodyProperties_DML;

        if (ctTextBodyProperties_DML == null)
            return;

        ST_TextShapeType prst;
        CT_PresetTextShape.Read( objectModelChartExPartManager,out prst);

        CT_PresetTextShape ctPresetTextShape = new CT_PresetTextShape
        {
            Prst = prst
        };

        ctTextBodyProperties_DML.PrstTxWarp = ctPresetTextShape;
        ChartExDeserializer.Push(objectModelChartExPartManager, ctPresetTextShape);
    }

    #endregion //Load_PrstTxWarp

    #endregion //PrstTxWarp

    #region NoAutofit

    #region Load_NoAutofit

    /// <summary>
    /// Marks the body properties as having no autofit by placing an empty CT_TextNoAutofit in
    /// Group1; nothing is read from the element and nothing is pushed.
    /// </summary>
    public static void LoadNoAutofit( XmlPartManagerBase partManager)
    {
        CT_TextBodyProperties_DML ctTextBodyProperties_DML = ChartExDeserializer.Get< CT_TextBodyProperties_DML >(  partManager as ObjectModelChartExPartManager, true  );

        if ( ctTextBodyProperties_DML == null )
            return;

        CT_TextNoAutofit ctTextNoAutofit = new CT_TextNoAutofit();

        ctTextBodyProperties_DML.Group1.NoAutofit = ctTextNoAutofit;
    }

    #endregion //Load_NoAutofit

    #endregion //NoAutofit

    #region NormAutofit

    #region Load_NormAutofit

    /// <summary>
    /// Both values are nullable ints copied as Read returns them, so a null from Read stays null on
    /// the new CT_TextNormalAutofit rather than turning into 0.
    /// </summary>
    public static void LoadNormAutofit(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBodyProperties_DML ctTextBodyProperties_DML = ChartExDeserializer.Get< CT_TextBodyProperties_DML >(objectModelChartExPartManager, true ) as CT_TextBodyProperties_DML;

        if (ctTextBodyProperties_DML == null)
            return;

        int? fontScale;
        int? lnSpcReduction;
        CT_TextNormalAutofit.Read( objectModelChartExPartManager, out fontScale, out lnSpcReduction);
        CT_TextNormalAutofit ctTextNormalAutofit = new CT_TextNormalAutofit
        {
            FontScale = fontScale,
            LnSpcReduction = lnSpcReduction
        };

        // NoAutofit, NormAutofit and SpAutoFit each write their own property of the same Group1
        // object; none of these handlers clears the others.
        ctTextBodyProperties_DML.Group1.NormAutofit = ctTextNormalAutofit;
    }

    #endregion //Load_NormAutofit

    #endregion //NormAutofit

    #region SpAutoFit

    #region Load_SpAutoFit

    /// <summary>
    /// Same shape as LoadNoAutofit: an empty CT_TextShapeAutofit goes into Group1.SpAutoFit and
    /// nothing is pushed.
    /// </summary>
    public static void LoadSpAutoFit(XmlPartManagerBase partManager)
    {
        CT_TextBodyProperties_DML ctTextBodyProperties_DML = ChartExDeserializer.Get< CT_TextBodyProperties_DML >(  partManager as ObjectModelChartExPartManager, true  );

        if ( ctTextBodyProperties_DML == null )
            return;

        CT_TextShapeAutofit ctTextShapeAutofit = new CT_TextShapeAutofit();

        ctTextBodyProperties_DML.Group1.SpAutoFit = ctTextShapeAutofit;
    }

    #endregion //Load_SpAutoFit

    #endregion //SpAutoFit

    #region Scene3d

    #region Load_CT_Scene3D

    /// <summary>
    /// scene3d can sit under text body properties or shape properties, so instead of a typed Get it
    /// asks GetISupportSetPropertyImpl for an object of either listed type and sets the Scene3d
    /// property through ISupportSetProperty.
    /// </summary>
    public static void LoadScene3d( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        Type[] expectedPropertyLocations =
        {
            typeof( CT_TextBodyProperties_DML ),
            typeof( CT_ShapeProperties_DML ),
        };

        CT_Scene3D ctScene3D = new CT_Scene3D();

        ISupportSetProperty ctTextBodyPropertiesISSP = SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        // A null result means no object of the listed types was found; the scene is then attached
        // to nothing.
        if ( ctTextBodyPropertiesISSP != null)
            ctTextBodyPropertiesISSP.SetProperty( ElementPropertyIds.Scene3d, ctScene3D );

        // The new CT_Scene3D is pushed whether or not a parent accepted it, so LoadCamera,
        // LoadLightRig and LoadBackdrop still have a CT_Scene3D to attach to.
        ChartExDeserializer.Push( objectModelChartExPartManager, ctScene3D );
    }

    #endregion //Load_CT_Scene3D

    #endregion //Scene3d

    #region Sp3d

    #region Load_CT_Shape3D

    /// <summary>
    /// Same dispatch as LoadScene3d, but the CT_Shape3D is built from the element by
    /// CT_Shape3D.Read before the parent lookup; it is then pushed for the bevel and color
    /// handlers.
    /// </summary>
    public static void LoadSp3d( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        Type[] expectedPropertyLocations =
        {
            typeof( CT_TextBodyProperties_DML ),
            typeof( CT_ShapeProperties_DML ),
        };

        CT_Shape3D ctShape3D = CT_Shape3D.Read( objectModelChartExPartManager );

        ISupportSetProperty ctTextBodyPropertiesISSP = SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        if ( ctTextBodyPropertiesISSP != null)
            ctTextBodyPropertiesISSP.SetProperty( ElementPropertyIds.Sp3d, ctShape3D );

        ChartExDeserializer.Push(objectModelChartExPartManager, ctShape3D);
    }

    #endregion //Load_CT_Shape3D

    #endregion //Sp3d

    #region FlatTx

    #region Load_FlatText

    /// <summary>
    /// Reads the z value as a nullable long and stores a new CT_FlatText in Group2, a separate
    /// group from the autofit objects in Group1; as a leaf element it pushes nothing.
    /// </summary>
    public static void LoadFlatTx(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_TextBodyProperties_DML ctTextBodyProperties_DML = ChartExDeserializer.Get<CT_TextBodyProperties_DML>(objectModelChartExPartManager, true) as CT_TextBodyProperties_DML;
        if (ctTextBodyProperties_DML == null)
            return;

        long? z;
        CT_FlatText.Read(objectModelChartExPartManager, out z);

        CT_FlatText ctFlatText = new CT_FlatText
        {
            Z = z
        };

        ctTextBodyProperties_DML.Group2.FlatTx = ctFlatText;
    }

    #endregion //Load_FlatText

    #endregion //FlatTx

    #region ExtLst

    #region Load_CT_OfficeArtExtensionList_DML

    /// <summary>
    /// Extension lists appear under many DrawingML objects, so the lookup accepts any of the listed
    /// types; a further parent type whose ext list should be kept has to be added to this array.
    /// </summary>
    public static void LoadExtLst_DML( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
        Type[] expectedPropertyLocations =
        {
            typeof( CT_TextBodyProperties_DML ),
            typeof( CT_Scene3D            ), typeof( CT_Backdrop            ), typeof( CT_Shape3D              ),
            typeof( CT_TextListStyle_DML  ), typeof( CT_TextParagraphProperties_DML   ), typeof( CT_Blip_DML    ),
            typeof( CT_TextCharacterProperties_DML), typeof( CT_LineProperties_DML), typeof( CT_Hyperlink      ),
            typeof( CT_ShapeProperties_DML), typeof( CT_ColorMapping      ),
        };

        CT_OfficeArtExtensionList extLst = new CT_OfficeArtExtensionList();

        ISupportSetProperty actualElementISSP = SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        if ( actualElementISSP != null)
            actualElementISSP.SetProperty( ElementPropertyIds.ExtLst, extLst );

        // Pushed even when no parent was found, so any nested handler that looks for a
        // CT_OfficeArtExtensionList still finds one.
        ChartExDeserializer.Push(objectModelChartExPartManager, extLst);
    }

    #endregion //Load_CT_OfficeArtExtensionList_DML

    #endregion //ExtLst

    #region AvLst

    #region Load_CT_GeomGuideList

    /// <summary>
    /// An adjust-value list belongs to a preset text warp or to custom or preset shape geometry;
    /// the matching parent receives it through the AvLst property id, and the list is pushed so
    /// LoadGd can append guides.
    /// </summary>
    public static void LoadAvLst(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        Type[] expectedPropertyLocations =
        {
            typeof( CT_PresetTextShape ),
            typeof( CT_CustomGeometry2D), typeof( CT_PresetGeometry2D),
        };

        CT_GeomGuideList guideList = new CT_GeomGuideList();

        ISupportSetProperty actualElementISSP = SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        if ( actualElementISSP != null)
            actualElementISSP.SetProperty( ElementPropertyIds.AvLst, guideList );

        ChartExDeserializer.Push(objectModelChartExPartManager, guideList);
    }

    #endregion //Load_CT_GeomGuideList

    #endregion //AvLst

    #region Gd

    #region Load_CT_GeomGuideList_Gd

    /// <summary>
    /// Appends one CT_GeomGuide per gd element to the list pushed by LoadAvLst, so two gd elements
    /// leave Gd with two entries in document order.
    /// </summary>
    public static void LoadGd(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_GeomGuideList guideList = ChartExDeserializer.Get< CT_GeomGuideList >(objectModelChartExPartManager, true);

        if ( guideList == null )
            return;

        CT_GeomGuide gd = new CT_GeomGuide();
        guideList.Gd.Add( gd );

        // The guide is created here without reading any attributes and is pushed as the current
        // object.
        ChartExDeserializer.Push(objectModelChartExPartManager, gd);
    }

    #endregion //Load_CT_GeomGuideList_Gd

    #endregion //Gd

    #region Camera

    #region Load_CT_Camera

    /// <summary>
    /// CT_Camera.Read builds the camera from the current element, which becomes the Camera of the
    /// CT_Scene3D pushed by LoadScene3d; the camera is pushed so a nested rot element reaches it in
    /// LoadRot.
    /// </summary>
    public static void LoadCamera(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Scene3D ctScene3D = ChartExDeserializer.Get< CT_Scene3D >(  objectModelChartExPartManager, true );

        if ( ctScene3D == null )
            return;

        CT_Camera ctCamera = CT_Camera.Read(objectModelChartExPartManager);
        ctScene3D.Camera = ctCamera;

        ChartExDeserializer.Push(objectModelChartExPartManager, ctCamera);
    }

    #endregion //Load_CT_Camera

    #endregion //Camera

    #region LightRig

    #region Load_CT_LightRig

    /// <summary>
    /// Light-rig type and direction are read into locals and copied onto a new CT_LightRig, which
    /// replaces the scene's LightRig and is pushed as a possible parent for LoadRot.
    /// </summary>
    public static void LoadLightRig(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Scene3D ctScene3D = ChartExDeserializer.Get< CT_Scene3D >(  objectModelChartExPartManager, true  );

        if ( ctScene3D == null )
            return;

        ST_LightRigType rig;
        ST_LightRigDirection dir;
        CT_LightRig.Read( objectModelChartExPartManager, out rig, out dir );

        CT_LightRig ctLightRig = new CT_LightRig
        {
            Rig = rig,
            Dir = dir
        };
        ctScene3D.LightRig = ctLightRig;

        ChartExDeserializer.Push( objectModelChartExPartManager, ctLightRig );
    }

    #endregion //Load_CT_LightRig

    #endregion //LightRig

    #region Backdrop

    #region Load_CT_Backdrop

    /// <summary>
    /// Creates an empty backdrop for the current CT_Scene3D and pushes it so LoadAnchor, LoadNorm
    /// and LoadUp can fill its anchor point and vectors.
    /// </summary>
    public static void LoadBackdrop( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Scene3D ctScene3D = ChartExDeserializer.Get< CT_Scene3D >( objectModelChartExPartManager, true );

        if ( ctScene3D == null )
            return;

        CT_Backdrop ctBackdrop = new CT_Backdrop();
        ctScene3D.Backdrop = ctBackdrop;
        ChartExDeserializer.Push(objectModelChartExPartManager, ctBackdrop);
    }

    #endregion //Load_CT_Backdrop

    #endregion //Backdrop

    #region Rot

    #region Load_CT_SphereCoords

    /// <summary>
    /// rot can belong to a camera or a light rig, so the parent is found by type list and receives
    /// the values through the Rot property id; rot has no child elements handled here, so nothing
    /// is pushed.
    /// </summary>
    public static void LoadRot(XmlPartManagerBase partManager)
    {
        Type[] expectedPropertyLocations =
        {
            // These elements are children of CT_Scene3D
            typeof( CT_Camera ), typeof( CT_LightRig ),
        };

        int lat;
        int lon;
        int rev;
        // The attributes are read before the parent lookup, so a rot element with no camera or
        // light rig above it is still parsed, then dropped when no ISupportSetProperty is found.
        CT_SphereCoords.Read( partManager as ObjectModelChartExPartManager, out lat, out lon, out rev );

        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;
        CT_SphereCoords ctSphereCoords = new CT_SphereCoords()
        {
            Lat = lat,
            Lon = lon,
            Rev = rev
        };

        ISupportSetProperty iSupportSetProperty = SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        if ( iSupportSetProperty != null )
            iSupportSetProperty.SetProperty( ElementPropertyIds.Rot, ctSphereCoords );
    }

    #endregion //Load_CT_SphereCoords

    #endregion //Rot

    #endregion //ChartExPartManager

    #region CT_Backdrop

    #region Load_CT_Backdrop

    #region Anchor

    #region Load_CT_Point3D

    /// <summary>
    /// Reads the three long coordinates of the backdrop anchor and assigns a new CT_Point3D to the
    /// CT_Backdrop pushed by LoadBackdrop; as a leaf it pushes nothing.
    /// </summary>
    public static void LoadAnchor(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Backdrop ctBackdrop = ChartExDeserializer.Get< CT_Backdrop >( objectModelChartExPartManager, true );

        if ( ctBackdrop == null )
            return;

        long x;
        long y;
        long z;
        CT_Point3D.Read(objectModelChartExPartManager, out x, out y, out z );

        CT_Point3D ctPoint3D = new CT_Point3D
        {
            X = x,
            Y = y,
            Z = z,
        };

        ctBackdrop.Anchor = ctPoint3D;
    }

    #endregion //Load_CT_Point3D

    #endregion //Anchor

    #region Norm

    #region Load_CT_Vector3D

    /// <summary>
    /// Norm and Up share CT_Vector3D.Read and differ only in the backdrop property they set;
    /// neither pushes the vector.
    /// </summary>
    public static void LoadNorm(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Backdrop ctBackdrop = ChartExDeserializer.Get< CT_Backdrop >( objectModelChartExPartManager, true );

        if ( ctBackdrop == null )
            return;

        CT_Vector3D ctVector3D = CT_Vector3D.Read(objectModelChartExPartManager);
        ctBackdrop.Norm = ctVector3D;
    }

    #endregion //Load_CT_Vector3D

    #endregion //Norm

    #region Up

    #region Load_CT_Vector3D

    /// <summary>
    /// Counterpart of LoadNorm for the up vector; when no CT_Backdrop is found the element's
    /// attributes are never read.
    /// </summary>
    public static void LoadUp(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Backdrop ctBackdrop = ChartExDeserializer.Get< CT_Backdrop >( objectModelChartExPartManager, true );

        if ( ctBackdrop == null )
            return;

        CT_Vector3D ctVector3D = CT_Vector3D.Read(objectModelChartExPartManager);
        ctBackdrop.Up = ctVector3D;
    }

    #endregion //Load_CT_Vector3D

    #endregion //Up

    #endregion //Load_CT_Backdrop

    #endregion //CT_Backdrop

    #region CT_Shape3D

    #region Load_CT_Shape3D

    #region BevelT

    #region Load_CT_Bevel

    /// <summary>
    /// Top bevel of the CT_Shape3D pushed by LoadSp3d, read by CT_Bevel.Read; the bevel is a leaf
    /// and is not pushed.
    /// </summary>
    public static void LoadBevelT(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Shape3D ctShape3D = ChartExDeserializer.Get< CT_Shape3D >(  objectModelChartExPartManager , true );

        if ( ctShape3D == null )
            return;

        CT_Bevel ctBevel = CT_Bevel.Read( objectModelChartExPartManager);
        ctShape3D.BevelT = ctBevel;
    }

    #endregion //Load_CT_Bevel

    #endregion //BevelT

    #region BevelB

    #region Load_CT_Bevel

    /// <summary>
    /// Uses the same reader as LoadBevelT, storing the result as the bottom bevel instead.
    /// </summary>
    public static void LoadBevelB(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Shape3D ctShape3D = ChartExDeserializer.Get< CT_Shape3D >( objectModelChartExPartManager, true );

        if ( ctShape3D == null )
            return;

        CT_Bevel ctBevel = CT_Bevel.Read( objectModelChartExPartManager );
        ctShape3D.BevelB = ctBevel;
    }

    #endregion //Load_CT_Bevel

    #endregion //BevelB

    #region ExtrusionClr

    #region Load_CT_Color_DML

    /// <summary>
    /// Extrusion and contour colors start as empty CT_Color_DML objects; pushing them lets a nested
    /// color handler such as LoadScrgbClr find CT_Color_DML, the first of its expected parent
    /// types, and set the actual color.
    /// </summary>
    public static void LoadExtrusionClr( XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Shape3D ctShape3D = ChartExDeserializer.Get< CT_Shape3D >( objectModelChartExPartManager, true );

        if ( ctShape3D == null )
            return;

        CT_Color_DML ctColor_DML = new CT_Color_DML();
        ctShape3D.ExtrusionClr = ctColor_DML;
        ChartExDeserializer.Push(objectModelChartExPartManager, ctColor_DML);
    }

    #endregion //Load_CT_Color_DML

    #endregion //ExtrusionClr

    #region ContourClr

    #region Load_CT_Color_DML

    /// <summary>
    /// Same as LoadExtrusionClr but stored in ContourClr; each handler creates its own CT_Color_DML
    /// instance, so the two colors are separate objects.
    /// </summary>
    public static void LoadContourClr(XmlPartManagerBase partManager)
    {
        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        CT_Shape3D ctShape3D = ChartExDeserializer.Get< CT_Shape3D >( objectModelChartExPartManager, true );

        if ( ctShape3D == null )
            return;

        CT_Color_DML ctColor_DML = new CT_Color_DML();
        ctShape3D.ContourClr = ctColor_DML;
        ChartExDeserializer.Push(objectModelChartExPartManager, ctColor_DML);
    }

    #endregion //Load_CT_Color_DML

    #endregion //ContourClr

    #endregion //Load_CT_Shape3D

    #endregion //CT_Shape3D

    #endregion //Load

    #region ScrgbClr

    #region Load_ScrgbClr

    /// <summary>
    /// An scRGB color can be the color of a CT_Color_DML or sit directly inside fills, gradient
    /// stops and several effects, so its parent is found by type list and receives it through the
    /// ScrgbClr property id.
    /// </summary>
    public static void LoadScrgbClr(XmlPartManagerBase partManager)
    {

        Type[] expectedPropertyLocations =
        {
            typeof( CT_Color_DML                         ),
            typeof( CT_AlphaInverseEffect                ), typeof( CT_SolidColorFillProperties        ), typeof( CT_GradientStop              ),
            typeof( CT_GlowEffect                        ), typeof( CT_InnerShadowEffect               ), typeof( CT_OuterShadowEffect         ),
            typeof( CT_PresetShadowEffect                ), typeof( CT_ColorReplaceEffect              ), typeof( CT_DuotoneEffect             ),
        };

        ObjectModelChartExPartManager objectModelChartExPartManager = partManager as ObjectModelChartExPartManager;

        // The color is read from the element before any parent is known, so it is parsed even when
        // no listed parent is found.
        CT_ScRgbColor ctScRgbColor = CT_ScRgbColor.Read(objectModelChartExPartManager );

        ISupportSetProperty ctColor_DMLISSP= SerializationUtils.GetISupportSetPropertyImpl(
            objectModelChartExPartManager, expectedPropertyLocations, false );

        if ( ctColor_DMLISSP != null)
            ctColor_DMLISSP.SetProperty( ElementPropertyIds.ScrgbClr, ctScRgbColor );

        // Pushed as the current object even when no listed parent accepted it, so handlers for
        // elements nested in scrgbClr reach this color through Get.
        ChartExDeserializer.Push(objectModelChartExPartManager, ctScRgbColor);
    }

    #endregion //Load_ScrgbClr

    #endregion //ScrgbClr
}

}
