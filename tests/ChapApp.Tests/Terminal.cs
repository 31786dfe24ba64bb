using System;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

//Every test uses TCP port 7779, so they run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChapAppF.Tests
{
    //The program started under a pseudo-terminal (script from util-linux), as a user starts it
    sealed class Terminal : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        public Terminal()
        {
            // -f flushes every write so WaitFor sees it at once; the typescript goes to /dev/null
            var start = new ProcessStartInfo("script", new[] { "-qfc", "dotnet ChapApp.dll", "/dev/null" })
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // A dumb terminal keeps control sequences in the captured screen text to a minimum
            start.Environment["TERM"] = "dumb";
            process = Process.Start(start);
            // Drained continuously so the program never stalls on a full pipe; ends when Read
            // returns 0
            Task.Run(() =>
            {
                var chars = new char[4096];
                int count;
                while ((count = process.StandardOutput.Read(chars, 0, chars.Length)) > 0)
                {
                    lock (output) output.Append(chars, 0, count);
                }
            });
        }

        //Answers the first prompt: Enter starts the server, any other key a client
        public void Choose(string key)
        {
            WaitFor("Press Any other key to set up Client");
            Type(key);
        }

        //Screen text so far, lines ending in "\n"
        public string Output
        {
            // The pseudo-terminal ends lines with "\r\n" and echoes typed "\r"; dropping "\r" lets
            // tests match on "\n" alone
            get { lock (output) return output.ToString().Replace("\r", ""); }
        }

        public void Type(string keys)
        {
            process.StandardInput.Write(keys);
            process.StandardInput.Flush();
        }

        public void WaitFor(string text)
        {
            var deadline = DateTime.Now.AddSeconds(20);
            while (!Output.Contains(text) && DateTime.Now < deadline)
            {
                Thread.Sleep(50);
            }
            // Rechecked, so text arriving right at the deadline still passes
            Assert.True(Output.Contains(text), "Waited for: " + text + "\nScreen:\n" + Output);
        }

        //The server stops listening after each message and then starts again:
        //a connection in between is lost, so wait a moment, then until port 7779 listens
        public static void WaitForServer()
        {
            var deadline = DateTime.Now.AddSeconds(20);
            do
            {
                Thread.Sleep(100);
            } while (!IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(e => e.Port == 7779) && DateTime.Now < deadline);
        }

        public void Dispose()
        {
            // Killing the whole tree also stops dotnet under script, which could otherwise keep
            // running and hold port 7779
            process.Kill(true);
            process.WaitForExit();
        }
    }
}
