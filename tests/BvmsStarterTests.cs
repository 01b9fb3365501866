namespace BvmsDesktop.Tests
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using Xunit;

    /// <summary>
    /// Starts programs through <see cref="BvmsStarter"/> as MainWindow creates it. On Linux the
    /// program folders are empty, so the launcher's file names are relative names with backslashes
    /// in them, looked up in the current directory: the stand-in from stubs/ is copied there under
    /// those names. The tests share the current directory, so they stay in this one class and run
    /// one after another.
    /// </summary>
    public sealed class BvmsStarterTests : IDisposable
    {
        #region fields
        private const string BinDirectory = @"\Ixdalin\Vms\bin";
        private const string ConfigClient = BinDirectory + @"\ConfigClient.exe";
        private const string Browser = @"C:\Program Files (x86)\Microsoft\Edge\Application\msedge.exe";
        private readonly string previousDirectory = Directory.GetCurrentDirectory();
        private readonly string root = Directory.CreateTempSubdirectory("bvms").FullName;
        private readonly string log;
        #endregion

        public BvmsStarterTests()
        {
            log = Path.Combine(root, "started.log");
            Environment.SetEnvironmentVariable("STUB_LOG", log);
            Directory.SetCurrentDirectory(root);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDirectory);
            Directory.Delete(root, true);
        }

        #region tests
        [Fact]
        public void OpensThePageAtStartWhenAsked()
        {
            Install(Browser);

            using (new BvmsStarter(true))
            {
                string[] started = WaitForLog(1).Single();
                Assert.Equal(Browser, started[0]);
                Assert.Equal("https://localhost:44312", started[1]);
            }
        }

        [Fact]
        public void StartsTheConfigClientInTheBinFolderAndAgainAfterItExited()
        {
            Install(Browser, ConfigClient, BinDirectory + @"\ConfigWizard.exe", BinDirectory + @"\OperatorClient.Supervisor.exe");

            using (var starter = new BvmsStarter())
            {
                Assert.True(starter.StartConfigClient());
                string[] first = WaitForLog(1)[0];
                Assert.Equal(Path.Combine(root, BinDirectory), first[2]);
                WaitForExit(int.Parse(first[3]));

                Assert.True(starter.StartConfigClient());
                WaitForExit(int.Parse(WaitForLog(2)[1][3]));

                // Without the autostart flag the page is not opened: only the two client starts.
                string[][] started = WaitForLog(2);
                Assert.Equal(new[] { ConfigClient, ConfigClient }, started.Select(line => line[0]));
                Assert.NotEqual(started[0][3], started[1][3]);
            }
        }

        [Fact]
        public void FailedStartReturnsFalseAgainInsteadOfThrowing()
        {
            // Nothing is installed: the autostart fails without a word, and so does every click.
            using (var starter = new BvmsStarter(true))
            {
                Assert.False(starter.StartDipSwCenter());
                Assert.False(starter.StartDipSwCenter());
            }
        }
        #endregion

        #region helpers
        /// <summary>
        /// Copies the stand-in, executable as git keeps it, into the current directory under each
        /// name, with the bin folder that the configuration client runs in.
        /// </summary>
        private void Install(params string[] names)
        {
            Directory.CreateDirectory(Path.Combine(root, BinDirectory));
            foreach (string name in names)
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, "client-standin.sh"), Path.Combine(root, name));
            }
        }

        /// <summary>
        /// Waits until the stand-ins have written the given number of lines, and returns every
        /// whole line split into name, arguments, working directory and process id.
        /// </summary>
        private string[][] WaitForLog(int count)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                string[] lines = File.Exists(log) ? File.ReadAllText(log).Split('\n').SkipLast(1).ToArray() : new string[0];
                if (lines.Length >= count || clock.Elapsed > TimeSpan.FromSeconds(10))
                {
                    Assert.True(lines.Length >= count, $"{lines.Length} of {count} starts were logged");
                    return lines.Select(line => line.Split('|')).ToArray();
                }

                Thread.Sleep(50);
            }
        }

        private static void WaitForExit(int processId)
        {
            try
            {
                using (Process process = Process.GetProcessById(processId))
                {
                    process.WaitForExit();
                }
            }
            catch (ArgumentException)
            {
                // It has already exited.
            }
        }
        #endregion
    }
}
