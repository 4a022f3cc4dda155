/*
 * Launches CMScript.dll through dotnet, one session per call to Run. Each ProgramRun owns a new
 * temporary folder, which serves as the working directory and as the base that Write and Read
 * resolve names against. Tests chain Write and WithWget to set the folder up, then call Run, which
 * feeds the input, waits, and stores Output and ExitCode for the asserts. Stubs() finds the stubs
 * folder that supplies wget.exe and the plugin server.
 */
namespace CMScript.Tests
{
    // Runs CMScript.dll as its users do: in a working folder, the commands on its standard input.
    internal class ProgramRun
    {
        public const string SyntaxError = "Error of Syntax/CM Script";
        /// <summary>
        /// A new folder per instance keeps tests from seeing each other's files; it is not deleted
        /// afterwards.
        /// </summary>
        public string Folder = System.IO.Directory.CreateTempSubdirectory("cmscript").FullName;
        public string Output;
        public int ExitCode;

        public static string Stubs()
        {
            string Dir = System.AppContext.BaseDirectory;
            while (System.IO.Directory.Exists(System.IO.Path.Combine(Dir, "stubs")) == false)
            {
                // BaseDirectory ends in a slash, and GetDirectoryName of a path with a trailing
                // slash returns that same folder, so the trim is what makes each pass climb one
                // level.
                Dir = System.IO.Path.GetDirectoryName(Dir.TrimEnd('/'));
            }
            return System.IO.Path.Combine(Dir, "stubs");
        }
        public string Write(string Name, string Text)
        {
            string Path = System.IO.Path.Combine(Folder, Name);
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            System.IO.File.WriteAllText(Path, Text);
            // Owner read, write and execute let the written shell scripts be started as programs;
            // this call works only on Unix-like systems.
            System.IO.File.SetUnixFileMode(Path, System.IO.UnixFileMode.UserRead | System.IO.UnixFileMode.UserWrite | System.IO.UnixFileMode.UserExecute);
            return Path;
        }
        public string Read(string Name)
        {
            return System.IO.File.ReadAllText(System.IO.Path.Combine(Folder, Name));
        }
        // The stand-in wget.exe, slowed to a download that outlasts the program's one-second pause.
        public ProgramRun WithWget()
        {
            // exec hands the process over to wget.exe in the stubs folder, so its arguments and
            // exit status pass through unchanged.
            Write("wget.exe", "#!/bin/sh\nsleep 2\nexec '" + System.IO.Path.Combine(Stubs(), "wget.exe") + "' \"$@\"\n");
            return this;
        }
        public ProgramRun Run(string Input)
        {
            System.Diagnostics.ProcessStartInfo Start = new System.Diagnostics.ProcessStartInfo("dotnet");
            Start.ArgumentList.Add(System.IO.Path.Combine(System.AppContext.BaseDirectory, "CMScript.dll"));
            Start.WorkingDirectory = Folder;
            Start.RedirectStandardInput = true;
            Start.RedirectStandardOutput = true;
            // Tells the program which folder to serve plugins from.
            Start.Environment["PLUGIN_SERVER_DIR"] = System.IO.Path.Combine(Stubs(), "plugin-server");
            System.Diagnostics.Process Program = System.Diagnostics.Process.Start(Start);
            // Reading starts before the input is written, so the child cannot block on a full
            // output pipe while this thread is still writing.
            System.Threading.Tasks.Task<string> Read = Program.StandardOutput.ReadToEndAsync();
            Program.StandardInput.Write(Input);
            // Closing input gives the end of input that a session without Env.Exit() stops on.
            Program.StandardInput.Close();
            // Waiting on the read as well makes sure all output has been collected, and the
            // 30-second limits bound a run that hangs.
            if (Program.WaitForExit(30000) == false || Read.Wait(30000) == false)
            {
                // Kill(true) also ends child processes, such as a started script or wget.
                Program.Kill(true);
                Xunit.Assert.Fail("CMScript did not end in time");
            }
            Output = Read.Result;
            ExitCode = Program.ExitCode;
            return this;
        }
    }
}
