/*
 * Wraps an LHQSlots list, null until assigned, in a Java.Lang.Object.
 */
using System;
using System.Collections.Generic;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class Slots : Java.Lang.Object
    {
        public List<LHQSlots> slots;
    }
}
