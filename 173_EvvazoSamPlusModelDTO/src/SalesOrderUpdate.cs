/*
 * Carries an order Id with a new Status value.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class SalesOrderUpdate
    {
        public int Id { get; set; }

        public int Status { get; set; }
    }
}
