using System;
using System.IO;
using Xunit;

namespace milefen.Court.Client.Core.Tests
{
    public class LogManagerTests
    {
        [Fact]
        public void NamedLoggersWriteIntoTodaysFolderUnderTheProgram()
        {
            var marker = Guid.NewGuid().ToString("N");
            LogManager.SystemLogger.Info("system " + marker);
            LogManager.BusinessLogger.Error("business " + marker);
            // Flush makes sure queued lines are in the files before they are read.
            NLog.LogManager.Flush();

            // Log/yyyy-MM-dd under the program folder, using the local date.
            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyy-MM-dd"));
            Assert.Contains("system " + marker, File.ReadAllText(Path.Combine(folder, "System.log")));
            Assert.Contains("business " + marker, File.ReadAllText(Path.Combine(folder, "Business.log")));
        }
    }
}
