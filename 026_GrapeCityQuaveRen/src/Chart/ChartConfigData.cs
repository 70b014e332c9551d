/*
 * Builds, once per application domain, two static lookup tables: one from each registered
 * ChartType to a ChartTypeConfig, and one from each CustomPropertyType value to its string name.
 * The static constructor fills the name table first. It then builds every chart entry from those
 * names, pairing a drawing type, a boolean, an integer, a series-style type, an array of
 * KeyValuePair property entries and a ColorPaletteHandler. GetConfig and GetPropertyName are the
 * only read paths, and the tables are written only during type initialization. The nested handlers
 * decide how a palette color reaches a CustomProperties collection: as a backdrop under a chosen
 * name, as a Line, as a Marker, or not at all. A handler never replaces a property that is already
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Holds only static data. The private constructor stops instances from being created and
    /// sealed stops subclasses, so all access goes through GetConfig and GetPropertyName.
    /// </summary>
    sealed class ChartConfigData
    {
        /// <summary>
        /// Maps a boxed ChartType to its ChartTypeConfig. It is filled with Hashtable.Add in the
        /// static constructor, so each chart type can appear at most once, and it is read only by
        /// GetConfig.
        /// </summary>
        private static Hashtable chartConfigs;
        /// <summary>
        /// Maps a boxed CustomPropertyType to its name string. It must be filled before
        /// chartConfigs, because every property entry of every chart config asks GetPropertyName
        /// for its key.
        /// </summary>
        private static Hashtable propertyNames;

        /// <summary>
        /// Returns the string key under which a property of this kind is stored. The configs and
        /// the palette handlers both call this method, so a value written by a handler lands under
        /// the same name that a config entry declares.
        /// </summary>
        public static string GetPropertyName( CustomPropertyType pt )
        {
            // A Hashtable returns null for an absent key instead of throwing. An integer cast to
            // CustomPropertyType that is not a defined member therefore yields null, while every
            // defined member has an entry because the static constructor walks Enum.GetValues.
            return ( (string)propertyNames[pt] );
        }
        /// <summary>
        /// Returns the configuration registered for a chart type, looked up by the boxed enum
        /// value, which Hashtable matches by value rather than by reference.
        /// </summary>
        public static ChartTypeConfig GetConfig( ChartType type )
        {
            // A chart type with no Add call in the static constructor gets null here rather than
            // an exception. Callers must handle null for unregistered types before using the
            // config.
            return (ChartTypeConfig)chartConfigs[type];
        }

        /// <summary>
        /// Private and empty, so no instance can be created; every member of the class is static.
        /// </summary>
        private ChartConfigData( )
        {
        }

        /// <summary>
        /// Runs once, before the first use of GetConfig or GetPropertyName. If any statement here
        /// throws, for example a repeated key passed to Hashtable.Add, the type fails to
        /// initialize. Every later access to the class then throws TypeInitializationException
        /// instead of returning data.
        /// </summary>
        static ChartConfigData( )
        {
            // The name table is built first because the config entries below call GetPropertyName.
            // If this order were reversed, that method would index a null table and initialization
            // would fail.
            propertyNames = new Hashtable( );
            // Enum.GetValues returns every defined value of the enum, so every named
            // CustomPropertyType gets a name string.
            foreach ( CustomPropertyType type in Enum.GetValues( typeof( CustomPropertyType ) ) )
            {
                // Uses the indexer rather than Add, so an enum value that appears more than once
                // overwrites its entry instead of throwing. The stored string is whatever ToString
                // returns; for example, CustomPropertyType.Backdrop becomes "Backdrop".
                propertyNames[type] = type.ToString( );
            }

            // Each Add below passes, in order: the drawing type, a boolean, an integer, a
            // series-style type, the array of KeyValuePair entries, the palette handler and, for
            // some types, a trailing true. Each property entry holds a name from GetPropertyName,
            // a value type, optionally a NumericRangeValidator and optionally a boolean flag.
            // Hashtable.Add throws on a repeated key, so a second entry for the same ChartType
            // breaks type initialization. Every list declares Marker (typeof Marker) and Tooltip
            // (typeof LabelInfo).
            chartConfigs = new Hashtable( );
            // Area passes true and 1, the combination most entries use. Backdrop and BorderLine
            // are flagged false, followed by Marker and Tooltip. Its palette handler fills the
            // Backdrop name declared in this same list.
            chartConfigs.Add( ChartType.Area,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Area ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new BackdropPaletteHandler(GetPropertyName( CustomPropertyType.Backdrop ))
                ) );
            // Area3D adds a second backdrop, LineBackdrop, plus Thickness and Width floats.
            // Thickness's validator is built from (0.0, true) and Width's from (0.0, false); the
            // boolean is the only difference between them, so keep each one when copying entries.
            // The palette handler still targets Backdrop, not LineBackdrop.
            chartConfigs.Add( ChartType.Area3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Area3D ), true, 1, typeof( SeriesStyleArea3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Thickness ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Line and LineXY list the same four properties, and they are the only two types that
            // declare LineJoin. LinePaletteHandler writes into the Line entry declared here.
            chartConfigs.Add( ChartType.Line,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.PlotLine ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineJoin ), typeof( LineJoin ) ),
				},
                new LinePaletteHandler( )
                ) );
            // Line3D has no plain Backdrop entry, so its palette handler points at LineBackdrop. A
            // palette color therefore becomes the LineBackdrop value whenever that property is
            // unset. It shares SeriesStyleArea3D with Area3D.
            chartConfigs.Add( ChartType.Line3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Line3D ), true, 1, typeof( SeriesStyleArea3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Thickness ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.LineBackdrop ) )
                ) );
            // Tension is a float whose validator is built from 0.0, 1.0 and true, the same
            // construction BezierXY uses. Bezier and BezierXY both use LinePaletteHandler and
            // SeriesStyleBezier.
            chartConfigs.Add( ChartType.Bezier,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.BezierLine ), true, 1, typeof( SeriesStyleBezier ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tension ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new LinePaletteHandler( )
                ) );
            // Bezier3D combines Bezier's Tension entry with the LineBackdrop, BorderLine and Width
            // entries of the 3D line types. Like Line3D, it points its palette handler at
            // LineBackdrop.
            chartConfigs.Add( ChartType.Bezier3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bezier3D ), true, 1, typeof( SeriesStyleBezier3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tension ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.LineBackdrop ) )
                ) );
            // Bar2D passes no flag for Backdrop, BorderLine, Marker and Tooltip, whereas the area
            // types pass false for Backdrop and BorderLine. Gap is the only entry with a validator
            // here, built from 0.0 and true, followed by a false flag.
            chartConfigs.Add( ChartType.Bar2D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bar2D ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Bar3D extends the bar set with several entries: BarType, BarTopPercent (validator
            // built from 0 and 100), VertexNumber (an int whose validator is built from 3.0f and
            // true), RotationAngle with no validator, and PointBarDepth (validator built from 0
            // and 1000). HorizontalBar3D and Gantt3D repeat this full layout. ClusteredBar omits
            // PointBarDepth, and the stacked 3D bars omit both PointBarDepth and RotationAngle.
            chartConfigs.Add( ChartType.Bar3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bar3D ), true, 1, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointBarDepth ), typeof( float ), new NumericRangeValidator( 0.0f, 1000.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // HorizontalBar reuses the Bar2D drawing type and SeriesStyle. What sets it apart from
            // Bar2D in this table is the ChartType key, not the types held by its config.
            chartConfigs.Add( ChartType.HorizontalBar,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bar2D ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // HorizontalBar3D likewise reuses the Bar3D drawing type and SeriesStyleBar3D, with
            // the full Bar3D property list including PointBarDepth.
            chartConfigs.Add( ChartType.HorizontalBar3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bar3D ), true, 1, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointBarDepth ), typeof( float ), new NumericRangeValidator( 0.0f, 1000.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // ClusteredBar also draws with Bar3D and SeriesStyleBar3D, but it has no PointBarDepth
            // entry, so that name is not among its configured properties.
            chartConfigs.Add( ChartType.ClusteredBar,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bar3D ), true, 1, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Gantt is the first entry whose integer argument is 2 rather than 1. Apart from the
            // drawing type and that integer, its property list matches Bar2D, including the Gap
            // entry with a trailing false.
            chartConfigs.Add( ChartType.Gantt,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Gantt ), true, 2, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Gantt3D pairs the integer 2 with the full Bar3D property list. Its Gap entry keeps
            // the trailing false that Bar3D also passes.
            chartConfigs.Add( ChartType.Gantt3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Gantt3D ), true, 2, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointBarDepth ), typeof( float ), new NumericRangeValidator( 0.0f, 1000.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Bubble passes 2 and adds several entries: Shape as a MarkerStyle, MaxSizeFactor as a
            // float with a validator built from 0.0f and 1.0f, and MinValue and MaxValue as
            // doubles whose validators are built from 0.0 and true. All four are flagged false.
            chartConfigs.Add( ChartType.Bubble,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Bubble ), true, 2, typeof( SeriesStyleBubble ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Shape ), typeof( MarkerStyle ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MaxSizeFactor ), typeof( float ), new NumericRangeValidator( 0.0f, 1.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinValue ), typeof( double ), new NumericRangeValidator( 0.0, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MaxValue ), typeof( double ), new NumericRangeValidator( 0.0, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // BubbleXY has the same property list and SeriesStyleBubble as Bubble. It passes false
            // as the boolean and 3 as the integer; it is the only entry here with 3.
            chartConfigs.Add( ChartType.BubbleXY,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.BubbleXY ), false, 3, typeof( SeriesStyleBubble ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Shape ), typeof( MarkerStyle ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MaxSizeFactor ), typeof( float ), new NumericRangeValidator( 0.0f, 1.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinValue ), typeof( double ), new NumericRangeValidator( 0.0, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MaxValue ), typeof( double ), new NumericRangeValidator( 0.0, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // Doughnut declares ExplodeFactor and HoleSize with validators built from 0.0 and 1.0,
            // and Radius with one built from 0.0 and 2.0. Clockwise, OutsideLabels and StartAngle
            // have no validator and a false flag. This is the first entry to pass the trailing
            // true after its palette handler.
            chartConfigs.Add( ChartType.Doughnut,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Doughnut ), true, 1, typeof( SeriesStyleDoughnut ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.ExplodeFactor ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Clockwise ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.HoleSize ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true)),
					new KeyValuePair( GetPropertyName( CustomPropertyType.StartAngle ), typeof( float ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Radius ), typeof( float ), new NumericRangeValidator(0.0, 2.0, true) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Doughnut3D has the same SeriesStyleDoughnut, property list and palette target as
            // Doughnut; only the drawing type differs.
            chartConfigs.Add( ChartType.Doughnut3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Doughnut3D ), true, 1, typeof( SeriesStyleDoughnut ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.ExplodeFactor ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Clockwise ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.HoleSize ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.StartAngle ), typeof( float ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Radius ), typeof( float ), new NumericRangeValidator(0.0, 2.0, true) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Funnel adds OutsideLabels, OutsideLabelsPlacement, CalloutLine, MinPointHeight,
            // PointGapPct, FunnelStyle, NeckWidth and NeckHeight, all flagged false. Each float
            // among them has a validator built from 0.0f, 100.0f and true.
            chartConfigs.Add( ChartType.Funnel,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Funnel ), true, 1, typeof( SeriesStyleFunnelPyramid ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabelsPlacement ), typeof( LabelsPlacement ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.CalloutLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinPointHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointGapPct ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.FunnelStyle ), typeof( FunnelStyle ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.NeckWidth ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.NeckHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Funnel3D adds BaseStyle and RotationAngle to the Funnel list. BaseStyle is one of
            // only two property entries in this class with a true flag, the other being in
            // Pyramid3D; RotationAngle is flagged false.
            chartConfigs.Add( ChartType.Funnel3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Funnel3D ), true, 1, typeof( SeriesStyleFunnelPyramid ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabelsPlacement ), typeof( LabelsPlacement ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.CalloutLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinPointHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointGapPct ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BaseStyle ), typeof( BaseStyle ), true ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.FunnelStyle ), typeof( FunnelStyle ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.NeckWidth ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.NeckHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Pyramid keeps Funnel's label, callout and spacing entries but has no FunnelStyle,
            // NeckWidth or NeckHeight entries.
            chartConfigs.Add( ChartType.Pyramid,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Pyramid ), true, 1, typeof( SeriesStyleFunnelPyramid ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabelsPlacement ), typeof( LabelsPlacement ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.CalloutLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinPointHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointGapPct ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Pyramid3D adds BaseStyle with a true flag and RotationAngle with false, which makes
            // it match Funnel3D without the three neck-related entries.
            chartConfigs.Add( ChartType.Pyramid3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Pyramid3D ), true, 1, typeof( SeriesStyleFunnelPyramid ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabels ), typeof( bool ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OutsideLabelsPlacement ), typeof( LabelsPlacement ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.CalloutLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.MinPointHeight ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.PointGapPct ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BaseStyle ), typeof( BaseStyle ), true ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.RotationAngle ), typeof( float ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ), true
                ) );
            // Kagi declares ReversalAmount as a string with no validator, while PointAndFigure
            // declares the same name as an int with a validator. Code that reads this property has
            // to go by the value type in the chart type's own entry. Kagi uses LinePaletteHandler.
            chartConfigs.Add( ChartType.Kagi,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Kagi ), true, 1, typeof( SeriesStyleKagi ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.ReversalAmount ), typeof( string ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.UpswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.DownswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new LinePaletteHandler()
                ) );
            // Kagi3D extends Kagi with BodyUpswingBackdrop, BodyDownswingBackdrop and a Width
            // float whose validator is built from 0.0 and false. It uses its own
            // SeriesStyleKagi3D.
            chartConfigs.Add( ChartType.Kagi3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Kagi3D ), true, 1, typeof( SeriesStyleKagi3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.ReversalAmount ), typeof( string ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.UpswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.DownswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
				},
                new LinePaletteHandler()
                ) );
            // Renko's BoxSize is a float whose validator is built from 0.0f and false. Its palette
            // handler targets BodyDownswingBackdrop, so an unset downswing backdrop takes the
            // palette color while BodyUpswingBackdrop is left as it is.
            chartConfigs.Add( ChartType.Renko,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Renko ), true, 1, typeof( SeriesStyleRenko ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BoxSize ), typeof( float ), new NumericRangeValidator( 0.0f, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ) ), true
                ) );
            // Renko3D repeats the Renko list, series style, palette target and trailing true
            // unchanged; only the drawing type differs.
            chartConfigs.Add( ChartType.Renko3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Renko3D ), true, 1, typeof( SeriesStyleRenko ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BoxSize ), typeof( float ), new NumericRangeValidator( 0.0f, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ) ), true
                ) );
            // NewLineBreak is an int with a validator built from 0 and false. The rest mirrors
            // Renko without BoxSize, including the BodyDownswingBackdrop palette target and the
            // trailing true.
            chartConfigs.Add( ChartType.ThreeLineBreak,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.ThreeLineBreak ), true, 1, typeof( SeriesStyleThreeLineBreak ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.NewLineBreak ), typeof( int ), new NumericRangeValidator( 0, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ) ), true
                ) );
            // ThreeLineBreak3D has the same list, SeriesStyleThreeLineBreak, palette target and
            // trailing true as ThreeLineBreak, with its own drawing type.
            chartConfigs.Add( ChartType.ThreeLineBreak3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.ThreeLineBreak3D ), true, 1, typeof( SeriesStyleThreeLineBreak ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.NewLineBreak ), typeof( int ), new NumericRangeValidator( 0, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ) ), true
                ) );
            // PointAndFigure passes 2 as the integer. It combines Renko's BoxSize entry with an
            // int ReversalAmount and Kagi's UpswingLine and DownswingLine entries, and uses
            // LinePaletteHandler.
            chartConfigs.Add( ChartType.PointAndFigure,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.PointAndFigure ), true, 2, typeof( SeriesStylePointAndFigure ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.BoxSize ), typeof( float ), new NumericRangeValidator( 0.0f, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.ReversalAmount ), typeof( int ), new NumericRangeValidator( 0, false ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.UpswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.DownswingLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new LinePaletteHandler()
                ) );
            // Candle passes 4 as the integer and uses NullPaletteHandler, so palette colors are
            // never written into its properties. BodyWidth is a float whose validator is built
            // from 0.0f and false; none of Candle's entries pass a flag.
            chartConfigs.Add( ChartType.Candle,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Candle ), true, 4, typeof( SeriesStyleCandle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyDownswingBackdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyUpswingBackdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.WickLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BodyWidth ), typeof( float ), new NumericRangeValidator( 0.0f, false ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new NullPaletteHandler()
                ) );
            // HiLo passes 2 and also uses NullPaletteHandler. Its only entry beyond Marker and
            // Tooltip is HiLoLine.
            chartConfigs.Add( ChartType.HiLo,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.HiLo ), true, 2, typeof( SeriesStyleHLOC ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.HiLoLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new NullPaletteHandler()
                ) );
            // HiLoOpenClose shares SeriesStyleHLOC with HiLo and passes 4 like Candle. It adds
            // OpenLine, CloseLine and TickLen, a float whose validator is built from 0.0f and
            // true.
            chartConfigs.Add( ChartType.HiLoOpenClose,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.HiLoOpenClose ), true, 4, typeof( SeriesStyleHLOC ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.CloseLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.HiLoLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.OpenLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.TickLen ), typeof( float ), new NumericRangeValidator( 0.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new NullPaletteHandler()
                ) );
            // LineXY passes false and 2, the same pair used by LineXY3D, PlotXY, BezierXY and
            // BezierXY3D. Its property list and LinePaletteHandler match Line's.
            chartConfigs.Add( ChartType.LineXY,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.LineXY ), false, 2, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineJoin ), typeof( LineJoin ) ),
				},
                new LinePaletteHandler()
                ) );
            // LineXY3D has Area3D's exact property list and SeriesStyleArea3D. Its palette handler
            // targets Backdrop, like Area3D, rather than LineBackdrop, like Line3D.
            chartConfigs.Add( ChartType.LineXY3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.LineXY3D ), false, 2, typeof( SeriesStyleArea3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.LineBackdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Thickness ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) )
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // PlotXY passes null for the series-style type and lists only Marker and Tooltip.
            // MarkerPaletteHandler supplies a Marker built from the palette color when none is
            // set.
            chartConfigs.Add( ChartType.PlotXY,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.PlotXY ), false, 2, null,
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new MarkerPaletteHandler()
                ) );
            // Scatter mirrors PlotXY, with the same null series style, the same two entries and
            // the same marker handler, but passes true and 1 instead of false and 2.
            chartConfigs.Add( ChartType.Scatter,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.Scatter ), true, 1, null,
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new MarkerPaletteHandler()
                ) );
            // BezierXY has Bezier's property list, SeriesStyleBezier and LinePaletteHandler, with
            // the false and 2 arguments shared by the XY types.
            chartConfigs.Add( ChartType.BezierXY,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.BezierXY ), false, 2, typeof( SeriesStyleBezier ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tension ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Line ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new LinePaletteHandler()
                ) );
            // BezierXY3D lists Tension, BorderLine and Width, with Width's validator built from
            // 0.0 and true, and uses SeriesStyleBezier3D like Bezier3D.
            chartConfigs.Add( ChartType.BezierXY3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.BezierXY3D ), false, 2, typeof( SeriesStyleBezier3D ),
                new KeyValuePair[] 
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tension ), typeof( float ), new NumericRangeValidator(0.0, 1.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // StackedArea has the same property list, flags and Backdrop palette target as Area,
            // with its own drawing type.
            chartConfigs.Add( ChartType.StackedArea,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedArea ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ) ) );
            // StackedArea3D keeps Area3D's Backdrop, BorderLine and Width entries but has no
            // LineBackdrop or Thickness entry.
            chartConfigs.Add( ChartType.StackedArea3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedArea3D ), true, 1, typeof( SeriesStyleArea3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ) ) );
            // StackedArea3D100Pct has the same list, SeriesStyleArea3D and palette target as
            // StackedArea3D, under its own drawing type.
            chartConfigs.Add( ChartType.StackedArea3D100Pct,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedArea3D100Pct ), true, 1, typeof( SeriesStyleArea3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Width ), typeof( float ), new NumericRangeValidator(0.0, false), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ) ) );
            // StackedBar has Bar2D's property list, including Gap with the trailing false, and
            // targets Backdrop with its palette.
            chartConfigs.Add( ChartType.StackedBar,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedBar ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // StackedBar3D has BarType, BarTopPercent and VertexNumber, but neither RotationAngle
            // nor PointBarDepth.
            chartConfigs.Add( ChartType.StackedBar3D,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedBar3D ), true, 1, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // StackedArea100Pct has the same list and palette target as StackedArea.
            chartConfigs.Add( ChartType.StackedArea100Pct,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedArea100Pct ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ), false ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) ) ) );
            // StackedBar100Pct has the same list as StackedBar and is drawn by the StackedBar100
            // type named here.
            chartConfigs.Add( ChartType.StackedBar100Pct,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedBar100 ), true, 1, typeof( SeriesStyle ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
            // StackedBar3D100Pct has the same list, SeriesStyleBar3D and palette target as
            // StackedBar3D.
            chartConfigs.Add( ChartType.StackedBar3D100Pct,
                new ChartTypeConfig( typeof( GrapeCity.QuaveRen.Chart.Core.Draw.StackedBar3D100Pct ), true, 1, typeof( SeriesStyleBar3D ),
                new KeyValuePair[]
				{
					new KeyValuePair( GetPropertyName( CustomPropertyType.Backdrop ), typeof( Backdrop ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BorderLine ), typeof( Line ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarType ), typeof( BarType ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.BarTopPercent ), typeof( float ), new NumericRangeValidator( 0.0f, 100.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.VertexNumber ), typeof( int ), new NumericRangeValidator( 3.0f, true ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Marker ), typeof( Marker ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Tooltip ), typeof( LabelInfo ) ),
					new KeyValuePair( GetPropertyName( CustomPropertyType.Gap ), typeof( float ), new NumericRangeValidator(0.0, true), false ),
				},
                new BackdropPaletteHandler( GetPropertyName( CustomPropertyType.Backdrop ) )
                ) );
        }

        #region BackdropPaletteHandler

        /// <summary>
        /// Fills one named property with a backdrop made from a palette color. The name is fixed at
        /// construction, which lets the same class serve Backdrop, LineBackdrop and
        /// BodyDownswingBackdrop in the configs above.
        /// </summary>
        [Serializable]
        internal sealed class BackdropPaletteHandler : ColorPaletteHandler
        {
            /// <summary>
            /// The key into CustomProperties that ApplyColor checks and writes. It is set only by
            /// the public constructor and never changed afterward.
            /// </summary>
            private string propName;

            /// <summary>
            /// Private parameterless constructor, so code outside this class cannot create a
            /// handler without giving a property name.
            /// </summary>
            private BackdropPaletteHandler( )
            {
            }

            /// <summary>
            /// Initializes a new instance of the BackdropPaletteHandler class.
            /// </summary>
            public BackdropPaletteHandler( string propName )
            {
                // The name is stored as given and is not checked here. Any problem with it would
                // only show up when ApplyColor indexes properties with it.
                this.propName = propName;
            }

            /// <summary>
            /// Writes only when the named property is unset, so a backdrop that was assigned
            /// explicitly always takes precedence over the palette color.
            /// </summary>
            public override void ApplyColor( CustomProperties properties, System.Drawing.Color color )
            {
                // A null entry counts as unset. Any non-null value is kept, including one set
                // earlier by this handler, so calling ApplyColor first with red and then with blue
                // leaves the red backdrop in place.
                if ( properties[propName] == null )
                {
                    // Color2Backdrop comes from the ColorPaletteHandler base class; its result is
                    // stored under propName.
                    properties[propName] = Color2Backdrop( color );
                }
            }
        }

        #endregion BackdropPaletteHandler

        #region LinePaletteHandler

        /// <summary>
        /// Fills the property named by CustomPropertyType.Line with a Line of the palette color.
        /// The key is fixed, so the handler writes there whichever chart type's config holds it.
        /// </summary>
        [Serializable]
        internal sealed class LinePaletteHandler : ColorPaletteHandler
        {
            /// <summary>
            /// Follows the same write-once rule as the backdrop handler: nothing changes when a
            /// value is already present under the Line name.
            /// </summary>
            public override void ApplyColor( CustomProperties properties, System.Drawing.Color color )
            {
                // The key is looked up through GetPropertyName on each call. It is the same string
                // that the Line, Bezier and LineXY configs declare.
                if ( properties[ChartConfigData.GetPropertyName( CustomPropertyType.Line )] == null )
                {
                    // A new Line object is created on each call, so separate property collections
                    // never share a Line instance through this handler.
                    properties[ChartConfigData.GetPropertyName( CustomPropertyType.Line )] = new Line( color );
                }
            }
        }

        #endregion LinePaletteHandler

        #region MarkerPaletteHandler

        /// <summary>
        /// Gives a Marker built from the palette color to property collections that have none; the
        /// PlotXY and Scatter configs use it.
        /// </summary>
        [Serializable]
        internal sealed class MarkerPaletteHandler : ColorPaletteHandler
        {
            /// <summary>
            /// Writes nothing when a Marker is already present or when the color equals
            /// Color.Transparent.
            /// </summary>
            public override void ApplyColor( CustomProperties properties, System.Drawing.Color color )
            {
                // System.Drawing.Color equality compares the known-color identity as well as the
                // ARGB value. Color.FromArgb(0, 255, 255, 255) is therefore not equal to
                // Color.Transparent and still produces a marker; only the named Transparent color
                // is skipped.
                if ( properties[ChartConfigData.GetPropertyName( CustomPropertyType.Marker )] == null
                    && color != System.Drawing.Color.Transparent )
                {
                    // A fresh Marker is created on each call, and only its Backdrop is set from
                    // the color.
                    Marker marker = new Marker( );
                    // The palette color becomes the marker's Backdrop through a new Backdrop
                    // instance.
                    marker.Backdrop = new Backdrop( color );
                    // Stored under the same Marker name that every config above declares.
                    properties[ChartConfigData.GetPropertyName( CustomPropertyType.Marker )] = marker;
                }
            }
        }

        #endregion MarkerPaletteHandler

        #region NullPaletteHandler

        /// <summary>
        /// Palette handler that ignores the color. The Candle, HiLo and HiLoOpenClose configs use
        /// it, so palette assignment never changes their properties.
        /// </summary>
        [Serializable]
        internal sealed class NullPaletteHandler : ColorPaletteHandler
        {
            /// <summary>
            /// Empty body: the properties are left exactly as they came in, whatever the color.
            /// </summary>
            public override void ApplyColor( CustomProperties properties, System.Drawing.Color color )
            {
            }
        }

        #endregion NullPaletteHandler
    }
}
