/*
 * FluentResults error that carries a PackOrderValidationErrorResponse with its message, so a
 * failed Result can return structured validation details.
 */
using FluentResults;

namespace Valtatia.PcsService.Common
{
    public class ApiValidationError : Error
    {
        PackOrderValidationErrorResponse _ValidationError;

        /// <summary>
        /// The message goes to the base Error, and data is stored without a check, so
        /// ValidationError may be null.
        /// </summary>
        public ApiValidationError( string message,PackOrderValidationErrorResponse data ):base( message )
        {
            this.ValidationError = data;
        }

        public PackOrderValidationErrorResponse ValidationError
        {
            get
            {
                return _ValidationError;
            }
            set
            {
                _ValidationError = value;
            }
        }
    }
}
