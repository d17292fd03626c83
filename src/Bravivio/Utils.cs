/*
 * Static accessors that keep shop and score state in CPlayerPrefs under fixed keys: best score,
 * owned and selected balls and backgrounds, random-pick flags and item counts. Each getter returns
 * a default when its key was never written, so callers can read before any write.
 */
namespace Bravivio
{
    public class Utils
    {
        public static int GetBestScore()
        {
            return CPlayerPrefs.GetInt("best_score", 0);
        }

        public static void SetBestScore(int newscore)
        {
            int bestscore = GetBestScore();
            // Only a strictly higher score is stored; an equal or lower score leaves the record as
            // it is.
            if (newscore > bestscore)
                CPlayerPrefs.SetInt("best_score", newscore);
        }

        public static bool IsBuyedBall(int index)
        {

            // Ball 0 counts as owned by default, so a fresh save has one usable ball; every other
            // index defaults to not owned.
            return CPlayerPrefs.GetBool("buyed_ball_" + index, index == 0 ? true : false);
        }

        public static void SetBuyedBall(int index)
        {
            CPlayerPrefs.SetBool("buyed_ball_" + index, true);
        }

        public static int GetSelectedBallIndex()
        {
            return CPlayerPrefs.GetInt("selected_ball", 0);
        }

        public static void SetSelectedBallIndex(int index)
        {
            CPlayerPrefs.SetInt("selected_ball", index);
        }





        public static bool IsBuyBg(int index)
        {
            // Uses the same default as balls: background 0 is owned on a fresh save.
            return CPlayerPrefs.GetBool("buyed_bg_" + index, index == 0 ? true : false);
        }

        public static void SetBuyedBg(int index)
        {
            CPlayerPrefs.SetBool("buyed_bg_" + index, true);
        }

        public static int GetSelectBgIndex()
        {
            return CPlayerPrefs.GetInt("selected_bg", 0);
        }

        public static void SetSelectedBgIndex(int index)
        {
            CPlayerPrefs.SetInt("selected_bg", index);
        }

        /// <summary>
        /// ShopPanel writes this together with the selected index, so after a selection there both
        /// keys hold the same value.
        /// </summary>
        public static void SetCurrBall(int index)
        {
            CPlayerPrefs.SetInt("Curr_ball", index);
        }

        public static int GetCurrBall() {
            return CPlayerPrefs.GetInt("Curr_ball", 0);
        }

        public static void SetCurrBg(int index)
        {
            CPlayerPrefs.SetInt("Curr_bg", index);
        }

        public static int GetCurrBg()
        {
            return CPlayerPrefs.GetInt("Curr_bg", 0);
        }

        /// <summary>
        /// ShopPanel toggles this from its random check box, and turning it on there also picks a
        /// random owned ball at once.
        /// </summary>
        public static void SetIsRandomBall(bool isRandom) {
            CPlayerPrefs.SetBool("IsRandomBall", isRandom);
        }

        public static bool IsRandomBall() {
            return CPlayerPrefs.GetBool("IsRandomBall", false);
        }

        public static void SetIsRandomBG(bool isRandom)
        {
            CPlayerPrefs.SetBool("IsRandomBG", isRandom);
        }

        public static bool IsRandomBG()
        {
            return CPlayerPrefs.GetBool("IsRandomBG", false);
        }

        public static void SetBallCount(int _count) {
            CPlayerPrefs.SetInt("Ball_Count", _count);

        }

        public static int GetBallCount() {
            // Defaults to 1 until ShopPanel stores the real item count.
            return CPlayerPrefs.GetInt("Ball_Count", 1);
        }

        public static void SetBgCount(int _count)
        {
            CPlayerPrefs.SetInt("Bg_Count", _count);

        }

        public static int GetBgCount()
        {
            return CPlayerPrefs.GetInt("Bg_Count", 1);
        }
    }
}
