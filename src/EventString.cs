public class EventString {
  public const string VIDEO_INFO = "VIDEO_INFO";
}
