/*
 * Joins the player's first and last name with one space; a null part becomes empty, so "Ann" alone
 * gives "Ann ".
 */
using JallaTra.Core.Models;

namespace SharedQB
{
    public static class ProjectionUtils
    {
        public static string GetNameFromProjection(IProjection projection)
        {
            return projection.player.first_name + " " + projection.player.last_name;
        }
    }
}
