/*
 * Checks DataManager's premium lookups on a manager built through its 12-argument constructor,
 * with every HTTP client swapped for one that answers nothing and settings held in a dictionary.
 * Ownership comes in two ways: through thisUser, whose JSON mirrors the login answer, and through
 * a store subscription key in settings that holds an expiry time. Each test builds its own
 * manager, so nothing carries over between tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JallaTra.Core.Data;
using JallaTra.Core.Models;
using JallaTra.Core.Networking.Interfaces;
using Newtonsoft.Json;
using Xunit;

namespace JallaTra.Tests.Core
{
    // DataManager's premium checks, on a DataManager built as the app builds it (12-argument constructor).
    public class DataManagerTests
    {
        /// <summary>
        /// Answers every GET and POST at once with a default-constructed response of the requested
        /// type, so the manager never reaches a network and sees only empty responses.
        /// </summary>
        class NoAnswerClient : IHttpClient
        {
            public Task<T> GetAsync<T>(IHttpRequest request) where T : IHttpResponse, new() => Task.FromResult(new T());
            public Task<T> PostAsync<TBody, T>(IHttpContentRequest<TBody> request) where T : IHttpResponse, new() => Task.FromResult(new T());
            public void Dispose() { }
        }

        class MemorySettings : ISettingsManager
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            /// <summary>
            /// A missing key gives default(T); a stored value of another type makes the cast throw
            /// rather than convert.
            /// </summary>
            public T Read<T>(string key) => Values.TryGetValue(key, out var v) ? (T)v : default(T);
            /// <summary>
            /// Overwrites any earlier value under the key and always reports success.
            /// </summary>
            public bool Write<T>(string key, T value) { Values[key] = value; return true; }
        }

        /// <summary>
        /// Exposes the base constructor so that a test supplies only the settings object.
        /// </summary>
        class TestDataManager : DataManager
        {
            public TestDataManager(ISettingsManager settings)
                : base(new NoAnswerClient(), new NoAnswerClient(), new NoAnswerClient(), new NoAnswerClient(), new NoAnswerClient(),
                       new NoAnswerClient(), new NoAnswerClient(), new NoAnswerClient(), settings, _StockSites, _StockSports, false) { }
        }

        // The user as the login answer carries it: data.results.user_products[].product.id
        static UserObject User(params int[] productIds) => JsonConvert.DeserializeObject<UserObject>(
            "{\"data\":{\"results\":{\"id\":9,\"user_products\":[" +
            string.Join(",", productIds.Select((p, i) => $"{{\"id\":{i + 1},\"product_id\":\"{p}\",\"product\":{{\"id\":{p}}}}}")) + "]}}}");

        /// <summary>
        /// With no ids, thisUser stays null. Otherwise, for example, Manager(500, 502) gives two
        /// user_products entries with ids 1 and 2, each carrying product_id as a string and
        /// product.id as a number.
        /// </summary>
        static TestDataManager Manager(params int[] productIds) =>
            new TestDataManager(new MemorySettings()) { thisUser = productIds.Length > 0 ? User(productIds) : null };

        [Fact]
        public void NothingBoughtUnlocksNothing()
        {
            var dm = Manager();
            Assert.False(dm.hasProductWithId(DataManager.PRODUCT_NFL_ALL_ACCESS));
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 1));
            Assert.False(dm.hasMainproductBySite(20));
        }

        [Fact]
        public void Core4BundleUnlocksTheFourCoreSportsOnly()
        {
            var dm = Manager(500);
            Assert.True(dm.checkForProductIdBySiteAndSport(20, 6));
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 4));
            Assert.False(dm.hasProductWithId(DataManager.PRODUCT_SAO_ALL_ACCESS));
        }

        [Fact]
        public void SpecialistBundleUnlocksSpecialistSportsNotCore()
        {
            var dm = Manager(400);
            Assert.True(dm.checkForProductIdBySiteAndSport(20, 9));
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 1));
        }

        [Fact]
        public void CorePlusSpecialistUnlocksBoth()
        {
            var dm = Manager(900);
            Assert.True(dm.checkForProductIdBySiteAndSport(20, 10));
            Assert.False(dm.hasProductWithId(DataManager.PRODUCT_SAO_ALL_ACCESS));
        }

        [Fact]
        public void SingleSportProductUnlocksOnlyItsSport()
        {
            var dm = Manager(502);
            Assert.True(dm.checkForProductIdBySiteAndSport(20, 2));
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 1));
            Assert.True(dm.hasMainproductBySite(20));
        }

        [Fact]
        public void StorePurchaseCountsUntilItExpires()
        {
            var settings = new MemorySettings();
            var dm = new TestDataManager(settings);
            // The value is a round-trip ("o") time three days ahead. The same key then passes
            // sport 4 and fails sport 3, so one store key counts for one sport only.
            settings.Values["com.jallatra.main.nhl.subscription.duration1month"] = DateTime.Now.AddDays(3).ToString("o");
            Assert.True(dm.checkForProductIdBySiteAndSport(20, 4));
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 3));
            // Moving the stored time a day into the past makes the same check fail, so the expiry
            // is compared with the current time on each call.
            settings.Values["com.jallatra.main.nhl.subscription.duration1month"] = DateTime.Now.AddDays(-1).ToString("o");
            Assert.False(dm.checkForProductIdBySiteAndSport(20, 4));
        }
    }
}
