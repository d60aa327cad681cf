using System;
using System.IO;
using System.Reflection;
using Logging;
using RegInfo;
using Xunit;

namespace Tests
{
    public class RegInfoTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public RegInfoTests()
        {
            Common.ApplicationVersionPath = folder;
            // Instance loads once per process; forget the earlier test's load.
            typeof(RegInfoSettings).GetField("_regInfoSettings", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public void SavedValuesComeBackFromTheFile()
        {
            RegInfoSettings settings = RegInfoSettings.Instance;
            Assert.Equal("", settings.UserName);
            Assert.Equal("", settings.UnlockKey);

            settings.UserName = "alice";
            settings.UnlockKey = "K1-B4";
            settings.Save();
            settings.UserName = "changed";
            settings.Reload();

            Assert.Equal("alice", RegInfoSettings.Instance.UserName);
            Assert.Equal("K1-B4", RegInfoSettings.Instance.UnlockKey);
            Assert.True(File.Exists(Path.Combine(folder, "RegInfo.xml")));
        }

        [Fact]
        public void UnreadableFileGivesEmptyValuesAndIsLogged()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(RegInfoSettings.XmlFilePath, "not xml");

            Assert.Equal("", RegInfoSettings.Instance.UserName);
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "Log")));
        }
    }
}
