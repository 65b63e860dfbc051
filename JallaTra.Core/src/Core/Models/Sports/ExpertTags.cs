using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JallaTra.Core.Models {
    /// <summary>
    /// Interface grouping optional tag collections: players with tags, string lists and blurb lists
    /// under string keys, plus experts and writeups.
    /// </summary>
    public interface IExpertTags : IModelObject, IEquatable<IModelObject> {
        List<PlayerTag>? my_players { get; set; }
        Dictionary<string, List<string>>? tags { get; set; }
        List<Expert>? experts { get; set; }
        List<Writeup>? writeups { get; set; }
        Dictionary<string, List<LHQBlurb>>? blurbs { get; set; }
    }
}
