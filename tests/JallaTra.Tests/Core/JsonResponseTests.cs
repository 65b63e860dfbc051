/*
 * Feeds raw JSON strings to JsonResponse and ModelListResponse and checks that interface-typed
 * bodies come back as the concrete model classes. Quoted numbers and "1" flags must come back
 * converted to longs, doubles and bools.
 */
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Generic;
using Xunit;

namespace JallaTra.Tests.Core
{
    // JsonResponse: a snake_case body with numbers and bools sent as strings, read into the models through their interfaces.
    public class JsonResponseTests
    {
        [Fact]
        public void ReadsSnakeCaseProjectionWithLenientNumbers()
        {
            var json = @"{""player"": {""id"": ""42"", ""first_name"": ""Mike"", ""last_name"": ""Trout"", ""team_id"": ""5""},
                ""schedule"": {""id"": ""7"", ""rg_id"": ""99"", ""team_home"": {""id"": ""5"", ""hashtag"": ""LAA""},
                    ""salaries"": [{""site_id"": ""20"", ""salary"": ""5500"", ""position"": ""OF""}]},
                ""fpts"": ""12.5"", ""is_showdown"": ""1""}";

            // Asking for IProjection must yield a Projection. The showdownid expected below is the
            // player id "42" followed by a dash.
            var proj = Assert.IsType<Projection>(new JsonResponse<IProjection> { ResponseString = json }.ResponseBody);

            Assert.Equal("Mike", proj.player.first_name);
            Assert.Equal("42-", proj.showdownid);
            Assert.Equal("99", proj.schedule.rg_id);
            Assert.Equal(5L, proj.schedule.team_home.id);
            Assert.Equal("LAA", proj.getTeamHashTag());
            Assert.Equal(20L, proj.schedule.salaries[0].site_id);
            // The quoted "12.5" becomes a double, and "1" in is_showdown reads as true on the next
            // line.
            Assert.Equal(12.5, proj.fpts);
            Assert.True(proj.isShowdown);
        }

        [Fact]
        public void ModelListResponseReadsDataResultsEnvelope()
        {
            var json = @"{""data"": {""results"": [
                {""id"": ""2"", ""name"": ""FanDuel"", ""icon_name"": ""fd.png"", ""lineups"": ""1""},
                {""id"": 20, ""name"": ""DraftKings"", ""promotional"": ""1""}]}}";

            // The list is read from data.results. Ids arrive once as the string "2" and once as
            // the number 20, and both become longs, while Lineups and Promotional stay the strings
            // given.
            var sites = new ModelListResponse<ISite> { ResponseString = json }.ModelObjects;

            Assert.Equal(2, sites.Length);
            Assert.IsType<Site>(sites[0]);
            Assert.Equal((long)Site.SiteTypes.FanDuel, sites[0].Id);
            Assert.Equal("fd.png", sites[0].IconName);
            Assert.Equal("1", sites[0].Lineups);
            Assert.Equal(20L, sites[1].Id);
            Assert.Equal("1", sites[1].Promotional);
        }
    }
}
