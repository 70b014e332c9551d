/*
 * Describes an image placed in a label image box, and checks at class level that its ImageNo stays
 * out of reserved number ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Evvazo.SamPlus.Model.DTO
{
    [CustomValidation(typeof(ItemLabelImage), "ReservedImageNo")]
    public class ItemLabelImage
    {
        /// <summary>
        /// Each entry is an inclusive {low, high} range. The first entry is skipped for box 5, and
        /// it is the only range IsCoolImage tests.
        /// </summary>
        private static readonly int[][] reservedImageNos = new int[4][]
        {
            new int[]{15, 58}, 
            new int[]{60, 60},
            new int[]{101,300}, 
            new int[]{1,14},
         };

        public int ImageId { get; set; }
        public int ImageBoxNo { get; set; }
        public string ImageUrl { get; set; }

        public int? ImageNo { get; set; }
       
        public string FilePath { get; set; }

        /// <summary>
        /// A null ImageNo compares false against every bound, so it passes. Example: ImageNo 20
        /// fails in box 1 with the range 15 to 58 but passes in box 5, while ImageNo 60 fails in
        /// any box.
        /// </summary>
        public static ValidationResult ReservedImageNo(ItemLabelImage model, ValidationContext validationContext)
        {
            IEnumerable<int[]> imageNos = reservedImageNos;
            if (model.ImageBoxNo == 5) imageNos = reservedImageNos.Skip(1);

            foreach (var reservedImageNo in imageNos)
            {
                if (model.ImageNo >= reservedImageNo[0] && model.ImageNo <= reservedImageNo[1])
                    return new ValidationResult(String.Format("Label image number cannot be in the range {0} to {1} as these are reserved for Country of Origin and other labelling images.", reservedImageNo[0], reservedImageNo[1]), new[] { "ImageNo" });
            }

            return ValidationResult.Success;
        }

        public static bool IsCoolImage(int imageNo)
        {
            return imageNo >= reservedImageNos[0][0] && imageNo <= reservedImageNos[0][1];
        }
    }
}
