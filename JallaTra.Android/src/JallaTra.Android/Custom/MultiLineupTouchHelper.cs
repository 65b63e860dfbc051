/*
 * ItemTouchHelper callback that makes rows of a lineup list swipeable but not draggable, for a
 * RecyclerView fed by either an LHQMultiLineupAdapter or an LHQPlayerExposureAdapter. While a row
 * slides, OnChildDraw fades it out and paints the uncovered strip: red with a delete icon when it
 * moves right, blue with a shortlist icon when it moves left. When a swipe completes, OnSwiped
 * looks up the row's projection in whichever adapter was supplied and hands the direction,
 * position and projection to swipeCallback. The caller must assign swipeCallback before any swipe
 * finishes.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Logic;
namespace JallaTra.Android
{
    public class MultiLineupTouchHelper : AndroidX.RecyclerView.Widget.ItemTouchHelper.Callback
    {

        /// <summary>
        /// Opacity of a row at rest; the swipe fade subtracts from this value.
        /// </summary>
        public static float AlphaFull = 1.0f;

        RecyclerView mRecyclerView;
        public interface ISwipeCallback
        {
            void SwipeFinished(int dir, int swipedPosition, JallaTra.Core.Models.IProjection projection);
        }
        LHQMultiLineupAdapter multiLineupAdapter;
        LHQPlayerExposureAdapter playerExposureAdapter;
        global::Android.App.Activity mContext;
        LHQUserLineupFragment userLineupFragment;
        /// <summary>
        /// Assigned from outside after construction. OnSwiped calls it without a null check.
        /// </summary>
        public LHQItemTouchHelper.ISwipeCallback swipeCallback;

        XamarinItemTouchHelper.IItemTouchHelperAdapter mAdapter;

        public override bool IsLongPressDragEnabled
        {
            get { return false; }
        }

        public override bool IsItemViewSwipeEnabled
        {
            get { return true; }
        }

        private bool dragEnabled = true;
        private bool swipeEnabled = true;

        /// <summary>
        /// Each constructor sets exactly one adapter and leaves the other null, and OnSwiped uses
        /// that to choose where to look up the projection.
        /// </summary>
        public MultiLineupTouchHelper(global::Android.App.Activity activity, LHQMultiLineupAdapter multiLineupAdapter)
        {
            this.multiLineupAdapter = multiLineupAdapter;
            this.mContext = activity;
        }
		public MultiLineupTouchHelper(global::Android.App.Activity activity, LHQPlayerExposureAdapter playerExposureAdapter)
		{
			this.playerExposureAdapter = playerExposureAdapter;
			this.mContext = activity;
		}


        public override int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            int dragFlags = 0;
            // Both horizontal directions are swipeable, and a drag flag of 0 disables drag
            // together with the two properties above.
            int swipeFlags = ItemTouchHelper.Right | ItemTouchHelper.Left;
            return MakeMovementFlags(dragFlags, swipeFlags);
        }

        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            // Returning false refuses every move, which matches the disabled drag.
            return false;
        }

        /// <summary>
        /// i is the swipe direction flag, ItemTouchHelper.Left or Right. The multi-lineup adapter
        /// takes precedence when both adapters are present.
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int i)
        {

			if (multiLineupAdapter != null)
				swipeCallback.SwipeFinished(i, viewHolder.AdapterPosition, multiLineupAdapter.GetProjFromPosition(viewHolder.AdapterPosition));


			else if(playerExposureAdapter!=null)
			swipeCallback.SwipeFinished(i, viewHolder.AdapterPosition, playerExposureAdapter.GetProjFromPosition(viewHolder.AdapterPosition));
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
        {
            if (actionState == ItemTouchHelper.ActionStateSwipe)
            {
                // The fade is linear in the swipe distance: alpha = 1 - |dX| / row width. For a
                // 1000 px row swiped 250 px, alpha is 0.75, and at a full width it reaches 0.
                float alpha = AlphaFull - (Java.Lang.Math.Abs(dX) / (float)viewHolder.ItemView.Width);
                viewHolder.ItemView.Alpha = alpha;
                // Swipe drawing is handled fully here, without the base call, so the row has to be
                // translated by hand.
                viewHolder.ItemView.TranslationX = dX;

                Paint paint = new Paint();


                // A positive dX means a swipe to the right. The red rectangle runs from the row's
                // left edge to x = dX, and the icon sits 10 px in from the left.
                if (dX > 0)
                {
                    Bitmap icon = BitmapFactory.DecodeResource(mContext.Resources, Resource.Drawable.ic_delete_outline_white_24dp);

                    // Centres the icon vertically on the row: Top + Height/2 - iconHeight/2. For
                    // example, Top 200, Height 100 and a 48 px icon give y = 200 + 50 - 24 = 226.
                    var height = Java.Lang.Math.Abs(viewHolder.ItemView.Top + viewHolder.ItemView.Height / 2 - icon.Height / 2);

                    paint.Color = ColorHelper.GetColor(mContext, Resource.Color.medium_red);
                    c.DrawRect(viewHolder.ItemView.Left, viewHolder.ItemView.Top, dX, viewHolder.ItemView.Bottom, paint);

                    c.DrawBitmap(icon, viewHolder.ItemView.Left + 10, height, paint);
                }
                else
                {

                    // A leftward swipe, and also dX of 0, draws the blue shortlist background on
                    // the right side.
                    Bitmap icon = BitmapFactory.DecodeResource(mContext.Resources, Resource.Drawable.ic_shortlisted);


                    var height = Java.Lang.Math.Abs(viewHolder.ItemView.Top + viewHolder.ItemView.Height / 2 - icon.Height / 2);

                    paint.Color = ColorHelper.GetColor(mContext, Resource.Color.LHQPremiumAccentColorBlue);
                    // Right + dX is left of the right edge when dX is negative, so the rectangle
                    // covers exactly the strip the row has slid away from. The icon sits 20 px in
                    // from the right edge.
                    c.DrawRect(viewHolder.ItemView.Right + dX, viewHolder.ItemView.Top, viewHolder.ItemView.Right, viewHolder.ItemView.Bottom, paint);
                    c.DrawBitmap(icon, viewHolder.ItemView.Right - (icon.Width + 20), height, paint);

                }
            }
            else
            {
                // Drag and idle states fall back to the default drawing.
                base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            }
        }

        public override void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState)
        {
            // Only view holders that implement IItemTouchHelperViewHolder are told when they
            // become selected, and only for non-idle states. The base call below runs in every
            // case.
            if (actionState != ItemTouchHelper.ActionStateIdle)
                if (viewHolder is XamarinItemTouchHelper.IItemTouchHelperViewHolder)
                {
                    XamarinItemTouchHelper.IItemTouchHelperViewHolder itemViewHolder =
                            (XamarinItemTouchHelper.IItemTouchHelperViewHolder)viewHolder;
                    itemViewHolder.OnItemSelected();
                }
            base.OnSelectedChanged(viewHolder, actionState);
        }
    }
}
