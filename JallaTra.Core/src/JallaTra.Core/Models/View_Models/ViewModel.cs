/*
 * Base for view models; it exposes an initialization flag that subclasses set.
 */
using Newtonsoft.Json;
using JallaTra.Core.Models;

namespace JallaTra.Core.Models
{
    public class ViewModel : IViewModel
    {
        public bool HasInitialized { get; protected set; }
    }
}
