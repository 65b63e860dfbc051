using JallaTra.Api;
using JallaTra.Device;
using Xunit;
namespace JallaTra.Tests.App
{
    public class HomeTmpJD
    {
        [Fact]
        public void Unlocked()
        {
            using var api = ApiServer.Start();
            api.GrantProduct("demo", 501);
            using var p = Phone.Start(apiUrl: api.BaseUrl, dataDir: Directory.CreateTempSubdirectory("jd-tmp").FullName);
            p.Do("tap Unlock core plays with Premium");
            p.Do("tap GET ACCESS NOW");
            p.Do("type login_username demo");
            p.Do("type login_password demo123");
            var s = p.Do("tap login_button");
            s = p.Do("back"); s = p.Do("back"); s = p.Do("tap NFL");
            System.IO.File.WriteAllText("/tmp/jd-unlocked.txt", s);
        }
    }
}
