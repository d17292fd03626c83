/*
 * A plain data record for one achievement: its unlock flag, its progress in steps toward a total,
 * and a reward.
 */
using UnityEngine;

namespace Bravivio
{
    public class Achievement
    {
        public string id;
        public string description;
        public string icon;
        public bool isUnlocked;
        public string type;
        public int totalStep;
        public int currentStep;

        public Reward reward;
    }
}
