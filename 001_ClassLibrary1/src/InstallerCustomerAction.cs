/*
 * Runs as an installer custom action. Install finds an msiexec process that has a titled window,
 * hides that window and copies two custom parameters into the saved state. It then kills that
 * process and runs install.bat from the assembly's folder through the command shell, passing True
 * when the UI level is below 3. Rollback, Commit, Uninstall, OnCommitted and the before/after
 * install hooks only log around the base behavior. Install sets assembly_root, and DeleteAppFolder
 * later reads it to derive install_root.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Collections;
using System.Runtime.InteropServices;
using System.IO;

using System.ComponentModel;
using System.Diagnostics;

namespace ClassLibrary1
{
  /// <summary>
  /// RunInstaller(true) lets installer tooling discover and run this class.
  /// </summary>
  [RunInstaller(true)]
  public class InstallerCustomerAction : Installer
  {
    /// <summary>
    /// Values are passed unchanged to user32 ShowWindow as its command; ShowMaximized and Maximize
    /// share the value 3.
    /// </summary>
    private enum WindowShowStyle : uint
    {
      Hide = 0,
      ShowNormal = 1,
      ShowMinimized = 2,
      ShowMaximized = 3,
      Maximize = 3,
      ShowNormalNoActivate = 4,
      Show = 5,
      Minimize = 6,
      ShowMinNoActivate = 7,
      ShowNoActivate = 8,
      Restore = 9,
      ShowDefault = 10,
      ForceMinimized = 11
    }
    [DllImport("user32.dll")]
    private static extern bool ShowWindow(IntPtr hWnd, WindowShowStyle nCmdShow);
    /// <summary>
    /// Cached so Install looks the process up only once per instance; it stays null when no msiexec
    /// process has a titled main window.
    /// </summary>
    private Process main_process = null;
    /// <summary>
    /// Holds the assembly folder with every backslash doubled; DeleteAppFolder splits on doubled
    /// backslashes, so the two must stay in the same form.
    /// </summary>
    private string assembly_root;
    private string install_root;

    public InstallerCustomerAction() : base()
    {
      this.BeforeInstall += Installer1_BeforeInstall;
      this.AfterInstall += Installer1_AfterInstall;
    }
    public override void Install(IDictionary savedState)
    {
      Context.LogMessage("InstallerCustomerAction - Install is called - 0");
      // When no window was found, the install still goes ahead without hiding anything.
      if (main_process == null)
      {
        main_process = GetInstallerWindowProcess();
      }
      if (main_process != null)
      {
        ShowWindow(main_process.MainWindowHandle, InstallerCustomerAction.WindowShowStyle.Hide);
      }

      // Both custom values go into savedState so that later phases can rebuild them through the
      // dictionary constructor.
      CustomParameters customParameters = new CustomParameters(Context);
      SaveCustomParametersInStateSaverDictionary(savedState, customParameters);

      // Throws if UILevel is absent, because the indexer yields null and ToString is called on it,
      // or if the text is not a whole number.
      String uilevel = Context.Parameters["UILevel"].ToString();
      Context.LogMessage("InstallerCustomerAction - Install is called - 0 - UILevel = " + uilevel);
      int ui_level = Int32.Parse(uilevel);
      // CustomParameters does not override ToString, so this logs its type name rather than the
      // two values.
      Context.LogMessage("InstallerCustomerAction - Install is called - 0 - customParameters = " + customParameters.ToString());

      bool silent_installed = false;
      // Levels 0 to 2 count as silent: UILevel 2 gives silent_installed true, while UILevel 5
      // gives false.
      if (ui_level < 3)
      {
        silent_installed = true;
      }

      string assembly_path = this.Context.Parameters["assemblypath"].ToString();
      // Removing the file name leaves the folder with its trailing backslash, so
      // C:\App\ClassLibrary1.dll becomes C:\App\. Replace removes every occurrence of the name,
      // not only the last one.
      string assembly_dir = assembly_path.Replace("ClassLibrary1.dll", "");
      // Doubling turns C:\App\ into C:\\App\\; the batch path and assembly_root are both built
      // from this doubled form.
      string install_dir = assembly_dir.Replace("\\", "\\\\");
      assembly_root = install_dir;
      this.Context.LogMessage("InstallerCustomerAction - Install is called - 0 - customParameters = " + customParameters.ToString() + " silent_installed = " + silent_installed + " dir = " + install_dir);

      String install_para = @"install.bat";
      // For example, C:\\App\\ plus the file name gives C:\\App\\install.bat.
      string install_paras = install_dir + install_para;

      string install_silent = "False";
      if (silent_installed)
      {
        install_silent = "True";
      }

      this.Context.LogMessage("InstallerCustomerAction - Install is called - 0 - customParameters = " + customParameters.ToString()+ " silent_installed = " + silent_installed + " install_paras = " + install_paras);
      // The msiexec process found earlier is killed before the script starts, and ExecuteCommand
      // then blocks until the script exits.
      if (main_process != null)
      {
        main_process.Kill();
      }

      ExecuteCommand(install_paras, install_silent);

      Context.LogMessage("InstallerCustomerAction - Install is called");
    }
    public override void Rollback(IDictionary savedState)
    {
      Context.LogMessage("InstallerCustomerAction - Rollback is called - 0");
      base.Rollback(savedState);
      Context.LogMessage("InstallerCustomerAction - Rollback is called");
    }

    public override void Commit(IDictionary savedState)
    {
      Context.LogMessage("InstallerCustomerAction - Commit is called - 0");
      base.Commit(savedState);
      Context.LogMessage("InstallerCustomerAction - Commit is called");
    }
    public override void Uninstall(IDictionary savedState)
    {
      Context.LogMessage("InstallerCustomerAction - Uninstall is called - 0");
      base.Uninstall(savedState);
      Context.LogMessage("InstallerCustomerAction - Uninstall is called");
    }

    public void Installer1_BeforeInstall(object sender, InstallEventArgs e)
    {
      Context.LogMessage("InstallerCustomerAction - Installer1_BeforeInstall is called");
    }

    public void Installer1_AfterInstall(object sender, InstallEventArgs e)
    {
      Context.LogMessage("InstallerCustomerAction - Installer1_AfterInstall is called");
    }

    protected override void OnCommitted(IDictionary savedState)
    {
      Context.LogMessage("InstallerCustomerAction - OnCommitted is called");
      base.OnCommitted(savedState);
    }
    /// <summary>
    /// An existing key is overwritten and a missing one is added, so repeated calls leave each key
    /// holding the latest value; null values are passed through.
    /// </summary>
    private void SaveCustomParametersInStateSaverDictionary(IDictionary stateSaver, CustomParameters customParameters)
    {
      // Save the custom parameters in the state saver dictionary

      if (stateSaver.Contains(CustomParameters.Keys.MyCustomParameter))
      {
        stateSaver[CustomParameters.Keys.MyCustomParameter] = customParameters.MyCustomParameter;
      }
      else
      {
        stateSaver.Add(CustomParameters.Keys.MyCustomParameter, customParameters.MyCustomParameter);
      }

      if (stateSaver.Contains(CustomParameters.Keys.MyOtherCustomParameter))
      {
        stateSaver[CustomParameters.Keys.MyOtherCustomParameter] = customParameters.MyOtherCustomParameter;
      }
      else
      {
        stateSaver.Add(CustomParameters.Keys.MyOtherCustomParameter, customParameters.MyOtherCustomParameter);
      }
    }
    /// <summary>
    /// Runs a command through the interpreter named by COMSPEC and blocks until it exits. It logs
    /// the output, the error text and the exit code; the exit code is neither returned nor checked.
    /// </summary>
    public void ExecuteCommand(string command, string parameter)
    {
      int ExitCode;
      ProcessStartInfo ProcessInfo;
      Process Process;

      ProcessInfo = new ProcessStartInfo();
      ProcessInfo.FileName = Environment.GetEnvironmentVariable("COMSPEC");
      // /C runs the quoted command and then ends the shell; command C:\\App\\install.bat with
      // parameter True gives /C "C:\\App\\install.bat" True.
      ProcessInfo.Arguments = string.Format("/C \"{0}\" {1}", command, parameter); 
      ProcessInfo.CreateNoWindow = true; 
      ProcessInfo.UseShellExecute = false; 
      ProcessInfo.RedirectStandardError = true;
      ProcessInfo.RedirectStandardOutput = true;

      Process = Process.Start(ProcessInfo);
      // Both streams are drained while the script runs, so a full pipe buffer cannot block it.
      string error = null;
      System.Threading.Thread errorReader = new System.Threading.Thread(() => error = Process.StandardError.ReadToEnd());
      errorReader.Start();

      var result = Process.StandardOutput.ReadToEnd();
      // Joining must come before error is read, because the lambda assigns it on the reader
      // thread.
      errorReader.Join();
      // Both streams have ended by this point; waiting for exit makes ExitCode readable.
      Process.WaitForExit();

      ExitCode = Process.ExitCode;
      Context.LogMessage("InstallerCustomerAction - ExecuteCommand is called output>>" + (String.IsNullOrEmpty(result) ? "(none)" : result));
      Context.LogMessage("InstallerCustomerAction - ExecuteCommand is called error>>" + (String.IsNullOrEmpty(error) ? "(none)" : error));


      Context.LogMessage("InstallerCustomerAction - ExecuteCommand is called ExitCode: " + ExitCode.ToString() + "ExecuteCommand");
      Process.Close();
    }
    /// <summary>
    /// Returns the main window handle of the first msiexec process with a non-zero handle and a
    /// non-empty title, or IntPtr.Zero when there is none. GetInstallerWindowProcess uses the same
    /// test but returns the Process itself.
    /// </summary>
    private IntPtr InstallerWindow()
    {
      Context.LogMessage("InstallerCustomerAction - InstallerWindow is called");

      IntPtr installer_window = IntPtr.Zero;
      Process[] processes = Process.GetProcessesByName("msiexec");

      foreach (Process proc in processes)
      {
        Context.LogMessage("InstallerCustomerAction - InstallerWindow is called - proc = " + proc.MainWindowHandle + " title = " + proc.MainWindowTitle);
        // The title check skips msiexec instances whose main window has no title, even when they
        // have a handle.
        if (proc.MainWindowHandle != IntPtr.Zero && !string.IsNullOrEmpty(proc.MainWindowTitle))
        {
          Context.LogMessage("InstallerCustomerAction - InstallerWindow is called - find msi setup window");

          installer_window = proc.MainWindowHandle;
          break;
        }
      }

      return installer_window;
    }
    private Process GetInstallerWindowProcess()
    {
      Context.LogMessage("InstallerCustomerAction - InstallerWindow is called");

      Process installer_window = null;
      Process[] processes = Process.GetProcessesByName("msiexec");

      foreach (Process proc in processes)
      {
        Context.LogMessage("InstallerCustomerAction - InstallerWindow is called - proc = " + proc.MainWindowHandle + " title = " + proc.MainWindowTitle);
        if (proc.MainWindowHandle != IntPtr.Zero && !string.IsNullOrEmpty(proc.MainWindowTitle))
        {
          Context.LogMessage("InstallerCustomerAction - InstallerWindow is called - find msi setup window");

          installer_window = proc;
          break;
        }
      }

      return installer_window;
    }

    /// <summary>
    /// Looks the process up again on each call instead of using main_process, and does nothing when
    /// none is found.
    /// </summary>
    private void showSetupWindow(bool show)
    {
      Context.LogMessage("InstallerCustomerAction - showSetupWindow is called");

      Process installer_process = GetInstallerWindowProcess();
      if (installer_process != null)
      {
        Context.LogMessage("InstallerCustomerAction - showSetupWindow is called - 1");

        if (show)
        {
          ShowWindow(installer_process.MainWindowHandle, InstallerCustomerAction.WindowShowStyle.Show);
        }
        else
        {
          ShowWindow(installer_process.MainWindowHandle, InstallerCustomerAction.WindowShowStyle.Hide);
        }
      }
    }
    /// <summary>
    /// Kills the first msiexec process that has a titled window, if there is one; it does not wait
    /// for that process to exit.
    /// </summary>
    private void stopInstall()
    {
      Context.LogMessage("InstallerCustomerAction - stopInstall is called");
      Process installer_process = GetInstallerWindowProcess();
      if (installer_process != null)
      {
        Context.LogMessage("InstallerCustomerAction - stopInstall is called - 1");
        installer_process.Kill();
      }
    }
    /// <summary>
    /// Starts msiexec /x for a fixed product code, with no window, and waits for it to finish. Any
    /// exception from starting or waiting is logged and then swallowed.
    /// </summary>
    private void executeUninstall()
    {
      Context.LogMessage("InstallerCustomerAction - executeUninstall is called - begin");
      ProcessStartInfo procStartInfo = new ProcessStartInfo();
      procStartInfo.CreateNoWindow = true;
      procStartInfo.UseShellExecute = false;
      procStartInfo.FileName = "msiexec.exe";
      // uninstall using GUID.
      procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
      procStartInfo.Arguments = "/x {02E85A2B-AA61-4F78-B713-4F11EF2ED5B6}";

      try
      {
        using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(procStartInfo))
        {
          Context.LogMessage("InstallerCustomerAction - executeUninstall is called - WaitForExit");
          process.WaitForExit();
        }
      }
      catch
      {
        Context.LogMessage("InstallerCustomerAction - executeUninstall is called - exception");
      }
      Context.LogMessage("InstallerCustomerAction - executeUninstall is called - end");
    }
    /// <summary>
    /// Only computes and logs install_root from assembly_root, and returns early when Install has
    /// not run.
    /// </summary>
    private void DeleteAppFolder()
    {
      Context.LogMessage("InstallerCustomerAction - DeleteAppFolder is called - begin");

      Context.LogMessage("InstallerCustomerAction - DeleteAppFolder is called - assembly_root = " + assembly_root);
      if (assembly_root == null)
      {
        return;
      }
      // Example: C:\\A\\B\\C\\D\\ splits into C:, A, B, C, D and a trailing empty string, which
      // makes 6 parts; keeping 6 - 3 = 3 leaves C:, A, B. Fewer than three parts makes the array
      // size negative, and creating the array then throws.
      string[] assembly_root_parent = assembly_root.Split(new string[] { @"\\" }, StringSplitOptions.None);
      string[] install_root_parent = new string[assembly_root_parent.Length - 3];
      for (int i = 0; i < install_root_parent.Length; i++)
      {
        if (i == 0)
        {
          // The drive part gets its backslash back so that Path.Combine treats it as a root: C:\
          // with A and B gives C:\A\B, whereas C: with A would give C:A.
          install_root_parent[i] = assembly_root_parent[i] + "\\";
        }
        else
        {
          install_root_parent[i] = assembly_root_parent[i];
        }
      }
      string aaa = Path.Combine(install_root_parent);
      // Backslashes are doubled again to match the form of assembly_root, so C:\A\B becomes
      // C:\\A\\B.
      install_root = aaa.Replace("\\", "\\\\");
      Context.LogMessage("InstallerCustomerAction - DeleteAppFolder is called - install_root = " + install_root);

      Context.LogMessage("InstallerCustomerAction - DeleteAppFolder is called - end");
    }
  }
}
