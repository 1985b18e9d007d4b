/*
 * Tests start the built gcccmp.dll under dotnet as a child process and check its combined stdout
 * and stderr text; Compile writes main.<type> into a temporary directory and passes type, file,
 * directory and output name to Run.
 */
using System.Diagnostics;
using Xunit;

namespace gcccmp.Tests;

// Runs the built gcccmp as a user's terminal does: TERM set, no standard input.
public class ProgramTests
{
    /// <summary>
    /// xUnit creates a new class instance per test, so each test gets its own temporary directory.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    private string Run(params string[] args)
    {
        // Standard input is redirected only so it can be closed at once, leaving the child an
        // empty input.
        var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "gcccmp.dll"));
        foreach (var arg in args) start.ArgumentList.Add(arg);
        start.Environment["TERM"] = "xterm";
        using var process = Process.Start(start)!;
        process.StandardInput.Close();
        // Stderr is read asynchronously while stdout is read, so neither pipe fills and blocks the
        // child.
        var error = process.StandardError.ReadToEndAsync();
        var output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output + error.Result;
    }

    private string Compile(string type, string source)
    {
        var file = Path.Combine(dir, "main." + type);
        File.WriteAllText(file, source);
        return Run(type, file, dir, "main");
    }

    [Theory]
    [InlineData("c", "#include <stdio.h>\nint main() { puts(\"hello from c\"); }", "hello from c")]
    [InlineData("cpp", "#include <iostream>\nint main() { std::cout << \"hello from cpp\"; }", "hello from cpp")]
    public void CompilesAndRunsTheBuiltProgram(string type, string source, string printed)
    {
        var output = Compile(type, source);
        // The printed text must be found, and after the success message if that is present.
        Assert.True(output.IndexOf(printed) > output.IndexOf("Compile Success!"), output);
        Assert.True(File.Exists(Path.Combine(dir, "main")));
    }

    [Fact]
    public void CompileErrorShowsTheErrorsThenFails()
    {
        var output = Compile("c", "int main() { return missing; }");
        Assert.Contains("undeclared", output);
        Assert.Contains("Compile Failed!!", output);
    }

    [Theory]
    [InlineData("Compile Type Error!", "java", "main.java", ".", "main")]
    [InlineData("How to use: gcccmp", "c")]
    public void WrongArgumentsAreReported(string expected, params string[] args)
    {
        Assert.Contains(expected, Run(args));
    }
}
