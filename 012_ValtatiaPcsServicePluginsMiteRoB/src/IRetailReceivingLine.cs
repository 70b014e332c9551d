namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    using System;

    /// <summary>
    /// Contract shared by receiving lines; DocumentNo, LineNo and OrderID together identify a line,
    /// and Uri records the request address used to create it.
    /// </summary>
    public interface IRetailReceivingLine
    {
        /// <summary>
        /// Номер товара.
        /// </summary>
        string ItemNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Номер документа.
        /// </summary>
        string DocumentNo
        {
            get;
            set;
        }

        /// <summary>
        /// Номер строки.
        /// </summary>
        string LineNo
        {
            get;
            set;
        }

        /// <summary>
        /// ID заказа.
        /// </summary>
        int OrderID
        {
            get;
            set;
        }

        /// <summary>
        /// URI, используемый для создания данной строки.
        /// </summary>
        Uri Uri
        {
            // Setter is public, so the creating code can store the address after the line is
            // built.
            get;
            set;
        }
    }
}
