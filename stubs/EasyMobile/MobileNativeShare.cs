// Stand-in for EasyMobile's native share, not the library: the device's share sheet is not here, so it
// logs what it was asked to share.
using UnityEngine;

namespace EasyMobile {
  public static class MobileNativeShare {
    public static void ShareScreenshot (string filename, string message, string subject) {
      Debug.Log ("share: screenshot \"" + filename + "\" message \"" + message + "\" subject \"" + subject + "\"");
    }
  }
}
