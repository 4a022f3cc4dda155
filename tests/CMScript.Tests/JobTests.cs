/*
 * Drives the CMScript program end to end through ProgramRun. Each test writes files into a fresh
 * working folder, feeds a whole session of commands as standard input, and checks the printed text
 * and the exit code. PromptTests cover commands typed at the usr/@: prompt. ScriptTests cover .cms
 * scripts, whose first line gives how many lines follow. PluginTests cover Install and Use, which
 * need wget.exe in the folder and read from the plugin-server folder under stubs. Typed input is
 * not printed back, so a prompt and the output after it run together on one line, and the expected
 * strings rely on that.
 */
namespace CMScript.Tests
{
    public class PromptTests
    {
        [Xunit.Fact]
        public void Help_PrintsSyntaxCommandsAndScriptForm()
        {
            string Output = new ProgramRun().Run("Env.Help()\nEnv.Exit()\n").Output;
            Xunit.Assert.Contains("Commands Env() : Echo , Exit , Clear , Run , RunExt , Sleep , Install , Use", Output);
            // The script form lists the line count, the commands and their parameters one per
            // line, the same shape the .cms files in ScriptTests use.
            Xunit.Assert.Contains(" <Number of lines>\n <Commands>\n <Parameters>", Output);
        }
        [Xunit.Fact]
        public void Echo_WritesTheLineBack()
        {
            // The echo prompt and the echoed text share one line because the typed input itself is
            // never printed.
            Xunit.Assert.Contains("Write here: hello there\n", new ProgramRun().Run("Env.Echo()\nhello there\nEnv.Exit()\n").Output);
        }
        [Xunit.Fact]
        public void Clear_IsACommand()
        {
            // Passes as long as Env.Clear() is accepted; its effect on the screen is not checked.
            Xunit.Assert.DoesNotContain(ProgramRun.SyntaxError, new ProgramRun().Run("Env.Clear()\nEnv.Exit()\n").Output);
        }
        [Xunit.Fact]
        public void Sleep_TakesANumberAndRejectsText()
        {
            string Output = new ProgramRun().Run("Env.Sleep()\n50\nEnv.Sleep()\nabc\nEnv.Exit()\n").Output;
            // Traced: the first Sleep reads 50 and prints nothing after its prompt, so the next
            // usr/@: follows at once. The second reads abc and prints the syntax error on its own
            // line, and then the prompt for Exit comes.
            Xunit.Assert.Contains("Time of sleep: usr/@:Time of sleep: " + ProgramRun.SyntaxError + "\nusr/@:", Output);
        }
        [Xunit.Fact]
        public void RunExt_StartsTheProgramOrSaysLoadError()
        {
            ProgramRun Run = new ProgramRun();
            // Write makes the file executable and returns its full path, and that path is the
            // program name RunExt is given.
            string Program = Run.Write("make.sh", "#!/bin/sh\necho made > made.txt\n");
            Run.Run("Env.RunExt()\n" + Program + "\nEnv.RunExt()\nno-such-program\nEnv.Exit()\n");
            // The script writes made.txt relative to its current directory, so finding it in
            // Folder shows the program was started there.
            Xunit.Assert.Equal("made\n", Run.Read("made.txt"));
            Xunit.Assert.Contains("Load Error/CM Script", Run.Output);
        }
        [Xunit.Fact]
        public void Exit_EndsWithCodeZeroAndUnknownCommandsAreSyntaxErrors()
        {
            // Lines after Env.Exit() are never read. The exact output holds only the prompt and
            // error for Env.Nothing() and the prompt at which Exit was typed.
            ProgramRun Run = new ProgramRun().Run("Env.Nothing()\nEnv.Exit()\nEnv.Echo()\nnot reached\n");
            Xunit.Assert.Equal(0, Run.ExitCode);
            Xunit.Assert.Equal("usr/@:" + ProgramRun.SyntaxError + "\nusr/@:", Run.Output);
            // Closing standard input without any Exit also ends the program with code 0.
            Xunit.Assert.Equal(0, new ProgramRun().Run("Env.Echo()\nno exit\n").ExitCode);
        }
    }

