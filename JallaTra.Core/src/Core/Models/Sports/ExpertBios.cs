using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Models {
    /// <summary>
    /// Interface for an equatable model object exposing bio content through data.
    /// </summary>
    public interface IExpertBio : IModelObject, IEquatable<IModelObject> {
        IExpertBioData data { get; set; }
    }
}
