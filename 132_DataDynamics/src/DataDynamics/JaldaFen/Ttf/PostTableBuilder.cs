using System;

namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	/// Builder for a simple post table.
	/// </summary>
    internal sealed class PostTableBuilder
    {
        #region Fields And Constants

        readonly byte[] _data;

        #endregion Fields And Constants

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PostTableBuilder"/> class from raw data.
        /// </summary>
        /// <param name="data">The data.</param>
        public PostTableBuilder(byte[] data)
        {
            if(data == null) throw new ArgumentNullException("data");
            _data = data;
        }

        #endregion Constructors

        #region Properties
        public uint Size
        {
            get { return _data == null ? 0 : (uint)_data.Length; }
        }

        public byte[] Data
        {
            get { return _data; }
        }

        #endregion Properties

        #region Public Methods

        public static PostTableBuilder CreateEmptyPostTable()
        {
            byte[] data = new byte[32];
            Array.Clear(data, 0, 32);
            Mot.SetULONG(data, 0, 0x00030000 /*V30*/);
            return new PostTableBuilder(data);
        }

        #endregion Public Methods
    }
}
