using System.IO;

namespace DraveRia.Tests
{
  static class TestPaths
  {
    /// <summary>The repository root: the first folder above the test assembly holding DraveRia.sln.</summary>
    public static string Root
    {
      get
      {
        var dir = new DirectoryInfo(System.AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "DraveRia.sln"))) dir = dir.Parent;
        return dir.FullName;
      }
    }
  }
}
