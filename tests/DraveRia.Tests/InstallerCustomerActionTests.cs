/*
 * Runs InstallerCustomerAction.Install against a temporary folder that holds a shell install.bat,
 * and checks what the script was given by reading the flag.txt it writes. RunInstall sets the
 * context parameters the action needs. The tests cover silent and full UI levels, heavy script
 * output, and a missing UILevel.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using System.Threading;
using ClassLibrary1;
using Xunit;

namespace DraveRia.Tests
{
  public class InstallerCustomerActionTests
  {
    /// <summary>
    /// The script writes its first argument into flag.txt in its own folder, which is the install
    /// folder, so the test can read back the value the action passed.
    /// </summary>
    const string Script = "echo \"$1\" > \"$(dirname \"$0\")/flag.txt\"\n";

    static string InstallFolder(string script)
    {
      // The trailing separator lets later lines build paths by plain concatenation, as in dir +
      // "install.bat".
      string dir = Path.Combine(Path.GetTempPath(), "inst-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
      Directory.CreateDirectory(dir);
      File.WriteAllText(dir + "install.bat", script);
      // COMSPEC is pointed at a cmd script in the test tree, so the action's shell runs the shell
      // script under Mono.
      Environment.SetEnvironmentVariable("COMSPEC", Path.Combine(TestPaths.Root, "stubs", "cmd", "cmd"));
      return dir;
    }

    static string RunInstall(string uiLevel, IDictionary state, string script = Script)
    {
      string dir = InstallFolder(script);
      var action = new InstallerCustomerAction();
      action.Context = new InstallContext();
      // assemblypath names a file in the new folder, beside install.bat.
      action.Context.Parameters["assemblypath"] = dir + "ClassLibrary1.dll";
      action.Context.Parameters["MyCustomParameter"] = "One";
      action.Context.Parameters["MyOtherCustomParameter"] = "Two";
      action.Context.Parameters["LogToConsole"] = "false";
      if (uiLevel != null) action.Context.Parameters["UILevel"] = uiLevel;
      action.Install(state);
      return File.ReadAllText(dir + "flag.txt").Trim();
    }

    [Fact]
    public void SilentInstallRunsScriptWithTrueAndSavesParameters()
    {
      var state = new Hashtable();
      Assert.Equal("True", RunInstall("2", state));
      Assert.Equal("One", state["MyCustomParameter"]);
      Assert.Equal("Two", state["MyOtherCustomParameter"]);
    }

    [Fact]
    public void FullUiInstallRunsScriptWithFalse()
    {
      Assert.Equal("False", RunInstall("5", new Hashtable()));
    }

    [Fact]
    public void ScriptPrintingMoreThanAPipeHoldsStillFinishes()
    {
      string flag = null;
      // Before the flag, the script writes 200,000 bytes to stdout and then 200,000 to stderr. The
      // install runs on its own thread and Join waits at most 20 s, so a stall on a full pipe
      // fails the test instead of hanging it.
      var install = new Thread(() => flag = RunInstall("2", new Hashtable(), "yes | head -c 200000; yes | head -c 200000 >&2\n" + Script));
      install.Start();
      Assert.True(install.Join(20000));
      Assert.Equal("True", flag);
    }

    [Fact]
    public void InstallWithoutUILevelThrows()
    {
      Assert.ThrowsAny<Exception>(() => RunInstall(null, new Hashtable()));
    }
  }
}
