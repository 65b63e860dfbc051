/*
 * The shared base for models that carry a numeric Id, with equality by runtime type and Id and a
 * short text form.
 */
using Newtonsoft.Json;

namespace JallaTra.Core.Models
{
    public class ModelObject : IModelObject
    {
        public long Id { get; set; }

        public bool Equals(IModelObject other)
        {
            // A Player and a Team both with Id 5 do not match, because the runtime types differ.
            return other != null && GetType() == other.GetType() && other.Id == Id;
        }

        public override string ToString()
        {
            return $"[{GetType().Name}: Id={Id}]";
        }
    }
}
