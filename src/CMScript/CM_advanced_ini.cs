/*
 * Runs a small colored-console command shell whose commands are written as Env.Name(). Main starts
 * Runtime_exec, which reads one command per prompt and hands it to the *_System helpers.
 * Run_System also executes .cms script files made of the same commands: the first line gives how
 * many lines follow, and commands that need an argument read it from the next script line instead
 * of prompting. The plugins folder is shared state: Plugin_exec prepares it with wget.exe and a
 * sample script, Env.Use() and Use_System fetch missing plugin scripts into it through wget.exe,
 * and Env.AutoRun() runs scripts from it. Failures are reported through three fixed red messages
 * rather than rethrown.
 */
namespace CMScript
{
    class CM_advanced_ini
    {
        public bool eul_active = false;
        /// <summary>
        /// Entry point that hands control to the prompt loop, which has no return path; the process
        /// ends through Environment.Exit.
        /// </summary>
        public static void Main()
        {
            Runtime_exec();
        }
        /// <summary>
        /// Each of the three error printers writes one fixed message in red and then restores gray,
        /// so later output keeps the default color.
        /// </summary>
        public static void Error001()
        {
            System.Console.ForegroundColor = System.ConsoleColor.Red;
            System.Console.Write("Error of Syntax/CM Script\n");
            System.Console.ForegroundColor = System.ConsoleColor.Gray;
        }
        public static void Error002()
        {
            System.Console.ForegroundColor = System.ConsoleColor.Red;
            System.Console.Write("Unknown Error/CM Script\n");
            System.Console.ForegroundColor = System.ConsoleColor.Gray;
        }
        public static void Error003()
        {
            System.Console.ForegroundColor = System.ConsoleColor.Red;
            System.Console.Write("Load Error/CM Script\n");
            System.Console.ForegroundColor = System.ConsoleColor.Gray;
        }
        /// <summary>
        /// Prompts for a line and echoes it back in yellow. Only the interactive prompt calls it,
        /// because scripts print the argument of Env.Echo() directly.
        /// </summary>
        public static void Echo_System()
        {
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("Write here: ");
            System.Console.ForegroundColor = System.ConsoleColor.Green;
            string Texto = System.Console.ReadLine();
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write(Texto + "\n");
            System.Console.ForegroundColor = System.ConsoleColor.Gray;

        }
        /// <summary>
        /// Prints fixed help text in alternating colors. Scripts can show it too through
        /// Env.Help().
        /// </summary>
        public static void Help_System()
        {


            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("Help CM Script \n Syntax: ");
            System.Console.ForegroundColor = System.ConsoleColor.Green;
            System.Console.Write("Env.<Comand>() , Cms.<Command>()");
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("\nCommands Env() :");
            System.Console.ForegroundColor = System.ConsoleColor.Green;
            System.Console.Write(" Echo , Exit , Clear , Run , RunExt , Sleep , Install , Use");
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("\nIn the cmd version the parameters are going to be ask.");
            System.Console.Write("\nIn case of error must be appeard an advise like this: ");
            System.Console.ForegroundColor = System.ConsoleColor.Red;
            System.Console.Write("<\"Error of Syntax/CM Script\"> or <\"Unknown Error/CM Script\"> or <\"Load Error/CM Script\">");
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("\nLanguaje Script Syntax:");
            System.Console.ForegroundColor = System.ConsoleColor.Green;
            System.Console.Write("\n <Number of lines>\n <Commands>\n <Parameters>\n");
            System.Console.ForegroundColor = System.ConsoleColor.Yellow;
            System.Console.Write("\n<Version 1.3.1 By Jordan Vale>\n");
            System.Console.ForegroundColor = System.ConsoleColor.Gray;
        }
        /// <summary>
        /// Starts whatever path the user types as a process, so the name must include its
        /// extension. Any failure to start, such as a missing file, is reported as the load error.
        /// </summary>
        public static void RunExt_System()
        {
            try
            {
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                System.Console.Write("Especificate the name of file. (file format needed): ");
                System.Console.ForegroundColor = System.ConsoleColor.Green;
                string File = System.Console.ReadLine();
                System.Diagnostics.Process ext = new System.Diagnostics.Process();
                ext.StartInfo.FileName = @File;
                ext.Start();
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
            catch
            {
                Error003();
            }
        }
        /// <summary>
        /// Executes a .cms script, where AutoRun is the file name without its extension. The value
        /// "*" means ask the user; any other value is looked up under plugins/. The loop counts
        /// every line after the header, parameter lines included. Example with the Basics.cms that
        /// Plugin_exec writes (header 4): the first Env.Echo() takes Line from 0 to 1 and its text
        /// line to 2, the second pair takes it to 4, and the loop ends.
        /// </summary>
        public static void Run_System(string AutoRun)
        {
            try
            {

                string File = "*";
                if(AutoRun == "*")
                {
                    System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                    System.Console.Write("Especificate the name of file (file format not needed) (.cms): ");
                    System.Console.ForegroundColor = System.ConsoleColor.Green;
                    File = System.Console.ReadLine();
                }
                else
                {
                    File = "plugins/" + AutoRun;
                }

                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                using System.IO.StreamReader FileRead = new System.IO.StreamReader(@File + ".cms");
                // The header is the number of lines to process and is reparsed with
                // Convert.ToInt16 on each pass. A null header (empty file) parses as 0 and runs
                // nothing. A non-numeric header, or one above 32767, throws and ends in the catch
                // below as a syntax error.
                string LineNum = FileRead.ReadLine();
                string LastAutoRun = null;
                // var_read is the parser mode: 0 expects a command, 1 an external program path, 2
                // echo text, 3 sleep milliseconds, 4 a plugin name, and 5 a script name under
                // plugins/.
                int Line = 0; int var_read = 0;
                while (Line < System.Convert.ToInt16(LineNum))
                {

                    // Once the file runs out, ReadLine gives null, which falls to the default
                    // case. A header larger than the real line count therefore yields one syntax
                    // error per missing line.
                    string var = FileRead.ReadLine();
                    if (var_read == 0)
                        switch (var)
                        {
                            // Ends the whole process at once, without finishing this script or any
                            // script that called it.
                            case "Env.Exit()":
                                Line++;
                                System.Console.ForegroundColor = System.ConsoleColor.Gray;
                                System.Environment.Exit(0);
                                break;
                            case "Env.Clear()":
                                Line++;
                                System.Console.Clear();
                                break;
                            case "Env.Echo()":
                                Line++;
                                var_read = 2;
                                break;
                            case "Env.Help()":
                                Line++;
                                Help_System();
                                break;
                            case "Env.Br()":
                                Line++;
                                System.Console.Write("\n");
                                break;
                            case "Env.RunExt()":
                                Line++;
                                RunExt_System();
                                break;
                            // Env.Run() inside a script still prompts on the console for the file
                            // name. The nested call has its own try/catch, so its failure does not
                            // stop this script.
                            case "Env.Run()":
                                Line++;
                                Run_System("*");
                                break;
                            // Env.AutoRun() takes the script name from the next line instead, and
                            // the nested call resolves it under plugins/.
                            case "Env.AutoRun()":
                                Line++;
                                var_read = 5;
                                break;
                            case "Env.AutoRunExt()":
                                Line++;
                                var_read = 1;
                                break;
                            case "Env.Sleep()":
                                Line++;
                                var_read = 3;
                                break;
                            case "Env.Install()":
                                Line++;
                                Plugin_exec();
                                break;
                            case "Env.Use()":
                                Line++;
                                var_read = 4;
                                break;
                            // Unknown lines are counted and reported, and the script carries on.
                            default:
                                Line++;
                                Error001();
                                break;
                        }
                    // At most one of these parameter blocks runs per iteration, because each
                    // resets var_read to 0 before the later checks. Each block also counts its
                    // parameter line toward the header total.
                    if (var_read == 1)
                    {
                        var = FileRead.ReadLine();
                        var_read = 0;
                        // Starts the program named on the parameter line. A start failure is not
                        // caught here, so it jumps to the outer catch and skips the rest of the
                        // script.
                        System.Diagnostics.Process ext = new System.Diagnostics.Process();
                        ext.StartInfo.FileName = @var;
                        ext.Start();
                        Line++;
                    }
                    if (var_read == 2)
                    {
                        var = FileRead.ReadLine();
                        var_read = 0;
                        System.Console.WriteLine(var);
                        Line++;
                    }
                    if (var_read == 3)
                    {

                        var = FileRead.ReadLine();
                        var_read = 0;
                        // Convert.ToInt16 limits the pause to 32767 ms. Larger or non-numeric
                        // values throw and end the script through the outer catch.
                        System.Threading.Thread.Sleep(System.Convert.ToInt16(var));
                        Line++;
                    }
                    if (var_read == 4)
                    {
                        // Sets up the plugins folder and its copy of wget.exe first whenever that
                        // copy is not there yet.
                        if (System.IO.File.Exists("plugins/wget.exe") == false) { Plugin_exec(); }
                        
                        var = FileRead.ReadLine();
                        var_read = 0;
                        
                        // Downloads only when plugins/<name>.cms is missing. An existing file is
                        // left as it is, and nothing is run in either case.
                        if (System.IO.File.Exists("plugins/" + var + ".cms") == false)
                        {
                            System.Diagnostics.ProcessStartInfo ext = new System.Diagnostics.ProcessStartInfo();
                            ext.FileName = "wget.exe";
                            ext.WorkingDirectory = "plugins";
                            ext.CreateNoWindow = true;
                            ext.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                            System.Console.Write("Downloading " + var + " ");
                            System.Console.ForegroundColor = System.ConsoleColor.Blue;
                            System.Console.Write("[#####]");
                            // The name is URL-escaped with EscapeDataString, and a null name (end
                            // of file) becomes empty.
                            ext.Arguments = "https://plugins.example/CMScript/Plugins/" + System.Uri.EscapeDataString(var ?? "") + ".cms";
                            // Blocks until wget.exe exits, so a later Env.AutoRun() line can find
                            // the file.
                            System.Diagnostics.Process.Start(ext).WaitForExit();
                            System.Console.ForegroundColor = System.ConsoleColor.Green;
                            System.Console.Write(" Done\n");
                            System.Threading.Thread.Sleep(1000);
                            System.Console.ForegroundColor = System.ConsoleColor.Gray;
                        }
                        
                        Line++;

                    }
                    if (var_read == 5)
                    {
                        var = FileRead.ReadLine();
                        var_read = 0;
                        // The recursive call handles its own errors and disposes its own reader,
                        // so this script resumes with its next line afterwards.
                        Run_System(var);
                        LastAutoRun = var;
                        Line++;
                    }

                }

            }


            catch
            {
                // Any exception from reading, parsing or the parameter blocks lands here. The
                // using declaration still disposes the reader, and the rest of the script is
                // skipped.
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.Write("Error of Syntax/CM Script\n");
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
        }
        /// <summary>
        /// Interactive counterpart of Env.Sleep(). It uses the same Int16 parse and gives the same
        /// syntax error on bad input, but it takes the number from the console.
        /// </summary>
        public static void Sleep_System()
        {
            try
            {
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                System.Console.Write("Time of sleep: ");
                System.Console.ForegroundColor = System.ConsoleColor.Green;
                string Time = System.Console.ReadLine();
                System.Threading.Thread.Sleep(System.Convert.ToInt16(Time));
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
            catch
            {
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.Write("Error of Syntax/CM Script\n");
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
        }
        /// <summary>
        /// Prepares the plugins folder in three checks, each printing part of a five-mark progress
        /// bar: create the folder, copy wget.exe from the working directory, and write a sample
        /// Basics.cms. A step is skipped when its result already exists, so repeated runs only redo
        /// missing steps.
        /// </summary>
        public static void Plugin_exec()
        {
            try
            {
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                System.Console.Write("Checking Data ");
                System.Console.ForegroundColor = System.ConsoleColor.Blue;
                System.Console.Write("[");
                if (System.IO.Directory.Exists("plugins") == true)
                {
                    System.Console.Write("##");
                }
                else
                {
                    System.IO.Directory.CreateDirectory("plugins");
                    System.Console.Write("##");
                }
                if (System.IO.File.Exists("plugins/wget.exe") == true) { System.Console.Write("##"); }
                else
                {
                    // File.Copy throws if wget.exe is absent from the working directory. The catch
                    // then closes the bracket and prints the unknown error, and on a first install
                    // Basics.cms is not written.
                    System.IO.File.Copy("wget.exe", "plugins/wget.exe");
                    System.Console.Write("##");
                }
                if (System.IO.File.Exists("plugins/Basics.cms"))
                {
                    System.Console.Write("#]");
                }
                else
                {
                    System.IO.StreamWriter CreatePlugin = new System.IO.StreamWriter("plugins/Basics.cms");
                    // Sample script in the header-then-lines format: a count of 4, then two
                    // Env.Echo() commands, each followed by its text line.
                    CreatePlugin.Write("4\nEnv.Echo()\nCorrect Install\nEnv.Echo()\nThis file isnt a plugin");
                    CreatePlugin.Close();
                    System.Console.Write("#]");
                }

                
                System.Console.ForegroundColor = System.ConsoleColor.Green;
                System.Console.Write(" Done \n");
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                
            }
            catch
            {
                System.Console.Write("]\n");
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.Write("Unknown Error/CM Script\n");
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
        }
        /// <summary>
        /// Interactive form of Env.Use(). It reports an existing plugins/&lt;name&gt;.cms, or
        /// otherwise downloads the file through wget.exe run inside plugins/ and waits for it to
        /// finish. It does not call Plugin_exec, so plugins/ must already exist, for example after
        /// Env.Install().
        /// </summary>
        public static void Use_System ()
        {
            try
            {
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                System.Console.Write("Write the library to check/use (format not needed) (.cms)\n");
                System.Console.ForegroundColor = System.ConsoleColor.Green;
                string LibName = System.Console.ReadLine();
                if(System.IO.File.Exists("plugins/" + LibName + ".cms") == true)
                {
                    System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                    System.Console.Write("Checking " + LibName);
                    System.Console.ForegroundColor = System.ConsoleColor.Blue;
                    System.Console.Write("[#####]");

                }
                else
                {
                    System.Diagnostics.ProcessStartInfo ext = new System.Diagnostics.ProcessStartInfo();
                    ext.FileName = "wget.exe";
                    ext.WorkingDirectory = "plugins";
                    ext.CreateNoWindow = true;
                    ext.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                    System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                    System.Console.Write("Downloading " + LibName);
                    System.Console.ForegroundColor = System.ConsoleColor.Blue;
                    System.Console.Write("[#####]");
                    ext.Arguments = "https://plugins.example/CMScript/Plugins/" + System.Uri.EscapeDataString(LibName ?? "") + ".cms";
                    System.Diagnostics.Process.Start(ext).WaitForExit();
                }
                System.Console.ForegroundColor = System.ConsoleColor.Green;
                System.Console.Write(" Done\n");
                System.Console.ForegroundColor = System.ConsoleColor.Yellow;

            }
            catch
            {
                System.Console.ForegroundColor = System.ConsoleColor.Red;
                System.Console.Write("Error of Syntax/CM Script\n");
                System.Console.ForegroundColor = System.ConsoleColor.Gray;
            }
        }
        /// <summary>
        /// Prompt loop that reads one line per pass and matches it exactly, case and spacing
        /// included, against the command names. Br, AutoRun and AutoRunExt exist only in scripts
        /// and fall to the default syntax error here.
        /// </summary>
        public static void Runtime_exec()
        {
            string ExecCmd = "*"; 
            
            while (true)
            {

                
                {
                    System.Console.ForegroundColor = System.ConsoleColor.Yellow;
                    System.Console.Write("usr/@:");
                    System.Console.ForegroundColor = System.ConsoleColor.Gray;
                    ExecCmd = System.Console.ReadLine();

                } 

                {
                    switch (ExecCmd)
                    {
                        // ReadLine returns null when input ends. Treating that like Env.Exit()
                        // stops the loop; otherwise null would reach the default case and print
                        // errors endlessly.
                        case null:
                        case "Env.Exit()":
                            System.Console.ForegroundColor = System.ConsoleColor.Gray;
                            System.Environment.Exit(0);
                            break;
                        case "Env.Clear()":
                            System.Console.Clear();
                            break;
                        case "Env.Echo()":
                            Echo_System();
                            break;
                        case "Env.Help()":
                            Help_System();
                            break;
                        case "Env.RunExt()":
                            RunExt_System();
                            break;
                        case "Env.Run()":
                            Run_System("*");
                            break;
                        case "Env.Sleep()":
                            Sleep_System();
                            break;
                        case "Env.Install()":
                            Plugin_exec();
                            break;
                        case "Env.Use()":
                            Use_System();
                            break;
                        default:
                            Error001();
                            break;
                    }
                }
            }
        }
    }
}
