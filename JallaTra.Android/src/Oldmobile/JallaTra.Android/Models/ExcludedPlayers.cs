/*
 * Wraps the projections of excluded players in a Java.Lang.Object; the list starts null.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class ExcludedPlayers : Java.Lang.Object
    {
        public List<IProjection> excludedPlayers;
    }
}
