using System;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using GrapeCity.Win.Calendar;
using Xunit;

namespace GrapeCity.Win.Spread.Tests
{
    // 157's calendar settings: the eras section of a configuration file (add/remove/clear elements) becomes the
    // era table the Japanese calendar reads; an era without one of its attributes is refused.
    public class ErasSectionTests
    {
        static XmlNode Section(string xml)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<gcCalendarEras>" + xml + "</gcCalendarEras>");
            return doc.DocumentElement;
        }

        [Fact]
        public void AddedErasAreKeyedByNameAndRemovedOnesDropped()
        {
            var handler = new GcCalendarErasSectionHandler();
            var signed = (SignedObject)handler.Create(null, null, Section(
                "<add name='平成' abbreviation='平' symbol='H' startDate='1/8/1989' />" +
                "<add name='令和' abbreviation='令' symbol='R' startDate='5/1/2019' />" +
                "<remove name='平成' />"));
            var eras = (IDictionary)signed.Obj;
            var era = (Hashtable)eras["令和"];
            Assert.Equal(1, eras.Count);
            Assert.Equal(new DateTime(2019, 5, 1), era["startDate"]);
            Assert.Equal("R", era["symbol"]);

            Assert.Throws<XmlSchemaException>(() => handler.Create(null, null, Section("<add name='令和' symbol='R' startDate='5/1/2019' />")));
        }

        [Fact]
        public void EarlyDaysOfTheYearTheLatestEraBeganAreItsFirstYear()
        {
            // the built-in table's latest era starts on 1 May 2019; asked for the later name, February 2019 is its year 1
            int era, year;
            Assert.True(CalendarUtility.GetEraDate(new DateTime(2019, 2, 1), out era, out year, false));
            Assert.Equal(CalendarUtility.EraCount - 1, era);
            Assert.Equal(1, year);
        }
    }
}
