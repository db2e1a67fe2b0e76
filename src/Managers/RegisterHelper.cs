/*
 * Checks whether the configured iRacing ID and register code form a valid key by passing both to
 * SKGL's Validate, with one of two secret-phrase schemes chosen by whether the ID appears in a
 * fixed list.
 */
using System.Collections.Generic;
using System.Linq;

using SKGL;

using BrineRa.Helpers;

namespace BrineRa.Managers
{
  public static class RegisterHelper
  {
    public static bool CheckRegister()
    {
      var iRacingID = ConfigHelper.IRacingID;
      var registerCode = ConfigHelper.RegisterCode;
      // A zero ID or an empty code counts as unregistered without calling the validator.
      if (iRacingID == 0 || string.IsNullOrEmpty(registerCode))
      {
        return false;
      }

      return _oldIds.Any(c => c == iRacingID)
        ? CheckRegisterOld(iRacingID.ToString(), registerCode)
        : CheckRegister(iRacingID.ToString(), registerCode);
    }

    public static bool CheckRegister(string iRacingId, string registerCode)
    {
      // The string overload repeats the list lookup, so callers that pass a string ID still reach
      // the old scheme.
      if (_oldIds.Any(c => c.ToString() == iRacingId))
      {
        return CheckRegisterOld(iRacingId, registerCode);
      }
      var pList = new List<string> {"3", "1", "8", "1", "0"};

      var validate = new Validate();
      validate.secretPhase = pList[1] + pList[3] + iRacingId + pList[0] + pList[2] + pList[4];
      validate.Key = registerCode;
      return validate.IsValid;
    }
    
    public static bool CheckRegisterOld(string iRacingId, string registerCode)
    {
      var validate = new Validate
      {
        secretPhase = iRacingId + "naRig",
        Key = registerCode
      };

      return validate.IsValid;
    }

    /// <summary>
    /// IDs checked with the old phrase scheme; any other ID uses the phrase built in CheckRegister.
    /// </summary>
    public static int[] _oldIds =
    {
      207726, 121063, 54110, 106661, 212122, 70221, 28513, 172501, 240693, 98549,
      100557, 106959, 28682, 55884, 57958, 193141, 20922, 255602, 33333, 199741,
      200541, 237994, 243225, 139869, 62170, 58368, 242983, 177803
    };
  }
}
