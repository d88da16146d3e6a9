/*
 * Wraps the XNA AudioEngine with its wave bank and sound bank so gameplay code can play and stop
 * sound cues and a single music cue by name, and set engine global variables. Each Update first
 * turns pause, damage, death and boss state from the shared Global object into music pitch, volume
 * and filter values, then calls engine.Update. The three music setters send a variable only when
 * it differs from the last value sent.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
#endregion

namespace Vectorius {
    public class AudioManager : GameComponent {

        private AudioEngine engine;
        private SoundBank sounds;
        private WaveBank waves;
        public Global global;

        public bool enabled = true;

        /// <summary>
        /// Last value sent for each music variable; starting at -1 lets the first call with any
        /// other value through.
        /// </summary>
        public float old_value_filter = -1, old_value_pitch = -1, old_value_volume = -1;

        /// <summary>
        /// The one music cue playing, or null after StopMusic.
        /// </summary>
        private Cue musicCue;
        // The cue PlayCue last started under each name, kept so StopCue can stop it.
        private Dictionary<string, Cue> played_cues = new Dictionary<string, Cue>();

        /// <summary>
        /// Effect levels from 0 to 1 that AudioEffectsUpdate ramps each call and mixes into the
        /// music variables.
        /// </summary>
        private float pause_filter,
                      damage_filter,
                      death_filter,
                      boss_filter;

        public AudioManager(Game game, string settingsFile, string waveBankFile, string soundBankFile, Global g) : base(game) {
            // The engine is created first because both banks are loaded against it.
            engine = new AudioEngine(settingsFile);
            waves = new WaveBank(engine, waveBankFile);
            sounds = new SoundBank(engine, soundBankFile);

            global = g;
        }

        public void StopAllLoopingSounds() {
            engine.GetCategory("Looping").Stop(AudioStopOptions.AsAuthored);
        }

        /// <summary>
        /// XNA's SoundBank.GetCue hands back a new Cue on each call, owned by the caller.
        /// </summary>
        public Cue GetCue(string cueName) {
            return sounds.GetCue(cueName);
        }

        public void SetBossDying(float value) {
            engine.SetGlobalVariable("BossDying", value);
        }

        public void SetCharge1(float value) {
            engine.SetGlobalVariable("Charge 1", value);
        }
        public void SetCharge2(float value) {
            engine.SetGlobalVariable("Charge 2", value);
        }

        public void SetVortexFilter(float value) {
            engine.SetGlobalVariable("Vortex Loop", value);
        }
        public void SetBurstFilter(float value) {
            engine.SetGlobalVariable("Swarm Loop", value);
        }

        /// <summary>
        /// Skips the engine call when the value matches the last one sent, so calling it every
        /// frame costs nothing while the value holds steady.
        /// </summary>
        public void SetMusicFilter(float value) {
            if (old_value_filter != value) {
                engine.SetGlobalVariable("MusicFilter", value);
                old_value_filter = value;
            }
        }

        public void SetMusicPitch(float value) {
            if (old_value_pitch != value) {
                engine.SetGlobalVariable("MusicPitch", value);
                old_value_pitch = value;
            }
        }

        public void SetMusicVolume(float value) {
            if (old_value_volume != value) {
                engine.SetGlobalVariable("MusicVolume", value);
                old_value_volume = value;
            }
        }

        public void PlayCue(string cueName) {
            if (global.option_sfx) {
                Cue cue = GetCue(cueName);
                cue.Play();
                played_cues[cueName] = cue;
            }
        }

        public void StopCue(string cueName) {
            Cue cue;

            // Stops and disposes the instance PlayCue last started under this name.
            if (played_cues.TryGetValue(cueName, out cue)) {
                cue.Stop(AudioStopOptions.Immediate);
                cue.Dispose();
                played_cues.Remove(cueName);
            }
        }

        /// <summary>
        /// Stops any current music first, so at most one music cue runs; with global.option_music
        /// off, current music keeps playing.
        /// </summary>
        public void PlayMusic(string cueName) {
            if (global.option_music) {
                StopMusic();
                musicCue = GetCue(cueName);
                musicCue.Play();
            }
        }

        /// <summary>
        /// AsAuthored lets the cue end as its sound design defines; clearing musicCue makes a
        /// repeat call do nothing.
        /// </summary>
        public void StopMusic() {
            if (musicCue != null) {
                musicCue.Stop(AudioStopOptions.AsAuthored);
                musicCue.Dispose();
                musicCue = null;
            }
        }

        public override void Update(GameTime gameTime) {
            AudioEffectsUpdate();
            engine.Update();
        }

        public void AudioEffectsUpdate() {
            // While paused, except during a respawn pause, the level rises 0.05 per call and is
            // full after 20 calls; it falls at half that rate, taking 40 calls.
            if(global.paused && !global.respawn_paused) {
                pause_filter = System.Math.Min(1, pause_filter + 0.05f);
            }
            else {
                pause_filter = System.Math.Max(0, pause_filter - 0.025f);
            }

            //0.006 is 2.5-3 Seconds.
            //0.004 is 4 seconds.
            if(global.audio_damaged) {
                // Each damage or death event snaps its level to 1 and clears its flag, so one
                // event starts one decay: at 0.006 per call damage clears in about 167 calls, and
                // death at 0.003 in about 334.
                damage_filter = 1;
                global.audio_damaged = false;
            }
            else {
                damage_filter = System.Math.Max(0, damage_filter - 0.006f);
            }

            if(global.audio_death) {
                death_filter = 1;
                global.audio_death = false;
            }
            else {
                death_filter = System.Math.Max(0, death_filter - 0.003f);
            }

            if(global.audio_boss_dying) {
                // Runs inversely to the boss death timer: a timer of 0.25 gives a level of 0.75.
                boss_filter = 1.0f - global.enemy_manager.GetBossDeathTimer();
            }
            else {
                boss_filter = 0.0f;
            }

            float music_pitch = 0.0f;
            float music_filter = 100.0f;
            float music_volume = 100.0f;

            // Death lowers pitch by up to sin(0.8)*6 ≈ 4.3 and damage raises it by up to 2; with
            // both at 1 the pitch is about -2.3.
            music_pitch = (float)System.Math.Sin(death_filter * 0.8f) * -6.0f + (damage_filter * damage_filter 
                        * 2.0f);

            // For example, a full pause with no boss or ending takes the volume from 100 to 80.
            music_volume -= (pause_filter * 20.0f + boss_filter * 80.0f + global.audio_done * 90.0f);

            music_filter -= (death_filter * 150.0f + damage_filter * 110.0f + boss_filter * 30.0f + pause_filter * 80.0f);

            // Clamped because death alone at 1 would take the filter to -50.
            music_filter = System.Math.Max(0, music_filter);

            SetMusicPitch(music_pitch);
            SetMusicVolume(music_volume);
            SetMusicFilter(music_filter);
        }

        /// <summary>
        /// Music stops before the banks go, and the banks are disposed before the engine they were
        /// loaded into; base.Dispose runs in finally even if one of these throws.
        /// </summary>
        protected override void Dispose(bool disposing) {
            try {

                if (disposing) {
                    StopMusic();

                    if (sounds != null) {
                        sounds.Dispose();
                        sounds = null;
                    }
                    if (waves != null) {
                        waves.Dispose();
                        waves = null;
                    }
                    if (engine != null) {
                        engine.Dispose();
                        engine = null;
                    }
                }
            }
            finally {
                base.Dispose(disposing);
            }
        }

    }
}
