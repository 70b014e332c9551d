/*
 * Turns JSON objects from a Newtonsoft JsonReader into style model objects, with one Read and one
 * Populate method for each object kind. Each Read method checks that the reader sits on
 * StartObject and creates the target. It then steps inside, lets the matching Populate method walk
 * the properties, and checks that the reader finished at the object's own depth. Each Populate
 * method loops over tokens, dispatches on short property names, reads the next value into a
 * nullable member, and returns at the first EndObject. Nested values are read by calling further
 * Read methods, so one reader is passed down and its position is the only state the methods share.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Styles;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    #region Reading

    partial class StyleJsonReader
    {
        /// <summary>
        /// Fills a GridMetrics from the properties of one JSON object. The reader must already be
        /// on the first token after StartObject, as the Read methods leave it. Each case reads its
        /// value with one extra Read, so the Read in the loop condition then moves to the next
        /// property name or to the closing EndObject. Names are matched by an ordinal,
        /// case-sensitive string switch, so "L" falls to the default branch. A repeated key
        /// overwrites the earlier value: {"l":1,"l":2} leaves Left at 2.
        /// </summary>
        private static void PopulateBorder(JsonReader reader , GridMetrics target , UnknownValueHandler context )
        {
            // If Read returns false before an EndObject arrives, the loop simply ends without an
            // error, so any check for truncated input is left to the caller.
            do {
            // Only two token kinds are accepted at this level: a property name, or the EndObject
            // that closes the object.
            switch( reader.TokenType ) 
            {
              // A property name is always followed by its value, and each case below reads that
              // value itself so it knows which member to fill.
              case JsonToken.PropertyName :
            // For a PropertyName token, Newtonsoft puts the name into reader.Value as a string, so
            // the cast gives the key used for dispatch.
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // Every scalar case follows the same three-way rule. JSON null clears the member to
             // null. An object or array goes to SkipUnknownValue and the member keeps its earlier
             // value. Any other token goes through Convert.ToInt32. Newtonsoft delivers integers
             // as Int64, so 5 becomes 5 but 3000000000 throws OverflowException. A string "7"
             // converts to 7, and a non-numeric string throws FormatException.
             case "l" :
              // A property name with no value after it means the input stopped inside the object,
              // so this is reported as truncation instead of quietly ending the loop.
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Left = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.Left = System.Convert.ToInt32( reader.Value );
              break;
             // The pairing of keys to members is fixed by these cases alone: "r" fills Top and "t"
             // below fills Right, so JSON written for this reader must use the same pairing.
             case "r" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Top = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.Top = System.Convert.ToInt32( reader.Value );
              break;
             case "t" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Right = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.Right = System.Convert.ToInt32( reader.Value );
              break;
             case "b" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Bottom = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.Bottom = System.Convert.ToInt32( reader.Value );
              break;
             // The keys "v", "h", "u" and "d" fill the minimum and maximum width and height, and
             // nothing here checks that a minimum stays at or below its maximum.
             case "v" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MinWidth = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.MinWidth = System.Convert.ToInt32( reader.Value );
              break;
             case "h" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MinHeight = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.MinHeight = System.Convert.ToInt32( reader.Value );
              break;
             case "u" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MaxWidth = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.MaxWidth = System.Convert.ToInt32( reader.Value );
              break;
             case "d" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MaxHeight = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorder" , propertyName , reader );
              else target.MaxHeight = System.Convert.ToInt32( reader.Value );
              break;
             // Any other key goes to SkipUnknownProperty with the type name "SjsBorder", which
             // tells the handler which object kind it came from. The loop then carries on with its
             // own Read from wherever the handler leaves the reader.
             default :
              context.SkipUnknownProperty( "SjsBorder" , propertyName, reader ); break;
            } break;
              // The first EndObject seen at this level closes the object. Returning here leaves
              // the reader on that token, which is the position a Read method's depth check
              // compares against.
              case JsonToken.EndObject:
            return;
              // Any other token, such as a bare value, a stray StartArray or a Comment token, is
              // rejected with an exception built by the handler.
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Reads one JSON object into a new ValueKey, or returns null when the current token is not
        /// StartObject. ReadNumberFormat2, ReadFont2, ReadFill, ReadGradientStop, ReadStyleExtLst
        /// and ReadSlicerStyleNode follow the same steps with their own target type and the type
        /// name they report to the handler.
        /// </summary>
        private static ValueKey ReadBorderItem( JsonReader reader , UnknownValueHandler context )
        {
            // A reader that has not produced any token yet is advanced once. This lets the method
            // work both on a fresh reader and on one already sitting on the value.
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            // A value that is not an object, such as a number, a string or an array, is not
            // treated as an error. The handler is told, with StartObjectMarker, where an object
            // was expected, and the caller gets null.
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsBorderItem" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            // The target is created before any property is read, so an empty {} gives a ValueKey
            // with every member at its default.
            ValueKey target = new ValueKey(); 

            // Remembers the depth of the StartObject token. Newtonsoft gives the matching
            // EndObject the same depth, and the check after populating relies on that.
            int depth = reader.Depth;
            // Steps past StartObject to the first property name or, for {}, straight to EndObject,
            // which is where the populate loop expects to start.
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            PopulateBorderItem( reader , target , context );
            // If the populate loop stopped because the input ran out inside the object, the reader
            // is left one level deeper, for example on a property value at depth+1. This check
            // turns that case into an exception instead of returning a half-filled object.
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            // On return the reader rests on the object's EndObject, and the caller's next Read
            // moves past it.
            return target;
        }

        /// <summary>
        /// Uses the same property loop as PopulateBorder but knows only two keys; everything else
        /// goes to the handler under "SjsBorderItem".
        /// </summary>
        private static void PopulateBorderItem( JsonReader reader , ValueKey target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // The integer under "s" is passed to the nullable enum converter for
             // BorderLineStyle2. The converter always gets a non-null int here, because JSON null
             // was handled by the branch before it.
             case "s" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Category = (Styles.BorderLineStyle2?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorderItem" , propertyName , reader );
              else target.Category = ValueConverter<int?, Styles.BorderLineStyle2?, NullableEnumConverter<Styles.BorderLineStyle2> >.Instance.ConvertTo( System.Convert.ToInt32( reader.Value ));
              break;
             // Key "c" holds a plain integer index, converted with Convert.ToInt32 just like the
             // border sizes, so the same overflow and format rules apply.
             case "c" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Index = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsBorderItem" , propertyName , reader );
              else target.Index = System.Convert.ToInt32( reader.Value );
              break;
             // Unknown keys are reported under "SjsBorderItem" and do not change the target.
             default :
              context.SkipUnknownProperty( "SjsBorderItem" , propertyName, reader ); break;
            } break;
              // Reaching EndObject ends this object and hands control back to ReadBorderItem for
              // its depth check.
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds a GridSettings from an object that is reported to the handler as
        /// "SjsNumberFormat". As in ReadBorderItem, a non-object value returns null and input that
        /// ends early causes an exception.
        /// </summary>
        private static GridSettings ReadNumberFormat2( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            // Anything other than an object is passed to the handler, and null is returned instead
            // of an empty GridSettings.
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsNumberFormat" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            GridSettings target = new GridSettings(); 

            // The depth is recorded before stepping inside so it can be compared once
            // PopulateNumberFormat returns.
            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            PopulateNumberFormat( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            return target;
        }

        /// <summary>
        /// Recognises only "a" and "f", which fill Rows and Columns. For example, {"a":2,"f":3}
        /// sets Rows to 2 and Columns to 3 and leaves the reader on the closing EndObject.
        /// </summary>
        private static void PopulateNumberFormat( JsonReader reader , GridSettings target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // A null value for "a" clears Rows, while an object or array leaves whatever Rows
             // held before.
             case "a" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Rows = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsNumberFormat" , propertyName , reader );
              else target.Rows = System.Convert.ToInt32( reader.Value );
              break;
             // Key "f" is handled like "a" but fills Columns.
             case "f" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Columns = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsNumberFormat" , propertyName , reader );
              else target.Columns = System.Convert.ToInt32( reader.Value );
              break;
             // Any other key goes to SkipUnknownProperty under "SjsNumberFormat" and does not
             // change the target.
             default :
              context.SkipUnknownProperty( "SjsNumberFormat" , propertyName, reader ); break;
            } break;
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds a ParagraphSettings from an "SjsFont" object, with the same entry, null return
        /// and depth checks as the other Read methods.
        /// </summary>
        private static ParagraphSettings ReadFont2( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsFont" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            ParagraphSettings target = new ParagraphSettings(); 

            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            // PopulateFont has to finish on this object's EndObject, otherwise the depth check
            // below throws.
            PopulateFont( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            return target;
        }

        /// <summary>
        /// Recognises nine keys. Two of them, "v" and "d", are mapped to enums through converters,
        /// and the other seven are stored as plain integers.
        /// </summary>
        private static void PopulateFont( JsonReader reader , ParagraphSettings target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // Key "f" fills Mode with an integer, using the same null, object and array rule as
             // the border values.
             case "f" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Mode = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Mode = System.Convert.ToInt32( reader.Value );
              break;
             // Key "v" passes its integer through NullableEnumConverter for VerticalAlignment2.
             // Key "d" below does the same for TextDecoration and fills Format.
             case "v" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Justify = (VerticalAlignment2?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Justify = ValueConverter<int?, VerticalAlignment2?, NullableEnumConverter<VerticalAlignment2> >.Instance.ConvertTo( System.Convert.ToInt32( reader.Value ));
              break;
             case "d" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Format = (TextDecoration?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Format = ValueConverter<int?, TextDecoration?, NullableEnumConverter<TextDecoration> >.Instance.ConvertTo( System.Convert.ToInt32( reader.Value ));
              break;
             // Keys "c", "t", "i", "b", "s" and "n" each take an integer. A fractional JSON number
             // arrives as a Double, and Convert.ToInt32 rounds half to even, so 2.5 gives 2 and
             // 3.5 gives 4.
             case "c" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Start = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Start = System.Convert.ToInt32( reader.Value );
              break;
             case "t" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Stop = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Stop = System.Convert.ToInt32( reader.Value );
              break;
             case "i" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Increment = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Increment = System.Convert.ToInt32( reader.Value );
              break;
             case "b" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Repeat = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Repeat = System.Convert.ToInt32( reader.Value );
              break;
             // Key "s" fills Limit here, while in PopulateBorderItem the same letter is an enum;
             // each Populate method has its own key set.
             case "s" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Limit = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Limit = System.Convert.ToInt32( reader.Value );
              break;
             case "n" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Anchor = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFont" , propertyName , reader );
              else target.Anchor = System.Convert.ToInt32( reader.Value );
              break;
             // Unknown keys are reported under "SjsFont" and leave the target unchanged.
             default :
              context.SkipUnknownProperty( "SjsFont" , propertyName, reader ); break;
            } break;
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds a ChartSettings from an "SjsFill" object, whose properties mix nested structures
        /// with floating-point and integer scalars.
        /// </summary>
        private static ChartSettings ReadFill( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsFill" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            ChartSettings target = new ChartSettings(); 

            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            // The nested reads inside PopulateFill move the reader through whole sub-objects, and
            // the depth check afterwards confirms the reader has come back up to this object's
            // level.
            PopulateFill( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            return target;
        }

        /// <summary>
        /// Fills the two nested members first in the switch, then six scalar members. The order of
        /// keys in the JSON does not matter, because each key is matched on its own.
        /// </summary>
        private static void PopulateFill( JsonReader reader , ChartSettings target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // Nested members skip the object-or-array test used for scalars. Only JSON null is
             // handled here; any other value goes to the nested reader, which decides what it
             // accepts. The nested reader is therefore never handed a Null token from this
             // property.
             case "s" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Items = null;
              else target.Items = ReadGradientStopList( reader , context );
              break;
             // Key "t" fills Header through ReadGradientPathFillType, with the same null handling
             // as "s".
             case "t" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Header = null;
              else target.Header = ReadGradientPathFillType( reader , context );
              break;
             case "l" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Minimum = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.Minimum = System.Convert.ToDouble( reader.Value );
              break;
             case "r" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Maximum = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.Maximum = System.Convert.ToDouble( reader.Value );
              break;
             case "a" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MajorUnit = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.MajorUnit = System.Convert.ToDouble( reader.Value );
              break;
             case "c" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.MinorUnit = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.MinorUnit = System.Convert.ToDouble( reader.Value );
              break;
             case "d" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.CrossValue = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.CrossValue = System.Convert.ToDouble( reader.Value );
              break;
             // Keys "p" and "b" are integers, converted with Convert.ToInt32 just like the border
             // values, so 7.5 rounds to 8.
             case "p" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Precision = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.Precision = System.Convert.ToInt32( reader.Value );
              break;
             case "b" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Iteration = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsFill" , propertyName , reader );
              else target.Iteration = System.Convert.ToInt32( reader.Value );
              break;
             // Unknown keys are reported under "SjsFill" and do not change the target.
             default :
              context.SkipUnknownProperty( "SjsFill" , propertyName, reader ); break;
            } break;
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds one DataPoint from an "SjsGradientStop" object. A non-object value gives the
        /// caller null, not an exception.
        /// </summary>
        private static DataPoint ReadGradientStop( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsGradientStop" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            DataPoint target = new DataPoint(); 

            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            // An empty {} skips straight to EndObject, so the DataPoint comes back with Value and
            // Index still at their defaults.
            PopulateGradientStop( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            return target;
        }

        /// <summary>
        /// Recognises two keys. For example, {"p":0.25,"c":3} sets Value to 0.25 and Index to 3.
        /// </summary>
        private static void PopulateGradientStop( JsonReader reader , DataPoint target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             case "p" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Value = (System.Double?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsGradientStop" , propertyName , reader );
              else target.Value = System.Convert.ToDouble( reader.Value );
              break;
             // Key "c" is an integer index converted with Convert.ToInt32; a value above
             // Int32.MaxValue throws OverflowException.
             case "c" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Index = (System.Int32?)null;
              else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray )
                context.SkipUnknownValue( "SjsGradientStop" , propertyName , reader );
              else target.Index = System.Convert.ToInt32( reader.Value );
              break;
             // Unknown keys are reported under "SjsGradientStop" and do not change the target.
             default :
              context.SkipUnknownProperty( "SjsGradientStop" , propertyName, reader ); break;
            } break;
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds a StyleSheet from an "SjsCtStyleExtLst" object. Unlike the other objects here,
        /// its properties use full names instead of single letters.
        /// </summary>
        private static StyleSheet ReadStyleExtLst( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsCtStyleExtLst" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            StyleSheet target = new StyleSheet(); 

            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            // Each property of this object is itself a nested structure, so several levels of
            // reading happen inside this call before the depth check runs.
            PopulateStyleExtLst( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            return target;
        }

        /// <summary>
        /// Recognises eight keys, all holding nested structures read by other methods. JSON null
        /// clears the member instead of leaving it unchanged.
        /// </summary>
        private static void PopulateStyleExtLst( JsonReader reader , StyleSheet target , UnknownValueHandler context )
        {
            do {
            switch( reader.TokenType ) 
            {
              case JsonToken.PropertyName :
            string propertyName = ( string ) reader.Value ; switch( propertyName ) 
            {
             // Both "dxfsRecords" and "x15dxfsRecords" are read by ReadDifferentialFormats, but
             // into different members, Theme and Background, so the two lists stay separate.
             case "dxfsRecords" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Theme = null;
              else target.Theme = ReadDifferentialFormats( reader , context );
              break;
             // Shared colors for slicers go to Fonts, and those for timelines further down go to
             // Palette. Both are read by ReadSharedColorList.
             case "slicerSharedColors" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Fonts = null;
              else target.Fonts = ReadSharedColorList( reader , context );
              break;
             // String lists are read by StyleJsonReader2.ReadStrings. JSON null sets Names to null
             // rather than to an empty list, so code using Names has to handle both.
             case "slicerCommonSharedStrings" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Names = (List<string> )null;
              else target.Names = StyleJsonReader2.ReadStrings( reader , context );
              break;
             // Slicer style nodes are read as a list into Groups by ReadCtSlicerStyleNodeList.
             case "slicerStyleNodes" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Groups = (List<StyleGroup> )null;
              else target.Groups = ReadCtSlicerStyleNodeList( reader , context );
              break;
             case "x15dxfsRecords" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Background = null;
              else target.Background = ReadDifferentialFormats( reader , context );
              break;
             // Key "timelineSharedColors" is read by the same routine as the slicer colors, but
             // the result is stored in Palette.
             case "timelineSharedColors" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Palette = null;
              else target.Palette = ReadSharedColorList( reader , context );
              break;
             // Key "timelineCommonSharedStrings" is read the same way as the slicer string list,
             // but into Tags.
             case "timelineCommonSharedStrings" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Tags = (List<string> )null;
              else target.Tags = StyleJsonReader2.ReadStrings( reader , context );
              break;
             // Timeline style nodes go into Categories through ReadTimelineStyleNodes.
             case "timelineStyleNodes" :
              if ( ! reader.Read() )
              throw context.CreateException( "Error reading from JsonReader. File was truncated." );
              if( reader.TokenType == JsonToken.Null )
                target.Categories = null;
              else target.Categories = ReadTimelineStyleNodes( reader , context );
              break;
             // Unknown keys are reported under "SjsCtStyleExtLst" and do not change the target.
             default :
              context.SkipUnknownProperty( "SjsCtStyleExtLst" , propertyName, reader ); break;
            } break;
              case JsonToken.EndObject:
            return;
              default: 
            throw context.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position." );
            }
            } while( reader.Read() );
        }
    }

    partial class StyleJsonReader
    {
        /// <summary>
        /// Builds one StyleGroup from an "SjsCtSlicerStyleNode" object. It follows the same steps
        /// as the other Read methods, but the properties are filled by
        /// ReadSlicerStyleNodeProperties.
        /// </summary>
        private static StyleGroup ReadSlicerStyleNode( JsonReader reader , UnknownValueHandler context )
        {
            if ( reader.TokenType == JsonToken.None )
            reader.Read();
            if ( reader.TokenType != JsonToken.StartObject )
            {
            context.SkipUnknownValue( "SjsCtSlicerStyleNode" , UnknownValueHandler.ReferenceMarkers.StartObjectMarker , reader );
            return null;
            }

            StyleGroup target = new StyleGroup(); 

            int depth = reader.Depth;
            if ( ! reader.Read() )
            throw context.CreateException( "Error reading from JsonReader. File was truncated." );
            // ReadSlicerStyleNodeProperties starts on the first token inside the object. It must
            // stop on this object's EndObject for the depth check below to pass.
            ReadSlicerStyleNodeProperties( reader , target , context );
            if ( reader.Depth != depth )
            throw context.CreateException( "Error reading from JsonReader. The reader is at unexpected position." );

            // The result is a new StyleGroup for each call, so separate nodes never share one
            // instance.
            return target;
        }
    }

    
    #endregion
}
