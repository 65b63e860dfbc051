/*
 * List adapter over an IList of model objects. Setting ModelObjects replaces the list and redraws
 * it. Row ids come from a model's Id when it is an IModelObject and from its position otherwise.
 */
using System.Collections.Generic;
using Android.Content;

namespace JallaTra.Android
{
	public class BaseModelListAdapter<TModel, TCellHolder> : BaseListAdapter<TModel, TCellHolder> where TCellHolder : BaseModelListCellHolder<TModel>, new()
	{
		private IList<TModel> _ModelObjects = new List<TModel>();

		public virtual IList<TModel> ModelObjects
		{
			get { return _ModelObjects; }
			set
			{
				// A null list becomes empty, so Count and the indexer never meet null.
				_ModelObjects = value ?? new List<TModel>();
				NotifyDataSetChanged();
			}
		}

		public BaseModelListAdapter(Context context, int cellResourceId) : base(context, cellResourceId)
		{
		}

		public TModel GetModelObject(int position) => this[position];

		public override int Count => ModelObjects.Count;

		public override TModel this[int position] => ModelObjects[position];

		/// <summary>
		/// Always null on the Java side; callers get items through the indexer or GetModelObject.
		/// </summary>
		public override Java.Lang.Object GetItem(int position) => null;

		/// <summary>
		/// A model with Id 42 at row 3 gets id 42; an item that is not an IModelObject at row 3
		/// gets 3.
		/// </summary>
		public override long GetItemId(int position) => this[position] is JallaTra.Core.Models.IModelObject model ? model.Id : position;
	}
}
