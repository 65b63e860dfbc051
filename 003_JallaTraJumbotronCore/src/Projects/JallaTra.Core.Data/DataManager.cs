namespace JallaTra.Core.Data
{
    using JallaTra.Core.Models;
    using JallaTra.Core.Networking;
    using JallaTra.Core.Networking.Generic;

    public abstract partial class DataManager : IDataManager
    {
    }
}
