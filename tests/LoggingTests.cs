/*
 * Checks where engine logging ends up after Boot: Unity Debug calls must reach both a log file
 * under the data path and the console, and an existing log file is kept and extended. The first
 * test swaps Console.Out and Console.Error for string writers and restores them in a finally block
 * before reading the file. The second test writes a previous session's log before booting. The
 * third test uses Log directly, with a timestamp formatter fed by a counting clock, and counts its
 * update events.
 */
using System;
using System.IO;
using Norvonor.Logging;
using Norvonor.LPEngine.Utilities;
using UnityEngine;
using Xunit;

namespace Norvonor.LPEngine.Tests
{
    public class LoggingTests : World
    {
        /// <summary>
        /// The path is rebuilt from DataPath on each read, so it follows whatever data path the
        /// World sets up.
        /// </summary>
        private string LogFile => Path.Combine(DataPath, "logs", "wobj_log.txt");

        [Fact]
        public void DebugLinesReachTheLogFileAndTheConsole()
        {
            Boot();
            var console = new StringWriter();
            var errors = new StringWriter();
            // The real streams are saved first so the finally block can put them back even if a
            // logging call throws; otherwise later tests would write into these writers.
            var (stdout, stderr) = (Console.Out, Console.Error);
            Console.SetOut(console);
            Console.SetError(errors);
            try
            {
                Debug.Log("the road is long");
                Debug.LogWarningFormat("{0} km to go", 12);
                // The assertions expect this call to pass because its second argument carries
                // "*print", the next call with plain "step" to be dropped, and the third to pass
                // because its tag is named as the third argument.
                LoggingHelper.LogConditional("shown", "step *print");
                LoggingHelper.LogConditional("hidden", "step");
                LoggingHelper.LogConditional("shown too", "step #dbg", "#dbg");
                Debug.LogException(new InvalidOperationException("boom"));
            }
            finally
            {
                Console.SetOut(stdout);
                Console.SetError(stderr);
            }

            var lines = File.ReadAllLines(LogFile);
            // Two lines come before the header, which is expected to start with the session date,
            // so lines[2] is checked rather than the first line.
            Assert.StartsWith("NEW LOG - " + DateTime.Now.ToString("yyyy-MM-dd"), lines[2]);
            Assert.Equal(new[] { "the road is long", "12 km to go", "shown", "shown too", "System.InvalidOperationException: boom" }, lines[^5..]);
            // Only Log-level lines reach standard output; the warning and the exception are
            // expected on the error writer instead.
            Assert.Equal("the road is long\nshown\nshown too\n", console.ToString());
            Assert.StartsWith("12 km to go\nSystem.InvalidOperationException: boom", errors.ToString());
        }

        [Fact]
        public void ANewGameAppendsToTheLogOfTheLastOne()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
            File.WriteAllText(LogFile, "last session\n");
            Boot();
            Debug.Log("this session");
            var log = File.ReadAllText(LogFile);
            // The old content stays first and is followed by a line of dashes, so the new session
            // is appended rather than overwriting the file.
            Assert.StartsWith("last session\n-----", log);
            Assert.Single(log.Split("NEW LOG"), part => part.Contains("this session"));
            Assert.EndsWith("this session\n", log);
        }

        [Fact]
        public void LogFormatsEachLineAndTellsItsListener()
        {
            var stamps = new Log(new TimeStampLogFormatter(new Clock()));
            var updates = 0;
            stamps.OnLogUpdated += _ => updates++;
            stamps.AppendLine("start");
            stamps.AppendLine("stop");
            Assert.Equal("[00:01] - start\n[00:02] - stop\n", stamps.GetLog());
            stamps.Clear();
            Assert.Equal("", stamps.GetLog());
            // Two appends and one Clear make three updates, so Clear raises the event as well.
            Assert.Equal(3, updates);

            var plain = new Log(new LogFormatter());
            plain.AppendLine("as is");
            Assert.Equal("as is\n", plain.GetLog());
        }

        private class Clock : ITimeProvider
        {
            private int _ticks;

            /// <summary>
            /// Pre-increment makes the first stamp "00:01", and the "00" format pads the count to
            /// two digits.
            /// </summary>
            public string GetTimeStamp() => $"00:{++_ticks:00}";
        }
    }
}
