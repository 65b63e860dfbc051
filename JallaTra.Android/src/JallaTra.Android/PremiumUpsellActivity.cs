/*
 * Hosts the premium upsell navigation graph. The activity's holder layout gets a NavHostFragment
 * that starts at the graph's start destination.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.App;
using AndroidX.Navigation.Fragment;

namespace JallaTra.Android
{
    [Activity(Label = "PremiumUpsellActivity")]
    public class PremiumUpsellActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.fragment_Holder);

            var transaction = SupportFragmentManager.BeginTransaction();
            // Replace swaps out whatever fragment holderLayout currently holds.
            transaction.Replace(Resource.Id.holderLayout, NavHostFragment.Create(Resource.Navigation.premium_upsell_graph));
            transaction.Commit();
        }
    }
}
