/*
 * Keeps a top-five score table in parallel arrays ordered from highest score down, together with
 * running totals across all plays. Initialize must run before AddNewStats or Copy, since those
 * methods index into the arrays. Because Stats is a struct holding array references, copying the
 * struct shares the arrays, while Copy writes the elements into the target's own arrays.
 */
using EasyStorage;

namespace Vectorius
{
    public struct Stats
    {

        public bool challenge;

        public int[] scores;
        public int[] wave_start;
        public int[] wave_end;
        public int[] enemies;
        public int[] seconds;

        public int total_plays;
        public int total_enemies;
        public int total_seconds;

        public void Initialize(bool chlg)
        {
            scores = new int[5];
            wave_start = new int[5];
            wave_end = new int[5];
            enemies = new int[5];
            seconds = new int[5];
            for (int i = 0; i < 5; i++)
            {
                scores[i] = 0;
                wave_start[i] = 0;
                wave_end[i] = 0;
                enemies[i] = 0;
                seconds[i] = 0;
            }

        }

        /// <summary>
        /// The totals grow on every call, even when the score does not make the table. The new
        /// score goes into the first slot whose score it beats. It must be strictly higher, so a
        /// tie ranks below the existing entry, and a score of 0 never enters a table that is still
        /// all zeros.
        /// </summary>
        public bool AddNewStats(int scr, int w_start, int w_end, int enmy, int sec)
        {
            total_plays += 1;

            total_enemies += enmy;
            total_seconds += sec;

            for (int i = 0; i < 5; i++)
            {

                if (scr > scores[i])
                {
                    InsertScore(i, scr, w_start, w_end, enmy, sec);
                    return true;
                }
            }
            return false;
        }

        private void InsertScore(int index, int scr, int w_start, int w_end, int enmy, int sec)
        {

            // Works from slot 4 down to index, moving each entry down one place, then writes the
            // new entry at index. Example: with index 2, slot 3 moves to 4, slot 2 moves to 3, and
            // the new score goes into slot 2. The old slot 4 entry is dropped.
            for (int j = 4; j > (index - 1); j--)
            {
                if (index != j)
                {
                    scores[j] = scores[j - 1];
                    wave_start[j] = wave_start[j - 1];
                    wave_end[j] = wave_end[j - 1];
                    enemies[j] = enemies[j - 1];
                    seconds[j] = seconds[j - 1];
                }
                else
                {
                    scores[j] = scr;
                    wave_start[j] = w_start;
                    wave_end[j] = w_end;
                    enemies[j] = enmy;
                    seconds[j] = sec;
                }

            }
        }


        public void Copy(Stats s)
        {
            // Copies into the arrays this value already holds, so both this Stats and s must have
            // been initialized.
            for (int i = 0; i < 5; i++)
            {

                scores[i] = s.scores[i];
                wave_start[i] = s.wave_start[i];
                wave_end[i] = s.wave_end[i];
                enemies[i] = s.enemies[i];
                seconds[i] = s.seconds[i];
            }
            total_plays = s.total_plays;
            total_enemies = s.total_enemies;
            total_seconds = s.total_seconds;
        }

    }
}
