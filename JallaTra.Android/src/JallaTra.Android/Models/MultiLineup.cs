/*
 * Wraps a MultiLineupType list, null until assigned, in a Java.Lang.Object.
 */
using System;
using System.Collections.Generic;

namespace JallaTra.Android.Models
{
    public class MultiLineup : Java.Lang.Object
    {
        public List<MultiLineupType> multiLineupData;
    }
}
