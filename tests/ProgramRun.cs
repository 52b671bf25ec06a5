using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Starts a built program as a user would (mono for the net48 parts, dotnet for the net10.0
    /// stand-ins) and collects what it prints.
    /// </summary>
    public sealed class ProgramRun : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public ProgramRun(string fileName, string arguments, string workingDirectory = null)
        {
            process = new Process
            {
                StartInfo = new ProcessStartInfo(fileName, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    WorkingDirectory = workingDirectory ?? Environment.CurrentDirectory,
                },
            };
            // The SMTP stand-in's own OpenSSL settings, read from its folder.
            if (File.Exists(Path.Combine(process.StartInfo.WorkingDirectory, "openssl.cnf")))
                process.StartInfo.EnvironmentVariables["OPENSSL_CONF"] = "openssl.cnf";
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public static string Built(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        public static ProgramRun Mono(string exe, string arguments = "")
        {
            return new ProgramRun("mono", "\"" + Built(exe) + "\" " + arguments);
        }

        /// <summary>The stand-ins are built by their own projects and run in their folders.</summary>
        public static ProgramRun Stub(string project, string arguments)
        {
            var root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
            var dll = Directory.GetFiles(Path.Combine(root, "stubs", project, "bin"), project + ".dll", SearchOption.AllDirectories).First();
            return new ProgramRun("dotnet", "\"" + dll + "\" " + arguments, Path.Combine(root, "stubs", project));
        }

        public string Output { get { lock (output) return output.ToString(); } }

        public bool WaitFor(string text, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            while (!Output.Contains(text) && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(50);
            return Output.Contains(text);
        }

        /// <summary>
        /// Mono's GetActiveTcpListeners lists sockets in every state, so a closed connection of an
        /// earlier test could pass for the listener: only a socket in the Listen state counts.
        /// </summary>
        public static void WaitForListener(int port)
        {
            var watch = Stopwatch.StartNew();
            while (!IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                    .Any(c => c.State == TcpState.Listen && c.LocalEndPoint.Port == port)
                && watch.ElapsedMilliseconds < 20000)
                Thread.Sleep(50);
        }

        /// <summary>Closes standard input, which lets a waiting Console.ReadKey return.</summary>
        public string Finish(int milliseconds = 20000)
        {
            process.StandardInput.Close();
            // After a timed wait that saw the exit, the untimed one waits for the output to drain.
            if (process.WaitForExit(milliseconds))
                process.WaitForExit();
            return Output;
        }

        public void Dispose()
        {
            if (!process.HasExited)
                process.Kill();
            // Its ports are free again once it has exited.
            process.WaitForExit();
            process.Dispose();
        }
    }
}
