/*
 * Filters lists of tags by their category, matched either by the English category name or by
 * category id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Brasalia.Core.Api.Models.Serialize.Tag;
using Index = Brasalia.Core.Api.Models.Serialize.Tag.Index;

namespace Member.Base.Utils
{
    public class TagsHelper
    {
        /// <summary>
        /// Compares the category's "en" translation name with tagName, ignoring case through
        /// ToLower. Tags without an "en" entry are skipped. allTags, and each tag's category and
        /// translations, must be non-null.
        /// </summary>
        public static List<Index> GetSpecificTags(IEnumerable<Index> allTags, string tagName)
        {            
            var foundTags = new List<Index>();

            foreach (var tag in allTags)
            {                
                tag.TagCategory.Translations.TryGetValue("en", out var tagCategory);
                if (tagCategory != null && tagCategory.Name?.ToLower() == tagName?.ToLower())
                {
                    foundTags.Add(tag);                
                }
            }
            return foundTags.ToList();                        
        }

        /// <summary>
        /// A null input gives an empty list, and tags without a category never match.
        /// </summary>
        public static List<Index> GetSpecificTagsByCategory(IEnumerable<Index> allTags, long categoryId) =>
            allTags?.Where(x => x.TagCategory?.Id == categoryId).ToList() ?? new List<Index>();
        
        public static List<Index> GetSpecificTagsByCategory(IEnumerable<Index> allTags, long[] categoriesId)
        {
            var tags = new List<Index>();
            // Null tags, null ids or an empty id array all give an empty list.
            if(allTags != null && categoriesId is not null && categoriesId.Length > 0)
            {
                tags = allTags.Where(x => x.TagCategory is not null && categoriesId.Contains(x.TagCategory.Id)).ToList();            
            }                                               
            return tags;
        }        
    }
}
