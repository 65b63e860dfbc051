/*
 * Model object for an entry with a name, an icon string, a flag marking the first entry, and the
 * fragment it shows.
 */
using Fragment = AndroidX.Fragment.App.Fragment;
using JallaTra.Core.Models;
using Newtonsoft.Json;

namespace JallaTra.Android
{
    public interface IMoreTabContainer : IModelObject
    {
        string name { get; set; }

        string icon { get; set; }

        bool isFirst { get; set; }

        Fragment view { get; set; }
    }
}
