/*
 * Groups one day's offer messages under that day's name. ContentAlertsFragment places each
 * instance as a header row ahead of its messages, and GetCategory reports
 * ContentListItem.CATEGORY.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JallaTra.Android.Classes.Fragments.PushSettings
{
    public class PushDayList : ContentListItem
    {

        public String name { get; set; }
        public List<OfferMessage> list { get; set; }

        public override int GetCategory()
        {
            return ContentListItem.CATEGORY;
        }
    }
}
