// Stand-in for Mono.Android (Android.Animation): value animators run on the main looper's clock.
using System;
using Android.Content;
using Android.StandIn;
using Android.Views.Animations;

namespace Android.Animation
{
    public abstract partial class Animator : Java.Lang.Object
    {
        public abstract void Start();
        public abstract void Cancel();
    }

    public partial class StateListAnimator : Java.Lang.Object { }

    public partial class AnimatorInflater : Java.Lang.Object
    {
        public static StateListAnimator LoadStateListAnimator(Context context, int id) => new StateListAnimator();
    }

    public partial class ValueAnimator : Animator
    {
        public partial interface IAnimatorUpdateListener { void OnAnimationUpdate(ValueAnimator animation); }

        const int Frame = 16;
        int[] values;
        long duration = 300, startedAt;
        int run;
        event Action<ValueAnimator> updated;

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { values = values, AnimatedValue = values[0] };

        public Java.Lang.Object AnimatedValue { get; private set; }
        public bool IsRunning { get; private set; }

        public Animator SetDuration(long ms) { duration = ms; return this; }
        /// <summary>
        /// The interpolator is ignored in this stub, so Step always moves the value linearly with
        /// time, unlike Android, which applies the given interpolator and otherwise defaults to
        /// accelerate-decelerate.
        /// </summary>
        public void SetInterpolator(IInterpolator interpolator) { }
        public void AddUpdateListener(IAnimatorUpdateListener l) => updated += l.OnAnimationUpdate;

        public override void Start()
        {
            int me = ++run;
            IsRunning = true;
            startedAt = MainLooper.Now;
            Step(me);
        }

        void Step(int me)
        {
            if (me != run) return;
            double f = duration <= 0 ? 1 : Math.Min(1, (MainLooper.Now - startedAt) / (double)duration);
            double pos = f * (values.Length - 1);
            int i = Math.Min((int)pos, values.Length - 2 < 0 ? 0 : values.Length - 2);
            int v = values.Length == 1 ? values[0] : (int)(values[i] + (values[i + 1] - values[i]) * (pos - i));
            AnimatedValue = v;
            updated?.Invoke(this);
            if (f < 1) MainLooper.Post(() => Step(me), Frame); else IsRunning = false;
        }

        public override void Cancel() { run++; IsRunning = false; }
    }
}
