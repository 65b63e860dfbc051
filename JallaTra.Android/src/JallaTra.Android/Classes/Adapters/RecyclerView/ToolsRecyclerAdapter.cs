/*
 * Lists offers as rows with a title, description and circular icon, creating ToolsViewHolder rows
 * that carry the sport id so a tapped offer can open the right tool for that sport.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using ObreRaAndroid.Transformations;
using JallaTra.Core.Models;
using Square.Picasso;
using System;
using System.Collections.Generic;

namespace JallaTra.Android
{
    public class ToolsRecyclerAdapter : RecyclerView.Adapter
    {
        long sportID;
        /// <summary>
        /// Replaced in the constructor by the caller's list, which may be null; ItemCount treats
        /// null as empty.
        /// </summary>
        List<Offer> offers = new List<Offer>();

        public ToolsRecyclerAdapter(long sportID, List<Offer> offers)
        {
            this.offers = offers;
            this.sportID = sportID;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // Holders of any other type are left unbound.
            if (!(holder is ToolsViewHolder smv))
                return;

            var offer = offers[position];
            smv.offer = offer;
            smv.description.Text = offer.description;
            smv.title.Text = offer.name;
            // Android resource names cannot contain hyphens, so "icn-trophy" is looked up by
            // reflection as the drawable field icn_trophy; an unknown name falls back to icn_gear.
            string iconName = offer.icon.Replace("-", "_");
            int iconRef = 0;
            if (typeof(Resource.Drawable).GetField(iconName) != null)
                iconRef = (int)typeof(Resource.Drawable).GetField(iconName).GetValue(null);
            else
                iconRef = (int)typeof(Resource.Drawable).GetField("icn_gear").GetValue(null);

            Picasso.With(smv.icon.Context).Load(iconRef).Transform(new CircleTransformation(100, "fff38718")).Into(smv.icon);
            smv.icon.SetImageResource(iconRef);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.item_sport, parent, false);
            return new ToolsViewHolder(view, this.sportID);
        }
        public override int ItemCount
        {
            get
            {
                if (offers == null)
                {
                    return 0;
                } return offers.Count;
            }
        }
    }
}
