namespace Vectorius
{
    /// <summary>
    /// What the save file holds: the unlocks, and for the campaign and each challenge the top
    /// three rows of score, enemies and seconds, three entries a row (see SaveGameData).
    /// </summary>
    public class GameSaveData
    {
        public bool unlock_wave_11;
        public bool unlock_wave_21;
        public bool unlock_wave_31;
        public bool unlock_wave_41;
        public bool unlock_wave_51;
        public bool unlock_challenge_1;
        public bool unlock_challenge_2;
        public bool unlock_challenge_3;
        public bool unlock_challenge_4;
        public bool unlock_challenge_5;
        public bool unlock_challenge_6;
        public bool unlock_cheat_1;
        public bool unlock_cheat_2;
        public bool unlock_cheat_3;
        public bool unlock_cheat_4;
        public bool unlock_cheat_5;
        public bool unlock_cheat_6;
        public bool unlock_lightning;
        public bool unlock_armored;

        public int[] stats_campaign = new int[9];
        public int[] stats_challenge1 = new int[9];
        public int[] stats_challenge2 = new int[9];
        public int[] stats_challenge3 = new int[9];
        public int[] stats_challenge4 = new int[9];
        public int[] stats_challenge5 = new int[9];
        public int[] stats_challenge6 = new int[9];
    }
}
