/*
 * Bundles sort type, search query and position filter, where the filter defaults to "ALL".
 */
using System;
namespace JallaTra.Android.Models
{
    public class PlayerPoolSortParams : Java.Lang.Object
    {
        public int sortType;

        public string query;

        public string positionFilter = "ALL";
    }
}
