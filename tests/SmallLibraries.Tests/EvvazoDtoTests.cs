using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Evvazo.SamPlus.Model.DTO;
using Xunit;

namespace SmallLibraries.Tests
{
    public class EvvazoDtoTests
    {
        private static string[] Invalid(object dto)
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(dto, new ValidationContext(dto), results, true);
            return results.SelectMany(r => r.MemberNames).OrderBy(n => n).ToArray();
        }

        private static Customer ValidCustomer()
        {
            return new Customer
            {
                Id = 42, Name = "Jane", Email = "jane@example.org", CustomerGroupId = 3, CreditLimit = 250.5m,
                UpdateAction = UpdateAction.PriceChange, Address = new Address { Street1 = "1 Main St", State = "NSW" }
            };
        }

        [Fact]
        public void AValidCustomerPassesItsRulesAndRoundTripsThroughTheSerializer()
        {
            var customer = ValidCustomer();
            Assert.Empty(Invalid(customer));

            var serializer = new DataContractSerializer(typeof(Customer));
            var stream = new MemoryStream();
            serializer.WriteObject(stream, customer);
            stream.Position = 0;
            var copy = (Customer)serializer.ReadObject(stream);

            Assert.Equal(new object[] { 42, "Jane", "jane@example.org", 3, 250.5m, UpdateAction.PriceChange, "1 Main St", "NSW" },
                new object[] { copy.Id, copy.Name, copy.Email, copy.CustomerGroupId, copy.CreditLimit, copy.UpdateAction, copy.Address.Street1, copy.Address.State });
        }

        [Fact]
        public void AnInvalidCustomerFailsEachBrokenRule()
        {
            var customer = ValidCustomer();
            customer.Id = 0;
            customer.Name = null;
            customer.Email = new string('x', 101);
            customer.CustomerGroupId = 10000;
            customer.UpdateAction = (UpdateAction)7;

            Assert.Equal(new[] { "CustomerGroupId", "Email", "Id", "Name", "UpdateAction" }, Invalid(customer));
        }

        [Fact]
        public void DeviceNeedsALocation()
        {
            var device = new Device { Name = "Till 1", NetworkAddress = "till1" };
            Assert.Equal(new[] { "Locations" }, Invalid(device));

            device.Locations.Add(new Location());
            Assert.Empty(Invalid(device));
        }

        [Fact]
        public void LabelImageNumbersInReservedRangesAreRefusedExceptCoolImagesInBox5()
        {
            Assert.Equal(new[] { "ImageNo" }, Invalid(new ItemLabelImage { ImageBoxNo = 1, ImageNo = 20 }));
            Assert.Equal(new[] { "ImageNo" }, Invalid(new ItemLabelImage { ImageBoxNo = 5, ImageNo = 300 }));
            Assert.Empty(Invalid(new ItemLabelImage { ImageBoxNo = 5, ImageNo = 20 }));
            Assert.Empty(Invalid(new ItemLabelImage { ImageBoxNo = 1, ImageNo = 59 }));
        }
    }
}
