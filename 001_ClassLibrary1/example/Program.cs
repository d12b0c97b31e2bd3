using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using ClassLibrary1;

namespace InstallExample
{
  /// <summary>
  /// Does Windows Installer's part for the custom action: lays out an install folder, hands the
  /// action its InstallContext and calls Install. COMSPEC must name the command interpreter
  /// (stubs/cmd/cmd off Windows).
  /// </summary>
  class Program
  {
    static int Main(string[] args)
    {
      string uiLevel = args.Length > 0 ? args[0] : "2";
      string dir = Path.Combine(Path.GetTempPath(), "InstallExample-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
      Directory.CreateDirectory(dir);
      File.Copy(typeof(InstallerCustomerAction).Assembly.Location, dir + "ClassLibrary1.dll");
      File.WriteAllText(dir + "install.bat", "echo install.bat got silent=$1\n");

      var action = new InstallerCustomerAction();
      // The parameters Windows Installer passes to the custom action; set one by one, since Mono's
      // command-line parsing lower-cases their values.
      action.Context = new InstallContext(null, new[] { "LogToConsole=true" });
      action.Context.Parameters["UILevel"] = uiLevel;
      action.Context.Parameters["assemblypath"] = dir + "ClassLibrary1.dll";
      action.Context.Parameters["MyCustomParameter"] = "First Value";
      action.Context.Parameters["MyOtherCustomParameter"] = "Second Value";
      Console.WriteLine("--- log ---");
      IDictionary state = new Hashtable();
      action.Install(state);

      Console.WriteLine("--- saved state ---");
      foreach (DictionaryEntry entry in state)
        Console.WriteLine(entry.Key + " = " + entry.Value);
      return 0;
    }
  }
}
