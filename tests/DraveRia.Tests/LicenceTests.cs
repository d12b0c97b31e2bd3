using System.Linq;
using System.Net.NetworkInformation;
using com.talvivel.licensekey;
using Xunit;

namespace DraveRia.Tests
{
  public class LicenceTests
  {
    // Every part's last character is its check character; here each one is off by one.
    const string WrongCheck = "AA" + "AAAAB" + "AAAB" + "AAAAAAAAB";

    // The parts InitWindow.CheckSerialNo reads: customer (4 + check), product (3 + check), serial.
    static bool PassesKeyTransform(string key)
    {
      key = KeyTransform.RemoveUnusedChar(key);
      return key != "" && KeyTransform.GetCustomerID(key, 4) != null && KeyTransform.GetProductID(key, 4, 3) != null
        && KeyTransform.GetSerialNumber(key, 4, 3) != null;
    }

    [Fact]
    public void MalformedKeysAndWrongCheckCharactersAreRefused()
    {
      Assert.Equal("AB12", KeyTransform.RemoveUnusedChar("aAB-1 2x"));
      Assert.False(PassesKeyTransform("--- ---"));
      Assert.False(PassesKeyTransform("AB-CDE"));
      Assert.Null(KeyTransform.GetCustomerID(WrongCheck, 4));
      Assert.Null(KeyTransform.GetProductID(WrongCheck, 4, 3));
      Assert.Null(KeyTransform.GetSerialNumber(WrongCheck, 4, 3));
      Assert.False(PassesKeyTransform(WrongCheck.Insert(10, "-").Insert(5, "-")));
    }

    [Fact]
    public void StoredSerialOfAnotherMachineIsRefused()
    {
      // Stored as SetRegistryKey does: the card address followed by the 20-character key, encrypted.
      var aes = new TalviVel.KW_CryptoIni_AES();
      string stored = aes.Encrypt("0200DEAD0001" + WrongCheck);
      string plain = aes.Decrypt(stored);
      string macAddr = plain.Substring(0, plain.Length - 20);
      var cards = NetworkInterface.GetAllNetworkInterfaces()
        .Where(a => a.NetworkInterfaceType == NetworkInterfaceType.Ethernet || a.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
        .Select(a => a.GetPhysicalAddress().ToString());
      Assert.DoesNotContain(macAddr, cards);
      Assert.False(PassesKeyTransform(plain.Substring(plain.Length - 20)));
    }
  }
}
