/*
 * List adapter for model objects. It exposes the backing model list and looks up the model at a
 * position, and its holders must be model cell holders.
 */
using System.Collections.Generic;
using Android.Widget;

namespace JallaTra.Android
{
    using JallaTra.Core.Models;

    public interface IModelListAdapter<TModel, TCellHolder> : IListAdapter<TModel, TCellHolder> where TModel : IModelObject where TCellHolder : IModelListCellHolder<TModel>
    {
        IList<TModel> ModelObjects { get; set; }
        TModel GetModelObject(int position);
    }
}
