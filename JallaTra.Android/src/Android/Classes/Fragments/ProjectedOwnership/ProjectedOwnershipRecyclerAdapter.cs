/*
 * Shows a list of projections supplied through SetData as rows. Each row is inflated from
 * item_projected_ownership with the activity's LayoutInflater. Binding passes the projection at
 * the row's index to ProjectedOwnershipViewHolder.BindView.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JallaTra.Core.Models;
using JallaTra.Core.Networking;
using IProjection = JallaTra.Core.Models.IProjection;

namespace JallaTra.Android.Classes.Fragments.ProjectedOwnership;

public class ProjectedOwnershipRecyclerAdapter : RecyclerView.Adapter
{
    private Activity activity;
    private List<IProjection> players = new List<IProjection>();

    public ProjectedOwnershipRecyclerAdapter(Activity activity)
    {
        this.activity = activity;
    }

    public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
    {
        // A holder of any other type is left unbound.
        if (holder is not ProjectedOwnershipViewHolder viewHolder)
        {
            return;
        }

        IProjection projection = players[position];

        viewHolder.BindView(projection);
    }

    public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
    {
        return new ProjectedOwnershipViewHolder(LayoutInflater.From(activity)
            ?.Inflate(Resource.Layout.item_projected_ownership, parent, false));
    }

    public override int ItemCount => players?.Count ?? 0;

    /// <summary>
    /// Keeps a reference to the caller's list and redraws every row. A null list shows zero rows
    /// through ItemCount.
    /// </summary>
    public void SetData(List<IProjection> players)
    {
        this.players = players;
        NotifyDataSetChanged();
    }
}
