/*
 * Interfaces for expert ranking data. Items and sources each carry an optional rankings list and a
 * timestamp, typed long in ICVRItems but int in ICVRSource. The root nests CVRObject under two
 * string keys and lists experts.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models {
    public interface ICVRItems : IModelObject, IEquatable<IModelObject> {
        List<Experts>? rankings { get; set; }
        long timestamp { get; set; }
    }
    
    public interface ICVRSource : IModelObject, IEquatable<IModelObject> {
        string date { get; set; }
        List<Experts>? rankings { get; set; }
        int timestamp { get; set; }
    }

    public interface ICVRRoot : IModelObject, IEquatable<IModelObject> {
        Dictionary<string, Dictionary<string, CVRObject>>? positions { get; set; }
        List<CVRExpert>? experts { get; set; }
    }
    
}
