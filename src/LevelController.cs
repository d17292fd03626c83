public class LevelController {
  public static int GetCurrentLevel () {
    // Levels count from 1; an unset key gives 1.
    return CPlayerPrefs.GetInt ("current_level", 1);
  }
}
