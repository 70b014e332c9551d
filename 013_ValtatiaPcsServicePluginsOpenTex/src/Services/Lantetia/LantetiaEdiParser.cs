/*
 * Turns raw Lantetia EDIFACT text into EdiInterchange objects, one per downloaded message, plus a
 * list of header errors. ParseEdiMessages strips line breaks, splits each message into segments on
 * the apostrophe and each segment into elements on '+'. It then routes each segment by its tag
 * prefix to a small helper that writes straight into the current interchange. LIN segments add
 * order lines, and the QTY and PRI segments that follow fill in the line added last, so segment
 * order within a message matters. Exceptions thrown while parsing are not caught here and reach
 * the caller.
 */
using Valtatia.PcsServicePlugins.OpenText.Dto;
using Valtatia.PcsServicePlugins.OpenText.Services.Interfaces;
using FluentResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Valtatia.PcsServicePlugins.OpenText.Services.Lantetia
{
    public class LantetiaEdiParser : IEdiParser
    {
        private const string OrderMessageTypeCode = "220";
        private const string RushOrderMessageTypeCode = "224";

        private const string RequestedOrderDeliveryDateCode = "2";
        private const string DocumentDateCode = "137";

        private const string DateFormatCode = "102";
        private const string DateTimeFormatCode = "203";

        private const string EmailContactCode = "EM";
        private const string PhoneContactCode = "TE";
        private const string FaxContactCode = "FX";

        private const string OrderDetailAddedCode = "1";
        private const string OrderDetailDeletedCode = "2";
        private const string OrderDetailChangedCode = "3";

        private const string OrdersHeaderTypeCode = "ORDERS";
        private const string ControlHeaderTypeCode = "CONTRL";
        private const string InvoiceHeaderTypeCode = "INVOIC";

        /// <summary>
        /// Parses the <paramref name="ediMessages"/> raw string to <see cref="EdiInterchange"/>
        /// </summary>
        /// <param name="ediMessages">The unparsed raw string list.</param>
        /// <returns>
        /// A tuple containing it's parsed value and a list of value conversion errors, if any.
        /// </returns>
        public (List<EdiInterchange> interchanges, List<IError> errors) ParseEdiMessages(List<EdiMessage> ediMessages)
        {
            List<IError> errors = new List<IError>();
            List<EdiInterchange> interchanges = new List<EdiInterchange>();

            foreach (var ediMessage in ediMessages)
            {
                // Removing CR and LF first lets segments be broken across lines in the source; the
                // empty piece after the final apostrophe matches no tag and is skipped.
                var lines = Regex.Replace(ediMessage.Message, @"\n|\r", string.Empty).Split('\'');

                // The interchange is added to the results at the end even when its UNH header was
                // rejected, in which case EdiMessageType is simply never set.
                var interchange = new EdiInterchange(ediMessage.OpenTextDocumentID);

                foreach (var line in lines)
                {
                    // Element 0 is the segment tag, so the helpers read data from index 1 onward;
                    // within an element, components are split on ':'.
                    var elements = line.Split('+');

                    // Only the first matching prefix applies and segments with any other tag are
                    // ignored; the delivery-date DTM prefix ends in ':' so a qualifier such as 20
                    // does not match it.
                    if (line.StartsWith("UNB+"))
                        ParseEdiSenderAddress(interchange, elements);

                    else if (line.StartsWith("UNH+"))
                    {
                        // An unsupported message type only records an error; the remaining
                        // segments of the message are still parsed.
                        var headerResult = ValidateMessageHeader(elements);
                        if (headerResult.IsFailed)
                        {
                            errors.AddRange(headerResult.Errors);
                        }
                        else
                            interchange.EdiMessageType = headerResult.Value;
                    }
                    else if (line.StartsWith("BGM+"))
                        ParseBgm(elements, interchange);

                    else if (line.StartsWith("DTM+" + DocumentDateCode))
                        interchange.OrderDate = ParseDtmSegment(elements);

                    else if (line.StartsWith("DTM+" + RequestedOrderDeliveryDateCode + ":"))
                        interchange.DeliveryDate = ParseDtmSegment(elements);

                    else if (line.StartsWith("NAD+SU+"))
                    {
                        // The party id is the first component of element 2, so "NAD+SU+1234:9"
                        // gives VendorNo "1234"; the same rule applies to the buyer code below.
                        var vendorNoArray = elements[2].Split(':');
                        interchange.VendorNo = vendorNoArray[0];
                    }
                    else if (line.StartsWith("NAD+BY+"))
                    {
                        var buyerCodeArray = elements[2].Split(':');
                        interchange.BuyerCode = buyerCodeArray[0];
                    }
                    else if (line.StartsWith("NAD+ST+"))
                        interchange.ShipToDcNumber = ParseShipTo(elements);

                    else if (line.StartsWith("CTA+PD+"))
                        interchange.BuyerName = elements[2];

                    else if (line.StartsWith("COM+"))
                        ParseComSegment(elements[1], interchange);

                    else if (line.StartsWith("LIN+"))
                        interchange.OrderDetails.Add(ParseLineSegment(elements));

                    else if (line.StartsWith("QTY+"))
                    {
                        // QTY belongs to the line added by the most recent LIN; Last() throws
                        // InvalidOperationException if no LIN came before it.
                        var orderDetail = interchange.OrderDetails.Last();

                        var quantity = elements[1].Split(':');
                        // Example: "QTY+21:10:KGM" splits to ["21","10","KGM"], giving Quantity 10
                        // and Uom KG, while "QTY+21:5" has only two components and gets EACH.
                        orderDetail.Quantity = decimal.Parse(quantity[1]);

                        if (quantity.Length == 3 && quantity[2] == "KGM")
                            orderDetail.Uom = "KG";

                        else
                            orderDetail.Uom = "EACH";
                    }
                    else if (line.StartsWith("PRI+"))
                        interchange.OrderDetails.Last().UnitPriceGst = decimal.Parse(elements[1].Split(':')[1]);

                    else if (line.StartsWith("UCI+"))
                    {
                        // Element 1 is stored as InterchangeControlRefTo and element 4 as
                        // EdiControlActionCode; SharedOrchestratorService copies both into the
                        // stored control message.
                        interchange.InterchangeControlRefTo = elements[1];
                        interchange.EdiControlActionCode = elements[4];
                    }
                }

                interchanges.Add(interchange);
            }

            return (interchanges, errors);
        }

        /// <summary>
        /// Elements 2 and 3 must be at least 13 characters or Substring throws, and only their
        /// first 13 are kept, which drops a ':' qualifier after a 13-character id; element 5
        /// becomes InterchangeControlRefFrom.
        /// </summary>
        private void ParseEdiSenderAddress(EdiInterchange ediInterchange, string[] elements)
        {
            ediInterchange.EdiAddressSender = elements[2].Substring(0, 13);
            ediInterchange.EdiAddressReceiver = elements[3].Substring(0, 13);
            ediInterchange.InterchangeControlRefFrom = elements[5];
        }

        /// <summary>
        /// Takes four characters ending one before the last: for "9300000012345" (13 chars) it
        /// starts at index 8 and returns "1234"; an id shorter than five characters makes Substring
        /// throw.
        /// </summary>
        private string ParseShipTo(string[] elements)
        {
            var shipToNumber = elements[2].Split(':')[0];

            return shipToNumber.Substring(shipToNumber.Length - 5, 4);
        }

        /// <summary>
        /// Uses the first element carrying ':SRV', so "LIN+1++9312345678901:SRV" yields LineNo 1
        /// and Gtin 9312345678901; with no such element or a non-numeric code Gtin stays unset, but
        /// a non-numeric line number throws.
        /// </summary>
        private EdiOrderDetail ParseLineSegment(string[] elements)
        {
            var gtinWithLiteral = elements.FirstOrDefault(x => x.Contains(":SRV"));

            EdiOrderDetail orderDetail = new EdiOrderDetail
            {
                LineNo = int.Parse(elements[1])
            };

            if (long.TryParse(gtinWithLiteral?.Split(':')[0], out var result))
                orderDetail.Gtin = result;

            return orderDetail;
        }

        /// <summary>
        /// Element 1 is qualifier:value:format, and the format component is not consulted; other
        /// qualifiers yield DateTime.MinValue, and ParseExact throws unless the value is eight date
        /// digits after trimming.
        /// </summary>
        private DateTime ParseDtmSegment(string[] elements)
        {
            var attributes = elements[1].Split(':');

            var dateTypeCode = attributes[0];
            var dateString = attributes[1];

            if (dateTypeCode == RequestedOrderDeliveryDateCode || dateTypeCode == DocumentDateCode)
            {
                // Lantetia state their field is 12 chars long but then truncate to 8, therefore I will use the first 8 chars
                if (dateString.Length == 12)
                    dateString = dateString.Remove(8);

                return DateTime.ParseExact(dateString, "yyyyMMdd", null);
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Parses the COM segment from attributes such as email, fax and phone numbers.
        /// </summary>
        /// <param name="attributes">The attributes of the element.</param>
        /// <param name="ediInterchange">The <see cref="EdiInterchange"/> so it can be parsed in place.</param>
        private void ParseComSegment(string attributes, EdiInterchange ediInterchange)
        {
            // The COM element is value:qualifier; unknown qualifiers are ignored, and an element
            // without ':' throws IndexOutOfRangeException.
            var attribute = attributes.Split(':');

            if (attribute[1] == EmailContactCode)
                ediInterchange.BuyerEmailAddress = attribute[0];
            else if (attribute[1] == PhoneContactCode)
                ediInterchange.BuyerPhoneNumber = attribute[0];
            else if (attribute[1] == FaxContactCode)
                ediInterchange.BuyerFaxNumber = attribute[0];
        }

        /// <summary>
        /// Parses the BGM section of the EDI file.
        /// </summary>
        /// <remarks>
        /// As it has the references for the order as well as the <see cref="EdiOrderState"/> for the order.
        /// </remarks>
        /// <param name="elements">The EDI segment to be parsed.</param>
        /// <param name="ediInterchange">The <see cref="EdiInterchange"/> so it can be parsed in place.</param>
        private void ParseBgm(string[] elements, EdiInterchange ediInterchange)
        {
            ediInterchange.OrderNumber = elements[2];
            // Element 2 becomes the order number, and an unrecognised document code leaves
            // EdiPoStatus as it was.
            ediInterchange.EdiPoStatus = elements[1] switch
            {
                OrderMessageTypeCode => EdiOrderState.StandardPO,
                RushOrderMessageTypeCode => EdiOrderState.RushPO,
                _ => ediInterchange.EdiPoStatus
            };
        }

        /// <summary>
        /// Matching is case-insensitive through ToUpper; for "UNH+1+ORDERS:D" element 2's first
        /// component is ORDERS, giving EdiMessageType.Orders.
        /// </summary>
        private Result<EdiMessageType> ValidateMessageHeader(string[] elements)
        {
            var messageTypeVersionArray = elements[2].Split(':');
            return messageTypeVersionArray[0].ToUpper() switch
            {
                OrdersHeaderTypeCode => EdiMessageType.Orders,
                ControlHeaderTypeCode => EdiMessageType.Control,
                InvoiceHeaderTypeCode => EdiMessageType.Invoice,
                _ => Result.Fail("Unsupported message type " + messageTypeVersionArray[0]),
            };
        }
    }
}
