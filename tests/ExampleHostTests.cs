/*
 * Starts the example host with state names as arguments and checks its exit code and printed text,
 * first from its own build folder and then from a temporary copy without AsAlexaStateLed.dll.
 * RunExample gives both tests the exit code and the whole standard output.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace AsAlexaStateHandler.Tests
{
    /// <summary>
    /// Runs the built example host as a child process: the LED stand-in prints from native code.
    /// </summary>
    public class ExampleHostTests
    {
        /// <summary>
        /// Only the /tests/bin/ segment changes, so the example must be built with the same
        /// configuration and target framework.
        /// </summary>
        static readonly string ExampleDir = System.AppContext.BaseDirectory.Replace("/tests/bin/", "/example/bin/");

        static (int, string) RunExample(string dir, params string[] states)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
            start.ArgumentList.Add(Path.Combine(dir, "Example.dll"));
            foreach (string state in states)
            {
                start.ArgumentList.Add(state);
            }
            using (Process process = Process.Start(start))
            {
                // Reading to the end before waiting keeps a full output pipe from stalling the
                // child while this process waits for it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return (process.ExitCode, output);
            }
        }

        [Fact]
        public void StatesReachTheLedBetweenInitializationAndUninitialization()
        {
            (int exitCode, string output) = RunExample(ExampleDir, "Speaking", "Listening");

            Assert.Equal(0, exitCode);
            // Speaking and Listening are 3 and 1 in AlexaState, printed in argument order.
            Assert.Equal("LED initialized\nLED state 3\nLED state 1\nLED uninitialized\n", output);
        }

        [Fact]
        public void WithoutTheLedLibraryStatesAreIgnored()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            foreach (string file in Directory.GetFiles(ExampleDir))
            {
                if (Path.GetFileName(file) != "AsAlexaStateLed.dll")
                {
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                }
            }

            (int exitCode, string output) = RunExample(dir, "Speaking", "Listening");

            // Deleting before the asserts means a failed assert leaves no temporary folder behind.
            Directory.Delete(dir, true);
            Assert.Equal(0, exitCode);
            Assert.Equal("", output);
        }
    }
}
