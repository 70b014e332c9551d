/*
 * Exposes the six header and footer sections of one page kind, each created on first read and then
 * cached, so repeated reads return the same object. Every section gets a location code ("&L", "&C"
 * or "&R"), the stored position joined with "Header" or "Footer", and the shared worksheet. For
 * example, position "First" gives LeftFooter the arguments "&L" and "FirstFooter".
 */
namespace GrapeCity.Documents.Excel
{
    internal class PageSections : IPage
    {
        /// <summary>
        /// Prefix that every section name is built from; PageSetupAdapter passes "Even" or "First".
        /// </summary>
        private readonly string position;
        private readonly IWorksheet2 ws;
        private IHeaderFooter clsLeftHeader;
        private IHeaderFooter clsCenterHeader;
        private IHeaderFooter clsRightHeader;
        private IHeaderFooter clsLeftFooter;
        private IHeaderFooter clsCenterFooter;
        private IHeaderFooter clsRightFooter;

        public IHeaderFooter LeftHeader
        {
            get
            {
                // The null check makes creation lazy; without it each read would return a
                // different HeaderFooter object.
                if (clsLeftHeader == null)
                    clsLeftHeader = new HeaderFooter("&L", position + "Header", ws);
                return clsLeftHeader;
            }
        }

        public IHeaderFooter CenterHeader
        {
            get
            {
                if (clsCenterHeader == null)
                    clsCenterHeader = new HeaderFooter("&C", position + "Header", ws);
                return clsCenterHeader;
            }
        }

        public IHeaderFooter RightHeader
        {
            get
            {
                if (clsRightHeader == null)
                    clsRightHeader = new HeaderFooter("&R", position + "Header", ws);
                return clsRightHeader;
            }
        }

        public IHeaderFooter LeftFooter
        {
            get
            {
                if (clsLeftFooter == null)
                    clsLeftFooter = new HeaderFooter("&L", position + "Footer", ws);
                return clsLeftFooter;
            }
        }

        public IHeaderFooter CenterFooter
        {
            get
            {
                if (clsCenterFooter == null)
                    clsCenterFooter = new HeaderFooter("&C", position + "Footer", ws);
                return clsCenterFooter;
            }
        }

        public IHeaderFooter RightFooter
        {
            get
            {
                if (clsRightFooter == null)
                    clsRightFooter = new HeaderFooter("&R", position + "Footer", ws);
                return clsRightFooter;
            }
        }

        /// <summary>
        /// Nothing is validated here; a null position still yields the names "Header" and "Footer",
        /// because string concatenation treats null as empty.
        /// </summary>
        public PageSections(string position, IWorksheet2 ws)
        {
            this.position = position;
            this.ws = ws;
        }
    }
}
