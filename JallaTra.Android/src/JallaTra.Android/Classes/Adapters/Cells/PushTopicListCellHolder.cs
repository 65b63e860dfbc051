/*
 * Shows a push topic as a checkbox row, with the topic title as its label and a checked state
 * supplied by the caller. Top-level rows get larger bold text on a light grey background.
 */
using Android.Graphics;
using Android.Util;
using JallaTra.Core.Push;

namespace JallaTra.Android
{
    public class PushTopicListCellHolder : CheckBoxListCellHolder<PushTopic>
    {
        public override void UpdateWithItem(PushTopic pushTopic)
        {
            base.UpdateWithItem(pushTopic);
            this.CheckBoxView.Text = pushTopic.Title;
        }

        public void UpdateWithPushTopic(PushTopic pushTopic, bool isChecked, bool topLevel = false)
        {
            this.UpdateWithItem(pushTopic);
            this.CheckBoxView.Checked = isChecked;

            // Both branches set text size, typeface and background, so a recycled row never keeps
            // the styling of its previous use.
            if (topLevel) {
                CheckBoxView.SetTextSize(ComplexUnitType.Dip, 23);
                CheckBoxView.SetTypeface(Typeface.DefaultBold, TypefaceStyle.Bold);

                var backgroundColor = Color.Rgb(242, 242, 242);
                cellView.SetBackgroundColor(backgroundColor);
            } else {
                CheckBoxView.SetTextSize(ComplexUnitType.Dip, 17);
                CheckBoxView.SetTypeface(Typeface.Default, TypefaceStyle.Normal);
                cellView.SetBackgroundColor(Color.White);
            }
        }
    }
}
