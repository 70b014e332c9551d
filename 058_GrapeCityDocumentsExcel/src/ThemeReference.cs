/*
 * Links to a built-in theme through a relation id and caches that theme's name and version.
 * ResolveTheme stores the id, looks up the theme with BuiltInThemes.e, and copies ThemeName and
 * Version from the first extension whose relation carries the same id.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class ThemeReference
    {
        public string RelationId = null;

        public readonly string ThemeNamespace;

        public string ThemeName;

        public string Version;

        public void ResolveTheme(string relationId)
        {
            // The id is stored before the search because MatchesRelation compares each extension
            // against this field.
            this.RelationId = relationId;
            var theme = BuiltInThemes.e(relationId);
            if(null != theme)
            {
                var extension = System.Linq.Enumerable.FirstOrDefault(theme.Extensions.Extensions, this.MatchesRelation);
                // If no theme or no matching extension is found, ThemeName and Version keep their
                // earlier values.
                if(null != extension && null != extension.Relation)
                {
                    this.ThemeName = extension.Relation.ThemeName;
                    this.Version = extension.Relation.Version;
                }
            }
        }

        public ThemeReference()
        {
            // ThemeNamespace is readonly and set only here, which is why Clone does not copy it.
            ThemeNamespace = "http://schemas.microsoft.com/office/thememl/2012/main";
        }

        public ThemeReference Clone()
        {
            return new ThemeReference
            {
                RelationId = this.RelationId,
                ThemeName = this.ThemeName,
                Version = this.Version
            };
        }

        private bool MatchesRelation(ThemeExtension extension)
        {
            // The comparison is ordinal, and it assumes each extension's relation has a non-null
            // RelationId.
            return extension.Relation.RelationId.Equals(this.RelationId);
        }
    }
}
