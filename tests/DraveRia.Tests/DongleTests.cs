using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Win32;
using TalviVel;
using Xunit;
using static DraveRia.Utility;

namespace DraveRia.Tests
{
  // Mono keeps Registry.CurrentUser under $HOME/.mono/registry; test.runsettings points HOME at a
  // folder of the tests' own.
  [Collection("registry")]
  public class DongleTests
  {
    static string TempDir()
    {
      string dir = Path.Combine(Path.GetTempPath(), "dongle-" + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(dir);
      return dir;
    }

    static PairingRecord Record(string name, string password)
    {
      return new PairingRecord { sPairingName = name, sPairingRouterName = name + " AP", sPairingRouterMac = "020000000001", sPairingRouterWord = Utility.Encrypt(password), sPairingNtvMac = name };
    }

    static RegistryKey FreshKey(string key)
    {
      Registry.CurrentUser.DeleteSubKeyTree(key, false);
      return Registry.CurrentUser.CreateSubKey(key);
    }

    [Fact]
    public void PairingDataIsSavedOnTheDongleDriveAndInTheRegistry()
    {
      const string key = @"Software\DraveRia.Tests\Pairing";
      var setting = new AppSetting(key) { m_essmMode = eScreenShareMode.ViewShare, m_pdProfile = new ProfileData { sConfigPath = @"\ViewShare" } };
      setting.m_psSetting.listPairingRecords.Add(Record("Room A", "pw-a"));
      setting.m_psSetting.listPairingRecords.Add(Record("Room B", "pw-b"));
      DongleControl.m_Setting = setting;
      DongleControl.m_strDongleDrive = TempDir();

      // On the dongle only the first record is kept, as record 1 of config.cfg.
      Assert.True(DongleControl.SavePairingData());
      var cfg = new GetIniFile(Path.Combine(DongleControl.m_strDongleDrive, "ViewShare", "config.cfg"));
      Assert.Equal("Room A", cfg.GetStrValue("Config", "PairingName1", ""));
      Assert.Equal("pw-a", Utility.Decrypt(cfg.GetStrValue("Config", "PairingRouterWord1", "")));
      Assert.Equal("", cfg.GetStrValue("Config", "PairingName2", ""));

      // Saved in the registry, the whole list replaces the numbered records stored before.
      RegistryKey saved = FreshKey(key + "_Saved");
      foreach (int i in new[] { 1, 2, 3 })
        foreach (string v in new[] { "Name", "RouterName", "RouterMac", "RouterWord", "NtvMac" })
          saved.SetValue("Pairing" + i + v, "old");
      setting.m_essmMode = eScreenShareMode.Normal_MultiSaved;
      Assert.True(DongleControl.SavePairingData());
      saved = Registry.CurrentUser.OpenSubKey(key + "_Saved");
      Assert.Equal(new[] { "Room A", "Room B", null }, new[] { 1, 2, 3 }.Select(i => (string)saved.GetValue("Pairing" + i + "Name")));
      Assert.Equal("pw-b", Utility.Decrypt((string)saved.GetValue("Pairing2RouterWord")));
    }

    [Fact]
    public void LedAndRoleReportsReachTheDongle()
    {
      string ini = Path.Combine(TempDir(), "libHid.ini");
      Environment.SetEnvironmentVariable("LIBHID_INI", ini);
      File.WriteAllText(ini, "[Dongle]\nPresent=0\nVid=0xFFFF\nPid=0x0001\nRole=2\n");
      Assert.False(DongleControl.GetHidDevice());
      Assert.Equal(eRole.None, DongleControl.GetRole());

      File.WriteAllText(ini, "[Dongle]\nPresent=1\nVid=0xFFFF\nPid=0x0001\nRole=2\n");
      Assert.True(DongleControl.GetHidDevice());
      Assert.Equal(eRole.ClientD, DongleControl.GetRole());

      // The dongle takes a report only with its checksum: the sum of bytes 0-7 XOR 0xAA.
      Assert.Equal(0x2F, DongleControl.GetCheckSum(new byte[] { 0x00, 0x85, 0, 0, 0, 0, 0, 0, 0 })[8]);
      DongleControl.ResetLedStatus();
      Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 0 }, Enumerable.Range(1, 6).Select(i => libHid.HidDevices.Leds[(byte)i]));
      DongleControl.SetDongleLed(eRole.ClientD, eLedAction.LED_TWINKLE_ON);
      Assert.Equal(libHid.HidDevice.LED_TWINKLE, libHid.HidDevices.Leds[2]);
      DongleControl.SetDongleLed(eRole.ClientD, eLedAction.LED_TWINKLE_OFF);
      DongleControl.SetDongleLed(eRole.None, eLedAction.LED_RING_ON);
      Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 1 }, Enumerable.Range(1, 6).Select(i => libHid.HidDevices.Leds[(byte)i]));
    }

    [Fact]
    public void DongleKeyPressIsHandedOnByThePollTimer()
    {
      string ini = Path.Combine(TempDir(), "libHid.ini");
      Environment.SetEnvironmentVariable("LIBHID_INI", ini);
      File.WriteAllText(ini, "[Dongle]\nPresent=1\nVid=0xFFFF\nPid=0x0001\nRole=3\nKeys=4\n");
      var log = new StringWriter();
      // The engine's other threads trace too: the log is written and read under one lock.
      TextWriter writer = TextWriter.Synchronized(log);
      var listener = new TextWriterTraceListener(writer);
      Trace.Listeners.Add(listener);
      try
      {
        Assert.True(DongleControl.GetHidDevice());
        // FireClient hands the role on to the presenter panel, a WPF window that can't run under
        // Mono: the engine log line written just before the call shows the press reached it.
        Assert.True(SpinWait.SpinUntil(() => { lock (writer) return log.ToString().Contains("Send WM_FIRE 4 "); }, 5000));
      }
      finally
      {
        Trace.Listeners.Remove(listener);
      }
    }

    [Fact]
    public void ShippedWlanSettingGivesTheWifiInterfaceAValidAddress()
    {
      Environment.SetEnvironmentVariable("TALVIVEL_WLAN_INI", Path.Combine(TestPaths.Root, "stubs", "Wlan", "Wlan.ini"));
      DongleControl.m_Setting = new AppSetting(@"Software\DraveRia.Tests\Wlan");
      // As GetWifiInterface picks it; that and Connect2Ap touch WPF types (MessageBox, InitWindow) and
      // can't run under Mono, so the address check Connect2Ap ends in is called on its own.
      DongleControl.m_Setting.m_psSetting.niWlanInterface = new WlanClient().Interfaces[0];
      Assert.True((bool)typeof(DongleControl).GetMethod("WaitforValidIP", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null));
    }

    [Fact]
    public void SaveSettingWritesWithAutoSaveAndDeletesWithout()
    {
      const string key = @"Software\DraveRia.Tests\Settings";
      Registry.CurrentUser.DeleteSubKeyTree(key, false);
      var setting = new AppSetting(key) { AutoSave = true, MirrorMode = 1, PreviewTime = 3, m_bLanCode = "0411" };
      Assert.False(AppSetting.SaveSetting(setting));

      FreshKey(key);
      Assert.True(AppSetting.SaveSetting(setting));
      RegistryKey reg = Registry.CurrentUser.OpenSubKey(key);
      Assert.True(Convert.ToBoolean(reg.GetValue("ExtendMode")));
      Assert.Null(reg.GetValue("MirrorMain"));
      Assert.Equal(3, Convert.ToInt32(reg.GetValue("PreviewTime")));
      Assert.Equal("0411", reg.GetValue("Language"));
      Assert.True(Convert.ToBoolean(reg.GetValue("AutoSave")));

      setting.AutoSave = false;
      Assert.True(AppSetting.SaveSetting(setting));
      reg = Registry.CurrentUser.OpenSubKey(key);
      Assert.Equal(new[] { "AutoSave" }, reg.GetValueNames());
      Assert.False(Convert.ToBoolean(reg.GetValue("AutoSave")));
    }
  }
}
