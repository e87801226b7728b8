/*
 * Tests ExceptionLogger writing to the static default log and to an instance log on one file. Each
 * test uses its own temporary folder, which Dispose removes. The static DefaultLogFile is restored
 * in a finally block so the redirect cannot reach other tests.
 */
using System;
using System.IO;
using Jalvinor.CF.IO;
using Xunit;

namespace Jalvinor.Tests.P010
{
    public class ExceptionLoggerTests : IDisposable
    {
        private readonly string mDir = Path.Combine(Path.GetTempPath(), "P010_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(mDir))
                Directory.Delete(mDir, true);
        }

        private static Exception Thrown(string message)
        {
            // Throwing and catching gives the exception a stack trace. The inner IOException lets
            // the log be checked for both messages.
            try { throw new InvalidOperationException(message, new IOException("inner cause")); }
            catch (Exception e) { return e; }
        }

        [Fact]
        public void DefaultLogGetsEntryWithContextAndInnerException()
        {
            // Nothing in this test creates the logs folder, so the test relies on AddToDefLog
            // creating it.
            string file = Path.Combine(mDir, "logs", "default.log");
            string old = ExceptionLogger.DefaultLogFile;
            ExceptionLogger.DefaultLogFile = file;
            try
            {
                ExceptionLogger.AddToDefLog(Thrown("disk full"), "Saving trace", true);
            }
            finally
            {
                ExceptionLogger.DefaultLogFile = old;
            }
            string text = File.ReadAllText(file);
            Assert.Contains("Saving trace", text);
            Assert.Contains("System.InvalidOperationException: disk full", text);
            Assert.Contains("System.IO.IOException: inner cause", text);
        }

        [Fact]
        public void InstanceLogKeepsOnlyNewestEntries()
        {
            Directory.CreateDirectory(mDir);
            string file = Path.Combine(mDir, "trace.log");
            // Each pass reopens the same file with 2 as the second constructor argument and adds
            // one entry. After three passes the oldest entry, error 0, is gone and two remain.
            for (int i = 0; i < 3; i++)
            {
                ExceptionLogger log = new ExceptionLogger(file, 2);
                log.Open();
                log.Add(Thrown("error " + i));
                log.Close();
            }
            ExceptionLogger reread = new ExceptionLogger(file, 2);
            reread.Open();
            Assert.Equal(2, reread.Count);
            string text = File.ReadAllText(file);
            Assert.DoesNotContain("error 0", text);
            Assert.Contains("error 2", text);
        }
    }
}
