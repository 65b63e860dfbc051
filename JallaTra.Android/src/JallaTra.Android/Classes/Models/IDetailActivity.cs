/*
 * Contract for activities that show one model. The out parameter lets an IDetailActivity of a
 * derived model be used as one of its base type, while SetModelObject accepts any IModelObject.
 */
namespace JallaTra.Android
{
    using JallaTra.Core.Models;

    public interface IDetailActivity<out TModel> : IActivity
        where TModel : IModelObject
    {
        TModel ModelObject { get; }
        void SetModelObject(IModelObject modelObject);
        bool HasModelObject { get; }
    }
}
