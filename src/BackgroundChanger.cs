/*
 * Picks a background sprite at start from the current level, using the highest level threshold the
 * level has reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundChanger : MonoBehaviour
{
    public Image image;
    public Sprite[] sprites;
    public int[] levelIndexes;

    void Start()
    {
        int level = LevelController.GetCurrentLevel();
        image.sprite = sprites[GetLevelIndex(level)];
    }

    int GetLevelIndex(int level)
    {
        // Scans from the last threshold to the first; for example, thresholds {1, 5, 10} and level
        // 7 give index 1, and a level below every threshold falls through to 0.
        for (int i = levelIndexes.Length - 1; i >= 0; i--)
        {
            if (level >= levelIndexes[i])
                return i;
        }

        return 0;
    }
}
