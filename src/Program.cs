/*
 * Compiles a C or C++ source file with gcc or g++ into the given directory and, if the compiler
 * exits with 0, runs the built program. Main picks the compiler from the first argument, and
 * function_exec starts each process, echoes its standard output and returns its exit code. Failure
 * messages go through ConsWriteLine in dark red.
 */
using System;
using System.Diagnostics;

namespace gcccmp
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            // With fewer than four arguments, it prints usage and waits for Enter, so nothing is
            // compiled.
            if (args.Length < 4)
            {
                Console.WriteLine(@"How to use: gcccmp <build type c/cpp> <file> <fileDirName> <fileBasenameNoExtension>");
                Console.ReadLine();
                return;
            }
            var type = args[0];
            var file = args[1];
            var fileDirName = args[2];
            var buildFileName = args[3];
            switch (type)
            {
                case "c":
                    // Builds arguments like "src.c" -o "dir/name". The quotes keep paths with
                    // spaces as single arguments.
                    var gccStatus = function_exec("gcc", "\"" + file + "\" -o \"" + fileDirName + "/" + buildFileName + "\"");
                    if (gccStatus == 0)
                    {
                        Console.WriteLine("Compile Success!");
                        Console.WriteLine("Start: " + fileDirName + "\\" + buildFileName + ".exe");
                        // Runs the built program with no arguments. Its output appears only after
                        // it exits, because function_exec reads all standard output first.
                        function_exec(fileDirName + "/" + buildFileName, "");
                    }
                    else
                    {
                        ConsWriteLine("Compile Failed!!\nPlease Read Error Reason!");
                    }
                    break;
                case "cpp":
                    var gppStatus = function_exec("g++", "\"" + file + "\" -o \"" + fileDirName + "/" + buildFileName + "\"");
                    if (gppStatus == 0)
                    {
                        Console.WriteLine("Compile Success!");
                        Console.WriteLine("Start: " + fileDirName + "\\" + buildFileName + ".exe");
                        function_exec(fileDirName + "/" + buildFileName, "");
                    }
                    else
                    {
                        ConsWriteLine("Compile Failed!!\nPlease Read Error Reason!");
                    }
                    break;
                // Any type other than exactly "c" or "cpp" ends here without starting a process.
                default:
                    Console.WriteLine("Compile Type Error!");
                    break;
            }
        }
        /// <summary>
        /// Execute file
        /// </summary>
        /// <param name="fileName">Path</param>
        /// <param name="arguments">Arguments</param>
        /// <returns>Exit Code</returns>
        private static int function_exec(String fileName, String arguments)
        {
            // Only standard output is redirected, so standard error, including compiler errors,
            // goes straight to the console.
            var process = new Process
                {StartInfo = {UseShellExecute = false, RedirectStandardOutput = true, FileName = fileName, Arguments = arguments}};
            process.Start();
            // Reading all output before WaitForExit keeps the child from blocking on a full output
            // pipe.
            var strOutput = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            var exitCode = process.ExitCode;
            Console.WriteLine(strOutput);
            return exitCode;
        }

        /// <summary>
        /// Cons Write
        /// </summary>
        /// <param name="value">Value</param>
        private static void ConsWriteLine(String value)
        {
            Console.ForegroundColor = ConsoleColor.DarkRed;
            Console.WriteLine(value.PadRight(Console.WindowWidth - 1));
            Console.ResetColor();
        }
    }
}
