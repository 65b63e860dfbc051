/*
 * Holds one player's projection, headshot bitmap and firsttime flag, which the constructor clears
 * to null, null and false.
 */
using System;
using JallaTra.Core.Models;
using Android.Graphics;
using Android.OS;
using JallaTra.Android;

namespace JallaTra.Android
{
    public class positionPlayer
    {
        public ILegacyProjection proj { get; set; }

        public Bitmap headshot { get; set; }

        public Boolean firsttime { get; set; }

        public positionPlayer()
        {
            proj = null;
            headshot = null;
            firsttime = false;
        }
    }
}
