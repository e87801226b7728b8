/*
 * Checks CCommandManager against a port that records commands but never answers. CommandTimedOut
 * must fire about one TimeOut after a send, and the unanswered command must then be dropped so the
 * next one is sent. SilentPort stamps each send with its Stopwatch time, and the first time-out
 * handler compares that stamp with the time it fired.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Jalvinor.CF.Communications;
using Xunit;

namespace Jalvinor.Tests.P031
{
    public class CommandManagerTests
    {
        // An instrument that takes commands and never answers.
        private class SilentPort : ICommunicationsInterface
        {
            public readonly List<string> Sent = new List<string>();
            public readonly Stopwatch Clock = Stopwatch.StartNew();
            /// <summary>
            /// Clock time in milliseconds of the latest send; it is written under the Sent lock.
            /// </summary>
            public long SentAt;
            /// <summary>
            /// Handlers are never stored, so no reply can reach the manager.
            /// </summary>
            public event NewMessageReceivedHandler NewMessageReceived { add { } remove { } }
            public void Open() { }
            public void Close() { }
            public void SendCommand(string CommandWithArgs)
            {
                lock (Sent) { Sent.Add(CommandWithArgs); SentAt = Clock.ElapsedMilliseconds; }
            }
            public bool DataPending { get { return false; } }
            public bool Opened { get { return true; } }
            public bool IgnoreInBuffer { get; set; }
            public bool Connected { get { return true; } }
        }

        [Fact]
        public void UnansweredCommandTimesOutAfterTheTimeOutAndTheQueueMovesOn()
        {
            SilentPort port = new SilentPort();
            CCommandManager manager = new CCommandManager(port);
            manager.TimeOut = 1000;
            long timedOutAt = -1, sentAt = -1;
            List<string> gaveUp = new List<string>();
            // Only the first time-out is recorded, paired with the latest send time at that
            // moment.
            manager.CommandTimedOut += (s, c) => { if (timedOutAt < 0) { timedOutAt = port.Clock.ElapsedMilliseconds; sentAt = port.SentAt; } };
            manager.CommandResendTimeOut += (s, c) => gaveUp.Add(c.CommandString);
            manager.Start();
            try
            {
                // sent while the time-out thread sleeps: it still gets its whole time-out
                Thread.Sleep(600);
                manager.AddCommandToQueue(new CCommand("A"));
                manager.AddCommandToQueue(new CCommand("B"));
                // Waits at most 50 × 100 ms = 5 s for both commands to go out.
                for (int i = 0; i < 50 && port.Sent.Count < 2; i++)
                    Thread.Sleep(100);

                Assert.Equal(new[] { "A", "B" }, port.Sent.ToArray());
                // The 1000 ms TimeOut is checked within 900 ms to 3 s, which leaves room for
                // thread scheduling.
                Assert.InRange(timedOutAt - sentAt, 900, 3000);
                // A's one send is used up: it leaves the queue and B goes out
                Assert.Equal(new[] { "A" }, gaveUp.ToArray());
            }
            finally
            {
                // Close runs in finally, so the manager is shut down even when an assertion fails.
                manager.Close();
            }
        }
    }
}
