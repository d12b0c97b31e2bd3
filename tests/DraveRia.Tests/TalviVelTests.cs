/*
 * Checks two TalviVel helpers. GetIniFile reads sections and keys case-insensitively, trims
 * padding, skips ';' lines and falls back to the given default for missing sections, files or
 * empty values. KW_CryptoIni_AES round-trips text with varying output and throws on input Encrypt
 * did not produce.
 */
using System;
using System.IO;
using TalviVel;
using Xunit;

namespace DraveRia.Tests
{
  public class TalviVelTests
  {
    [Fact]
    public void GetIniFileReadsLikeTheWindowsProfileFunctions()
    {
      // A GUID in the name keeps concurrent runs from sharing one file.
      string file = Path.Combine(Path.GetTempPath(), "ini-" + Guid.NewGuid().ToString("N") + ".ini");
      File.WriteAllText(file, "; switches\n[ Pairing Wizard1 ]\n  Enable = 12 \nName=  Room A  \n;Mode=GoShare\nEmpty=\n");
      var ini = new GetIniFile(file);
      // Section and key differ in case and padding from the file, yet 12 comes back.
      Assert.Equal(12, ini.GetIntValue("pairing WIZARD1", "ENABLE", 0));
      Assert.Equal("Room A", ini.GetStrValue("Pairing Wizard1", "name", "x"));
      // ";Mode=GoShare" is a comment line, so the default wins.
      Assert.Equal("Normal", ini.GetStrValue("Pairing Wizard1", "Mode", "Normal"));
      Assert.Equal(7, ini.GetIntValue("Pairing Wizard1", "Empty", 7));
      Assert.Equal(7, ini.GetIntValue("Pairing Wizard2", "Enable", 7));
      ini.Dispose();
      // Lookups must keep working after Dispose.
      Assert.Equal("Room A", ini.GetStrValue("Pairing Wizard1", "Name", "x"));
    }

    [Fact]
    public void GetIniFileGivesDefaultsForMissingFile()
    {
      var ini = new GetIniFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "Functions.ini"));
      Assert.Equal(3, ini.GetIntValue("Functions", "Enable", 3));
      Assert.Equal("d", ini.GetStrValue("Functions", "Name", "d"));
    }

    [Fact]
    public void AesRoundTripsAndRefusesTextItDidNotProduce()
    {
      var aes = new KW_CryptoIni_AES();
      string enc = aes.Encrypt("001122334455ABCDEFGHIJ0123456789");
      // Two encryptions of one text must differ, so the output is not deterministic.
      Assert.NotEqual(enc, aes.Encrypt("001122334455ABCDEFGHIJ0123456789"));
      Assert.Equal("001122334455ABCDEFGHIJ0123456789", aes.Decrypt(enc));
      Assert.ThrowsAny<Exception>(() => aes.Decrypt("plain serial"));
      Assert.ThrowsAny<Exception>(() => aes.Decrypt("ABCDEFGH12345678"));
    }
  }
}
