using System;
using System.IO;
using System.Text;
using Logging;
using Xunit;

namespace Tests
{
    public class LoggerTests
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public LoggerTests()
        {
            Common.ApplicationVersionPath = folder;
        }

        private string ReadLog()
        {
            string name = "logCore_" + DateTime.Now.ToString("yyyyMMdd") + ".txt";
            return File.ReadAllText(Path.Combine(folder, "Log", name), Encoding.Unicode);
        }

        [Fact]
        public void WriteStringAppendsToTheDaysFileAndNeedsTheVersionPath()
        {
            Logger.WriteString("first");
            Logger.WriteString("second");
            Assert.Matches(" first\r?\n.* second\r?\n$", ReadLog());

            Common.ApplicationVersionPath = "";
            Assert.Throws<ApplicationException>(() => Logger.WriteString("lost"));
        }

        [Fact]
        public void WriteExceptionIndentsEachInnerExceptionTwoMoreSpaces()
        {
            Logger.WriteException(new Exception("outer", new InvalidOperationException("inner")), "");

            string log = ReadLog();
            Assert.Matches(@"\S Exception: outer\r?\n", log);
            Assert.Matches(@"\S   Exception: inner\r?\n", log);
        }
    }
}
