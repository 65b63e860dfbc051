/*
 * Wraps one UserObject, null until assigned, in a Java.Lang.Object.
 */
using System;
using JallaTra.Core.Models;

namespace JallaTra.Android.Models
{
    public class User : Java.Lang.Object
    {
        public UserObject userObject;
    }
}
