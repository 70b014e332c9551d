namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The process-wide services of the library (package opener, calendars, colours, encryption,
    /// file streams, exporters), created once from the factory that the Workbook type registers.
    /// </summary>
    internal static class ApplicationContext
    {
        private static IExcelServices services;

        public static IExcelServicesFactory ServicesFactory { get; set; }

        public static IExcelServices Services
        {
            get
            {
                if (services == null)
                    services = ServicesFactory.CreateServices();
                return services;
            }
        }
    }
}
