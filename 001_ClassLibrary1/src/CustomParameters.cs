/*
 * Reads two named string values either from the installer context's parameters or from a
 * saved-state dictionary. The same pair can be captured at install time and rebuilt in a later
 * phase. The shared key constants keep the reading and writing sides in step.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Collections;

namespace ClassLibrary1
{
  internal class CustomParameters
  {
    public class Keys
    {
      public const string MyCustomParameter = "MyCustomParameter";
      public const string MyOtherCustomParameter = "MyOtherCustomParameter";
    }

    string _myCustomParameter;
    string _myOtherCustomParameter;

    public string MyCustomParameter => _myCustomParameter;
    public string MyOtherCustomParameter => _myOtherCustomParameter;

    public CustomParameters(InstallContext installContext)
    {
      // The context's parameter indexer yields null for an absent key, so a missing parameter
      // leaves the field null instead of failing.
      _myCustomParameter = installContext.Parameters[Keys.MyCustomParameter];
      _myOtherCustomParameter = installContext.Parameters[Keys.MyOtherCustomParameter];
    }
    public CustomParameters(IDictionary savedState)
    {
      // Absent keys leave the field null; a present value that is not a string makes the cast
      // throw.
      if (savedState.Contains(Keys.MyCustomParameter))
      {
        _myCustomParameter = (string)savedState[Keys.MyCustomParameter];
      }
      if (savedState.Contains(Keys.MyOtherCustomParameter))
      {
        _myOtherCustomParameter = (string)savedState[Keys.MyOtherCustomParameter];
      }
    }
  }
}
