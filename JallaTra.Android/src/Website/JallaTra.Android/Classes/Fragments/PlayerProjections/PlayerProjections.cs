/*
 * Java.Lang.Object wrapper holding a list of projections, so the list can be passed where a Java
 * object is required.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using JallaTra.Core.Models;
//using JallaTra.Core.Models.Responses;
using Object = Java.Lang.Object;

namespace JallaTra.Android.Classes.Fragments.PlayerProjections
{

    public class PlayerProjections : Object
    {
        public List<IProjection> projections { get; set; }
    }
}