    public class ScriptTests
    {
        [Xunit.Fact]
        public void Run_RunsTheScriptInOrderAndGoesOnAfterAnUnknownLine()
        {
            ProgramRun Run = new ProgramRun();
            // The leading 8 counts the script lines that follow, and Env.Sleep() takes its 10 from
            // the next script line rather than from the prompt.
            Run.Write("first.cms", "8\nEnv.Echo()\none\nEnv.Br()\nEnv.Nothing()\nEnv.Sleep()\n10\nEnv.Echo()\ntwo\n");
            Run.Run("Env.Run()\nfirst\nEnv.Exit()\n");
            // Expected: the Run prompt ending in (.cms): is followed directly by one, with no
            // Write here: prefix. Env.Br() adds an empty line, Env.Nothing() gives a syntax error,
            // and the script goes on to print two before the prompt returns.
            Xunit.Assert.Contains("(.cms): one\n\n" + ProgramRun.SyntaxError + "\ntwo\nusr/@:", Run.Output);
        }
        [Xunit.Fact]
        public void Run_MissingScriptOrCountIsASyntaxError()
        {
            ProgramRun Run = new ProgramRun();
            Run.Write("nocount.cms", "Env.Echo()\nnot run\n");
            Run.Run("Env.Run()\nmissing\nEnv.Run()\nnocount\nEnv.Exit()\n");
            // Splitting on the error text yields one more piece than there are errors. This
            // asserts exactly two: one for the missing file and one for the file whose first line
            // is not a count.
            Xunit.Assert.Equal(2, Run.Output.Split(ProgramRun.SyntaxError).Length - 1);
            Xunit.Assert.DoesNotContain("not run", Run.Output);
        }
        [Xunit.Fact]
        public void Exit_InAScriptEndsTheProgram()
        {
            ProgramRun Run = new ProgramRun();
            Run.Write("stop.cms", "3\nEnv.Exit()\nEnv.Echo()\nafter exit\n");
            // Script names are typed without the .cms extension.
            Run.Run("Env.Run()\nstop\nEnv.Echo()\nat the prompt\n");
            Xunit.Assert.Equal(0, Run.ExitCode);
            Xunit.Assert.DoesNotContain("after exit", Run.Output);
            Xunit.Assert.DoesNotContain("at the prompt", Run.Output);
        }
        [Xunit.Fact]
        public void AutoRun_RunsTheScriptInPlugins()
        {
            ProgramRun Run = new ProgramRun();
            // AutoRun looks the name up under plugins, so inner.cms is placed there rather than
            // beside outer.cms.
            Run.Write("plugins/inner.cms", "2\nEnv.Echo()\nfrom the plugin\n");
            Run.Write("outer.cms", "2\nEnv.AutoRun()\ninner\n");
            Xunit.Assert.Contains("from the plugin\n", Run.Run("Env.Run()\nouter\nEnv.Exit()\n").Output);
        }
        [Xunit.Fact]
        public void AutoRunExt_StartsTheProgram()
        {
            ProgramRun Run = new ProgramRun();
            string Program = Run.Write("make.sh", "#!/bin/sh\necho made > made.txt\n");
            // The full path of make.sh becomes the script line after Env.AutoRunExt().
            Run.Write("outer.cms", "2\nEnv.AutoRunExt()\n" + Program + "\n");
            Run.Run("Env.Run()\nouter\nEnv.Exit()\n");
            Xunit.Assert.Equal("made\n", Run.Read("made.txt"));
        }
    }

    public class PluginTests
    {
        [Xunit.Fact]
        public void Install_WritesBasicsThatRuns()
        {
            // WithWget puts wget.exe in the working folder, which Install needs; the next test
            // shows the error without it.
            ProgramRun Run = new ProgramRun().WithWget();
            Run.Write("basics.cms", "2\nEnv.AutoRun()\nBasics\n");
            Run.Run("Env.Install()\nEnv.Run()\nbasics\nEnv.Exit()\n");
            // After Install, wget.exe is expected inside plugins.
            Xunit.Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Run.Folder, "plugins/wget.exe")));
            Xunit.Assert.Contains("Correct Install\nThis file isnt a plugin\n", Run.Output);
        }
        [Xunit.Fact]
        public void Install_WithoutWgetIsAnUnknownError()
        {
            ProgramRun Run = new ProgramRun().Run("Env.Install()\nEnv.Exit()\n");
            Xunit.Assert.Contains("Unknown Error/CM Script", Run.Output);
            // A failed Install leaves no Basics.cms behind.
            Xunit.Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Run.Folder, "plugins/Basics.cms")));
        }
        [Xunit.Fact]
        public void Use_DownloadsAServedPluginAndChecksAnInstalledOne()
        {
            // Env.Run() takes plugins/Hello, a path relative to the working folder, to run the
            // downloaded file, and Use on the already installed Basics prints a check message.
            ProgramRun Run = new ProgramRun().WithWget().Run("Env.Install()\nEnv.Use()\nHello\nEnv.Run()\nplugins/Hello\nEnv.Use()\nBasics\nEnv.Exit()\n");
            Xunit.Assert.Contains("Hello from the plugin server\n", Run.Output);
            Xunit.Assert.Contains("Checking Basics", Run.Output);
            // The downloaded copy must match the served file exactly.
            Xunit.Assert.Equal(System.IO.File.ReadAllText(System.IO.Path.Combine(ProgramRun.Stubs(), "plugin-server/CMScript/Plugins/Hello.cms")), Run.Read("plugins/Hello.cms"));
        }
        [Xunit.Fact]
        public void Use_InAScriptInstallsDownloadsAndAutoRunsThePlugin()
        {
            ProgramRun Run = new ProgramRun().WithWget();
            // No Install precedes this script, so Use has to install before it downloads; the
            // count 4 covers the two command and parameter pairs.
            Run.Write("fetch.cms", "4\nEnv.Use()\nHello\nEnv.AutoRun()\nHello\n");
            Xunit.Assert.Contains("Hello from the plugin server\n", Run.Run("Env.Run()\nfetch\nEnv.Exit()\n").Output);
        }
    }
}
