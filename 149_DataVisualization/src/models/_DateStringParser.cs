/*
 * Parses a date string by trying each configured format in order with the "Default" date parser
 * plugin, returning the first non-null result.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using DataVisualization.core;

namespace DataVisualization.models
{
    class _DateStringParser
    {
        //Fields
        List<String> ___formats;
        IDateParser ___dateParser;

        //Constructors

        public _DateStringParser(List<String> formats)
        {
            this.___formats = formats;
        }

        //Methods

        protected List<String> _formats()
        {
            return this.___formats;
        }

        /// <summary>
        /// Returns null for a null value, when no "Default" date parser plugin is registered, or
        /// when no format parses the string. Earlier formats win, so list order decides between two
        /// formats that both match.
        /// </summary>
        public DataVisualization.core.DateTime _parseDate(String value)
        {
            if (value != null)
            {
                if (value is String)
                {
                    var formats = this._formats();
                    var dp = DataVisualization.plugins._Plugins._dateParser("Default");
                    if(dp != null)
                    { 
                        foreach (String format in formats)
                        {
                            var dateValue = dp.parse(value, format);
                            if (dateValue != null)
                            {
                                return dateValue;
                            }
                        }
                    }
                }
            }
            return null;
        }
    }
}
