/*
 * Checks that a webserver.dat naming a numeric port, a tab and a magic is read, while a file with
 * no tab or with a non-numeric port gives no info.
 */
using System;
using System.IO;
using Xunit;

namespace MiteNex.Tests
{
    public class RuleTests
    {
        [Theory]
        [InlineData("8080\tabc", 8080, "abc")]
        [InlineData("8080", 0, null)]
        [InlineData("port\tabc", 0, null)]
        public void WebserverFileIsReadOnlyWhenComplete(string contents, int port, string magic)
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalraDor");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "webserver.dat"), contents);
            WebserverInfo info = ZalraDorUtil.GetWebserverInfo();
            // Deleted before the asserts, so a failing case leaves no file behind for other tests.
            ZalraDorUtil.DeleteWebserverInfo();
            Assert.Equal(port, info == null ? 0 : info.Port);
            Assert.Equal(magic, info == null ? null : info.Magic);
        }
    }
}
