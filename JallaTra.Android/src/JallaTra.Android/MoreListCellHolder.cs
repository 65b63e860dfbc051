/*
 * Holds the title and icon views of one More tab row and fills them from an IMoreTabContainer. The
 * icon name is looked up by reflection as the field of the same name on Resource.Drawable. A bound
 * cell records itself in its adapter's cellArray at its row position. Both the adapter reference
 * and the position come from MoreListAdapter.ConfigureCell.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using Com.Bumptech.Glide;
using Com.Bumptech.Glide.Request;
using Java.Lang;
using JallaTra.Core;

namespace JallaTra.Android
{
    public class MoreListCellHolder : BaseModelListCellHolder<IMoreTabContainer>
    {
        public MoreListAdapter listAdapter { get; set; }
        public int listPosition { get; set; }

        TextView title { get; set; }
        TextView description { get; set; }
        ImageView icon { get; set; }

        public override void SetSubviewsFromParentView(View parentView)
        {
            base.SetSubviewsFromParentView(parentView);

            title = parentView.FindViewById<TextView>(Resource.Id.more_list_title);
            icon = parentView.FindViewById<ImageView>(Resource.Id.more_list_icon);

            PrepareForReuse();
        }

        public override void UpdateWithItem(IMoreTabContainer model)
        {
            base.UpdateWithItem(model);

            if (model != null)
            {
                title.Text = model.name;

                // model.icon must exactly match a drawable field name, such as "icn_gear". An
                // unknown name gives a null FieldInfo, and this line throws.
                int iconId = (int)typeof(Resource.Drawable).GetField(model.icon).GetValue(null);
                icon.SetImageResource(iconId);

                listAdapter.cellArray[listPosition] = this;
            }
            else
            {
                this.PrepareForReuse();
            }
        }

        public void setPosition(View myView, RectF myPosition)
        {
            myView.SetX(myPosition.Left);
            myView.SetY(myPosition.Top);
            // Each edge is truncated before subtracting. For example, Left 10.7 and Right 50.2
            // give 50 - 10 = 40.
            myView.SetMinimumWidth((int)myPosition.Right - (int)myPosition.Left);
            myView.SetMinimumHeight((int)myPosition.Bottom - (int)myPosition.Top);
        }

        public override void PrepareForReuse()
        {
            base.PrepareForReuse();
        }
    }
}
