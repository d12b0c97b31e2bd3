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
    }
  }
}
