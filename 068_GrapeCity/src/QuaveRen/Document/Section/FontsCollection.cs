using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	///<summary>
	/// A collection of fonts used in rendering a document.
	///</summary>
	public class FontsCollection : CollectionBase, IDisposable
	{
		private short _version;
		private bool _disposed;

		///<summary>
		///constructor
		///</summary>
        internal FontsCollection()
		{
		}

		///<summary>
		/// Disposes of the resources (other than memory) used by the <see cref="FontsCollection" />.
		///</summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		///<summary>
		/// Disposes of the resources (other than memory) used by the <see cref="FontsCollection" />.
		///</summary>
		///<param name="disposing">Set to true for explicit disposition by the application. Set to false for disposition by the garbage collector.</param>
		protected virtual void Dispose( bool disposing )
		{
			// A second call does nothing, and a finalizer-path call (disposing false) leaves the
			// fonts alone.
			if ( _disposed ) return;
			if ( !disposing ) return;
			// Every item is cast to Font, so the list may hold only Font objects.
			foreach ( var item in List )
			{
				( ( Font )item ).Dispose();
			}
			List.Clear();
			// The flag is set only after the list is cleared, so a Dispose that throws partway can
			// be called again.
			_disposed = true;
		}

		///<summary>
		/// Gets the font at the specified index.
		///</summary>
        [EditorBrowsable( EditorBrowsableState.Never )]
		public Font this[ int index ]
		{
			get
			{
				// An empty collection gets a default Arial 8pt at index 0 when read, so index 0
				// always resolves. Other indexes must still be in range.
				if ( List.Count == 0 )
				{
					List.Add( new Font( "Arial", 8.0f, FontStyle.Regular ) );
				}
				return (Font)List[ index ];
			}
		}

        /// <summary>
        /// Adds a font to the collection. Does not add the font if it is already there - returns the
        /// index of the existing font.
        /// </summary>
        /// <param name="inFont">The font to add</param>
        /// <returns>The index of the font in the collection</returns>
        internal int Add( Font inFont )
        {
            int numFonts = List.Count;
            
            // This is a linear search using Font.Equals value equality, so a new but equal Font
            // instance reuses the existing index and the argument is not stored.
            for ( int i = 0; i < numFonts; ++i )
            {
                if ( ( (Font)List[i] ).Equals( inFont ) )
                {
                    return i;
                }
            }
            // List.Add returns the new item's index, which equals the old count.
            return List.Add( inFont );
        }

        /// <summary>
		/// Adds all the fonts in the given collection to this collection if they are not already here.
		/// Returns the indexes in this collection for each item in the passed in collection.
		/// </summary>
        /// <param name="fonts">The collection to merge into this one</param>
        /// <returns>An array of indexes where each is the index in this collection for the corresponding item in the passed in collection</returns>
        internal short[] Merge( FontsCollection fonts )
        {
            if (fonts == null) return null;

            int numFonts = fonts.Count;
            // Indexes are shorts, so they stay correct only while this collection holds no more
            // than 32767 fonts.
            short[] indexes = new short[numFonts];

            for ( int i = 0; i < numFonts; ++i )
            {
                bool foundFont = false;
                Font font = fonts[i];
                int numHere = List.Count;
                // Reading fonts[i] on an empty source would add its default Arial, but the loop
                // runs only when the source count is above zero.
                for (short j = 0; j < numHere; ++j)
                {
                    if ( font.Equals( List[ j ] ) )
                    {
                        indexes[ i ] = j;
                        foundFont = true;
                        break;
                    }
                }
                if (!foundFont)
                {
                    indexes[i] = (short)List.Add(font);
                }
            }

            return indexes;
        }

        internal bool Load(BinaryReader reader)
        {
            // The list is cleared first, so a load that fails partway leaves only the fonts read
            // so far.
            this.List.Clear();

            // The version read here is kept and passed to every font entry, so the entries are
            // decoded in the format they were written in.
            this._version = reader.ReadInt16();
            uint count = reader.ReadUInt32();
            for (uint i = 0; i < count; ++i)
            {
                var bf = fde.Load( reader, _version );
                // A null entry stops the load and returns false, and the rest of the stream is not
                // read.
                if ( bf == null )
                    return false;
                Font font = bf.ToFont();
                this.List.Add( font );
            }

            return true;
        }

        internal void Save(BinaryWriter writer, short fileVersion)
        {
            // Files with a fileVersion below 3 get font version 160, and all others get 161. Load
            // relies on this version to decode each entry.
            _version = 161;

            if ( fileVersion < 3 )
            {
                _version = 160;
            }
            writer.Write( _version );
            // The count is written before the entries, and the loop writes exactly that many. Load
            // reads the same count back as a uint.
            var count = ( uint )this.List.Count;
            writer.Write( count );

            for (int i = 0; i < this.Count; ++i)
            {
                var bf = new fde( this[ i ] );
                bf.Save( writer, _version );
            }

        }

    }
}
