/*
 * Generic repository contract for IModelObject models, with single and bulk add, removal,
 * clearing, a read-only view and lookup by long id.
 */
using System.Collections.Generic;

using JallaTra.Core.Models;

namespace JallaTra.Core.Data
{
    public interface IModelRepository<TModel> where TModel : IModelObject
    {
        IReadOnlyCollection<TModel> AllObjects { get; }

        void Add(TModel model);
        void Add(IEnumerable<TModel> models);

        void Remove(TModel model);
        void RemoveAll();

        TModel Get(long modelId);
    }
}
