using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.SharpCells.Implementation.ExternalData
{
    class ExternalSheet
    {
        /// <summary>
        /// This string always of the form [workbook]sheet1:sheet2.
        /// it is unique for each sheet, and is kind of a GUID.
        /// </summary>
        public string UniformId;
        /// <summary>
        /// The external part of the sheet.
        /// </summary>
        public ExternalPart ExternalPart = new ExternalPart();
        /// <summary>
        /// The list of names defined in this ExternalSheet.
        /// </summary>
        public NamesCollection Names = new NamesCollection();

        /// <summary>
        /// The index to the external sheet in the parsed dependency tables.
        /// </summary>
        public int BiffIndex = -1;

        public ExternalSheet()
        {
        }

        /// <summary>
        /// Duplicates are not checked on Add; the indexer returns the first entry with an exactly
        /// equal Name.
        /// </summary>
        internal class NamesCollection
        {
            public ExternalName this[string name]
            {
                get
                {
                    foreach (ExternalName externalName in names)
                        if (externalName.Name == name)
                            return externalName;
                    return null;
                }
            }

            public void Add(ExternalName name)
            {
                names.Add(name);
            }			   

            System.Collections.ArrayList names = new System.Collections.ArrayList();
        }
    }
}
