using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    /// <summary>
    /// Represents a generic-typed model object index by Id that provides the ability to store objects by type.
    /// </summary>
    /// <typeparam name="TModel">The model object type to store.</typeparam>
    /// <remarks>
    /// The whole point of this is to store a single source of truth set of data to
    /// address as much change and need for updating as possible from one single class to reduce complexity
    /// and hopefully reduce bugs and inconsistency between data locations.
    /// </remarks>
    public class ModelRepository<TModel> : IModelRepository<TModel> where TModel : IModelObject
    {
        /// <summary>
        /// The set is copied to an array first, so the result is a snapshot that later Add or
        /// Remove calls don't affect.
        /// </summary>
        public IReadOnlyCollection<TModel> AllObjects => new ReadOnlyCollection<TModel>(_InternalAllObjects.ToArray());

        public void Add(TModel model)
        {
            _InternalAllObjects.Add(model);
        }

        public void Add(IEnumerable<TModel> models)
        {
            // A null sequence is ignored rather than passed to UnionWith.
            if (models == null) return;
            _InternalAllObjects.UnionWith(models);
        }

        public void Remove(TModel model)
        {
            _InternalAllObjects.Remove(model);
        }

        public void RemoveAll()
        {
            _InternalAllObjects.Clear();
        }

        public TModel Get(long modelId)
        {
            // This is a linear scan. It returns default(TModel) when no stored model has that Id.
            return _InternalAllObjects.FirstOrDefault(model => model.Id == modelId);
        }

        /// <summary>
        /// The HashSet decides duplicates by the model's own equality, so adding an equal object
        /// has no effect.
        /// </summary>
        private readonly HashSet<TModel> _InternalAllObjects = new HashSet<TModel>();
    }
}
