/*
 * One preset key: its text, function value, target and data strings, its background and text
 * colors as strings, and its Column and Row position.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPresetKey
    {
        [Key]
        public int Id { get; set; }

        public string Text { get; set; }

        public int FunctionValue { get; set; }

        public string Target { get; set; }

        public string Data { get; set; }

        public string Color { get; set; }

        public string TextColor { get; set; }

        public int Column { get; set; }

        public int Row { get; set; }
    }
}
