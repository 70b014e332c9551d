/*
 * Describes a category with a key Id, a name, an UpdateAction value and the id of the category
 * group it belongs to.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Category
    {
        [Key]
        public int Id { get; set; }
    	public UpdateAction UpdateAction { get; set; }
		public string Name { get; set; }
        
        public int CategoryGroupId { get; set; }
    }
}
