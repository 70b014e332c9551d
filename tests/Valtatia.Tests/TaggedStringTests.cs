using System;
using Valtatia.Data.Strings;
using Xunit;

namespace Valtatia.Tests
{
    public class TaggedStringTests
    {
        private class Customer
        {
            public string Name { get; set; }
            public Address Address { get; set; }
        }

        private class Address
        {
            public string City { get; set; }
        }

        [Fact]
        public void ResolvesValuesPropertiesAndDottedKeys()
        {
            var tagged = new TaggedString("Dear {Name} of {Address.City}: {Order.Total} due, {Missing} and {Address.Zip} stay");
            tagged.AddAll(new Customer { Name = "Ann", Address = new Address { City = "Perth" } });
            tagged["Order.Total"] = 12.5m;

            Assert.Equal("Dear Ann of Perth: 12.5 due, {Missing} and {Address.Zip} stay", tagged.ResolveTags());
            Assert.Equal(tagged.Result, tagged.ToString());
        }

        [Fact]
        public void NullArgumentsAreRejected()
        {
            Assert.Throws<ArgumentNullException>(() => new TaggedString(null));
            Assert.Throws<ArgumentNullException>(() => new TaggedString("x").AddAll(null));
        }
    }
}
