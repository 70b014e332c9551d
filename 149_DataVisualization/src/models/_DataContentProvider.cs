/*
 * Expands a content site's template by replacing each brace token, such as {name[2].prop:format},
 * with a formatted value, and returns the text either as HTML or as a list of lines. Both public
 * methods call _translateTemplate, which finds tokens with one regex and re-parses each match with
 * a capturing regex to get the token name, index, property path and format. _translateToken then
 * asks the site for the data, reads a property through _Binding, and picks a format: the explicit
 * one, then the literal token's default, then a type default. Numbers and dates are formatted
 * through the "Default" string formatting plugin; everything else uses ToString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using DataVisualization.core;
using DataVisualization.plugins;
using DateTime = DataVisualization.core.DateTime;

namespace DataVisualization.models
{
    class _DataContentProvider: IDataContentProvider
    {
        public string toHtml(IContentSite contentSite)
        {
            string  text = _translateTemplate(contentSite);
            Regex lineRegex = new Regex("\n");
            if (!string.IsNullOrEmpty(text))
            {
                // Only "\n" is replaced, so any "\r" in the expanded text stays before each "<br
                // />".
                return lineRegex.Replace(text, match=> "<br />");
            }
            // A null site, an empty template or an empty expansion all give an empty string.
            return string.Empty;
        }

        public List<string> toLines(IContentSite contentSite)
        {
            string text = _translateTemplate(contentSite);
            if (string.IsNullOrEmpty(text))
            {
                // Empty expansion gives an empty list rather than a list holding one empty line.
                return new List<string>();
            }
            else
            {
                // Splitting keeps empty entries, so blank lines survive and a trailing newline
                // adds a final empty string.
                return text.Split("\n", StringSplitOptions.None).ToList();
            }
        }

        private string _translateTemplate(IContentSite contentSite)
        {
            if (contentSite == null)
            {
                return null;
            }
            string template = contentSite.template;
            if (string.IsNullOrEmpty(template))
            {
                return null;
            }
            // Token names may be several space-separated words; the lazy format part stops at the
            // first closing brace, so a format cannot contain "}".
            Regex regex = new Regex(@"\{\s*((\w+\s+)*\w+)(\[(\d+)\])?(\.\w*)*\s*(\:\s*.+?)*\s*\}");
            return regex.Replace(template,
                match =>
                {
                    // Runs on the matched text alone to capture parts: for "{series[2].name:n}",
                    // group 1 is "series", group 4 is "2", group 5 is ".name" and group 8 is "n".
                    Regex regex2 = new Regex(@"\{\s*((\w+\s+)*\w+)(\[(\d+)\])?((\.\w*)*)\s*(\:\s*(.+))*\s*\}");
                    Match tokenMatch = regex2.Match(match.Value);
                    if (tokenMatch.Success)
                    {
                        GroupCollection groups = tokenMatch.Groups;
                        string token = groups[1].Value;
                        // A missing index means 0.
                        int index = !string.IsNullOrEmpty(groups[4].Value) ? int.Parse(groups[4].Value): 0;
                        string path = groups[5].Value;
                        string format = groups[8].Value;
                        string tokenText = _translateToken(contentSite, token, index, path, format);
                        // Unresolved tokens are dropped from the output rather than left as their
                        // brace text.
                        if (string.IsNullOrEmpty(tokenText))
                        {
                            return "";
                        }
                        return tokenText;
                    }
                    // Keeps the original token text when the capturing regex does not match.
                    return match.Value;
                });
        }

        private  string _translateToken(IContentSite contentSite, string token, double index, string path, string format)
        {
            dynamic data = contentSite.fromToken(token, index);
            if (data == null)
            {
                return string.Empty;
            }
            // Substring(1) drops the leading dot, so ".a.b" binds "a.b"; with no path the site's
            // default property is read.
            _Binding binding = !string.IsNullOrEmpty(path) ? new _Binding(path.Substring(1)) : new _Binding(contentSite.defaultProperty);
            
            dynamic obj = binding.getValue(data);
            if (obj == null) {
                return "";
            }
            if (string.IsNullOrEmpty(format) == true)
            {
                // Only used when no format follows the colon; if several literal tokens share the
                // name, the last one's default format wins.
                contentSite.literalTokens.ToList().ForEach(
                    literalToken =>
                    {
                        if (literalToken.name == token) {
                            format = literalToken.defaultFormat;
                        }
                        
                    });
            }
            IStringFormatting stringFormatting = _Plugins._stringFormatting("Default");

            if (stringFormatting != null) {
                // A null or empty format, from the regex or a literal token, gets a type default.
                if (string.IsNullOrEmpty(format)) {
                    if (obj is double)
                    {
                        format = stringFormatting.defaultFormat(DataType.Number, false);
                    }
                    else if (obj is DateTime) {
                        format = stringFormatting.defaultFormat(DataType.DateTime, false);
                    }
                }

                // Only doubles, core DateTime values and MultiType values holding a number or date
                // go through the formatter, so an int falls to ToString.
                if ((obj is double || obj is DateTime) || ((obj is MultiType)
                    && (((MultiType)obj).IsNumber() || ((MultiType)obj).IsType<DateTime>())))
                {
                    return stringFormatting.format(format, obj);
                }
            }
            // Also reached when the "Default" plugin is not found.
            return obj.ToString();
        }
    }
}
