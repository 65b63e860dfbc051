using System;
using Newtonsoft.Json;

namespace JallaTra.Core.Models {
    /// <summary>
    /// Interface for an equatable model object whose content sits under data.
    /// </summary>
    public interface IColumnRootObject : IModelObject, IEquatable<IModelObject> {
        ColumnData data { get; set; }
    }
}
