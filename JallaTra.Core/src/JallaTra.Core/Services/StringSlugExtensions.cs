// Projection.cs imports this namespace; Player_.cs and LegacyProjection.cs call ToSlug without it.
global using JallaTra.Core.Services;
using System.Text.RegularExpressions;

namespace JallaTra.Core.Services
{
    public static class StringSlugExtensions
    {
        public static string ToSlug(this string value, bool toLower = true)
        {
            // Each run of non-ASCII-alphanumeric characters becomes one hyphen and edge hyphens
            // are trimmed: " Ab, Cd! " gives "ab-cd". Null gives "".
            var slug = Regex.Replace(value ?? "", @"[^A-Za-z0-9]+", "-").Trim('-');
            return toLower ? slug.ToLowerInvariant() : slug;
        }
    }
}
