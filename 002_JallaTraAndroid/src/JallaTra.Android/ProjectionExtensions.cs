using JallaTra.Core.Models;

namespace JallaTra.Android
{
    // The 002 code reads a projection's ids as IProjection members; the core keeps them on the model objects.
    public static class ProjectionExtensions
    {
        extension(IProjection projection)
        {
            public long id => (projection as ModelObject)?.Id ?? 0;
            public string schedule_id => projection.schedule?.Id.ToString();
            public string player_id => projection.player?.id;
        }
    }
}
