/*
 * Static logging front end over the shared debug log, fetched once in the static constructor; when
 * that log is missing or switched off, Write and Clear do nothing.
 */
using System.IO;

using BABusinessObjectsLib;
using BAGeneralLib;

namespace dalraRa.BAAddBusinessListings {
  internal class LoggerOfABL : OnlineABLCommon {
    static IABLDebugLog logImpl_;
    static LoggerOfABL() {
      logImpl_ = Debug_.DebugLogInstance;
    }

    public static string FilePath { get { return logImpl_ == null ? null : logImpl_.FilePath; } }
    public static bool IsOn { get { return logImpl_ == null ? false : logImpl_.SwitchedOn; } }

    public static void Write(params object[] args) {
      if(IsOn)
        logImpl_.RawWriteLine(Utils.joinToString(args, " ", false));
    }
    public static void Clear() {
      // Any error while emptying the file is swallowed.
      try {
        if(IsOn)
          File.WriteAllText(FilePath, "");
      }
      catch {
        // just continue
      }
    }
  }
}
