/*
 * Holds a list of sports, starting empty, in a Java-compatible object.
 */
using System;
using System.Collections.Generic;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class LHQDynamicSportList : Java.Lang.Object
    {
        public List<ISport> sports = new List<ISport>();
    }
}
