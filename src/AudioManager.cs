/*
 * Wraps the XACT audio engine as one game component that is reached through static methods.
 * Initialize builds the single instance and adds it to the game. RegisterAudioBank then loads a
 * sound bank and a wave bank for each SoundType, keyed by the enum's integer value, and the get
 * and play methods look them up there. Positional cues from Play3DCue go into a shared list and
 * are re-applied against the shared listener on every Update until they stop. Stopped cues are
 * then disposed and their holders are pooled for reuse. Dispose releases the banks before the
 * engine.
 */
namespace Dancing
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Audio;
    using System.Collections.Generic;

    public class AudioManager : GameComponent
    {
        /// <summary>
        /// The single instance that every static method acts on; it stays null until Initialize
        /// runs. GetCue and PlayCue check for null, while RegisterAudioBank, UnregisterAudioBank,
        /// setVolumes and Play3DCue expect Initialize to have run first.
        /// </summary>
        private static AudioManager audioManager = null;
        /// <summary>
        /// Shared listener for every 3D cue. Replacing it through Listener takes effect on the next
        /// Apply3D, including the per-frame updates of cues that are already playing.
        /// </summary>
        private static AudioListener listener = new AudioListener();
        /// <summary>
        /// One emitter is reused for all cues. Apply3D overwrites its position, orientation and
        /// velocity just before each use, so nothing carries over from one cue to the next.
        /// </summary>
        private static AudioEmitter emitter = new AudioEmitter();
        /// <summary>
        /// Cues started by Play3DCue that Update has not yet found stopped.
        /// </summary>
        private static List<Cue3D> activeCues = new List<Cue3D>();
        /// <summary>
        /// Holders of finished cues, which Play3DCue reuses before allocating new ones. Only the
        /// holder is reused, because its cue is disposed before it is pushed.
        /// </summary>
        private static Stack<Cue3D> cuePool = new Stack<Cue3D>();
        private AudioEngine audioEngine;
        /// <summary>
        /// Keyed by (int)SoundType, with one sound bank and one wave bank per type, both loaded by
        /// RegisterAudioBank.
        /// </summary>
        private Dictionary<int, SoundBank> soundBanks = new Dictionary<int, SoundBank>();
        private Dictionary<int, WaveBank> waveBanks = new Dictionary<int, WaveBank>();

        /// <summary>
        /// Without audio hardware the engine stays null. GetCue and PlayCue then do nothing and
        /// return null. The sound system is started first, as it is what finds the hardware missing.
        /// </summary>
        private AudioManager(Game game, string settingsFile) : base(game)
        {
            try
            {
                SoundEffect.Initialize();
                this.audioEngine = new AudioEngine(settingsFile);
            }
            catch (NoAudioHardwareException)
            {
                this.audioEngine = null;
                foreach (SoundBank bank in this.soundBanks.Values)
                {
                    bank.Dispose();
                }
                foreach (WaveBank waveBank in this.waveBanks.Values)
                {
                    waveBank.Dispose();
                }
            }
        }

        /// <summary>
        /// Copies the cue's stored position and velocity into the shared emitter and applies them
        /// against the shared listener. Forward and Up are set to zero vectors, so the emitter has
        /// no facing direction.
        /// </summary>
        private static void Apply3D(Cue3D cue3D)
        {
            emitter.Position = cue3D.Position;
            emitter.Forward = Vector3.Zero;
            emitter.Up = Vector3.Zero;
            emitter.Velocity = cue3D.Velocity;
            cue3D.Cue.Apply3D(listener, emitter);
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true. The finally block makes the base
        /// component's Dispose run even if a bank's Dispose throws. Banks are released before the
        /// engine that created them. The engine field is then set to null, so GetCue and PlayCue
        /// afterwards return early, as they do on a machine without audio hardware.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    foreach (SoundBank bank in this.soundBanks.Values)
                    {
                        bank.Dispose();
                    }
                    foreach (WaveBank waveBank in this.waveBanks.Values)
                    {
                        waveBank.Dispose();
                    }
                    this.waveBanks.Clear();
                    this.soundBanks.Clear();
                    if (this.audioEngine != null)
                    {
                        this.audioEngine.Dispose();
                        this.audioEngine = null;
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Looks up a cue by name in the type's sound bank without playing it, leaving the caller
        /// to play and dispose it. It returns null when Initialize has not run or no engine exists.
        /// </summary>
        public static Cue GetCue(SoundType soundType, string cueName)
        {
            // Both banks for the type must be present, because the sound bank's cues draw their
            // wave data from the wave bank.
            if (((audioManager != null) && (audioManager.audioEngine != null)) && ((audioManager.soundBanks[(int) soundType] != null) && (audioManager.waveBanks[(int) soundType] != null)))
            {
                return audioManager.soundBanks[(int) soundType].GetCue(cueName);
            }
            return null;
        }

        /// <summary>
        /// Each call replaces the static instance. The component is added to the game only when a
        /// game is passed, and without that registration the game does not call its Update.
        /// </summary>
        public static void Initialize(Game game, string settingsFile)
        {
            audioManager = new AudioManager(game, settingsFile);
            if (game != null)
            {
                game.Components.Add(audioManager);
            }
        }

        /// <summary>
        /// Takes a holder from the pool or creates one, fetches a fresh cue, positions it, plays
        /// it, and tracks it in activeCues so that Update keeps applying its position. It reads the
        /// type's bank directly, so Initialize and RegisterAudioBank for that type must have run
        /// first.
        /// </summary>
        public static Cue Play3DCue(SoundType soundType, string cueName, Vector3 position, Vector3 velocity)
        {
            Cue3D item;
            if (cuePool.Count > 0)
            {
                item = cuePool.Pop();
            }
            else
            {
                item = new Cue3D();
            }
            item.Cue = audioManager.soundBanks[(int) soundType].GetCue(cueName);
            item.Position = position;
            item.Velocity = velocity;
            // Positioning before Play makes the cue start at its given place instead of being
            // moved there after it has begun.
            Apply3D(item);
            item.Cue.Play();
            activeCues.Add(item);
            // The returned cue is still tracked in activeCues, and Update disposes it once it
            // stops, so a caller that holds it past that point holds a disposed cue.
            return item.Cue;
        }

        /// <summary>
        /// Fire-and-forget playback: the sound bank plays the cue by name and returns no handle, so
        /// the sound cannot be stopped or positioned later.
        /// </summary>
        public static void PlayCue(SoundType soundType, string cueName)
        {
            if (((audioManager != null) && (audioManager.audioEngine != null)) && ((audioManager.soundBanks[(int) soundType] != null) && (audioManager.waveBanks[(int) soundType] != null)))
            {
                audioManager.soundBanks[(int) soundType].PlayCue(cueName);
            }
        }

        /// <summary>
        /// Bank files are named after the enum member, as Content/Audio/&lt;name&gt;.xsb and .xwb.
        /// Registering an already registered type keeps the existing banks. Without an engine
        /// nothing is registered.
        /// </summary>
        public static void RegisterAudioBank(SoundType soundType)
        {
            if (audioManager.audioEngine == null)
            {
                return;
            }
            if (!audioManager.soundBanks.ContainsKey((int) soundType))
            {
                audioManager.soundBanks.Add((int) soundType, new SoundBank(audioManager.audioEngine, "Content/Audio/" + soundType.ToString() + ".xsb"));
            }
            if (!audioManager.waveBanks.ContainsKey((int) soundType))
            {
                audioManager.waveBanks.Add((int) soundType, new WaveBank(audioManager.audioEngine, "Content/Audio/" + soundType.ToString() + ".xwb"));
            }
        }

        /// <summary>
        /// Pushes the saved music and effects volumes into the engine's global variables
        /// MusicVolume and SFXVolume. Any exception is swallowed, so with no manager or no engine
        /// the volumes simply stay unchanged.
        /// </summary>
        public static void setVolumes()
        {
            try
            {
                audioManager.audioEngine.SetGlobalVariable("MusicVolume", SaveLoadComponent.musicVolume);
                audioManager.audioEngine.SetGlobalVariable("SFXVolume", SaveLoadComponent.sfxVolume);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Banks are disposed and removed from the lookup.
        /// </summary>
        public static void UnregisterAudioBank(SoundType soundType)
        {
            // Types that were never registered are ignored.
            if (audioManager.soundBanks.ContainsKey((int) soundType))
            {
                audioManager.soundBanks[(int) soundType].Dispose();
                audioManager.soundBanks.Remove((int) soundType);
            }
            if (audioManager.waveBanks.ContainsKey((int) soundType))
            {
                audioManager.waveBanks[(int) soundType].Dispose();
                audioManager.waveBanks.Remove((int) soundType);
            }
        }

        /// <summary>
        /// Walks activeCues with a manual index. A stopped cue is disposed, its holder is pooled
        /// and its entry is removed in place without advancing i, so the next cue slides into slot
        /// i. A live cue is re-applied and i moves on. Example: for A (stopped), B, C, A is removed
        /// at index 0, then B is checked at 0 and C at 1.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < activeCues.Count; )
            {
                Cue3D item = activeCues[i];
                if (item.Cue.IsStopped)
                {
                    item.Cue.Dispose();
                    cuePool.Push(item);
                    activeCues.RemoveAt(i);
                }
                else
                {
                    Apply3D(item);
                    i++;
                }
            }
            // The engine is updated after this frame's cue positions have been applied, and the
            // call is skipped when there is no engine.
            if (this.audioEngine != null)
            {
                this.audioEngine.Update();
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Callers move the listener by replacing this object or changing its fields; each Apply3D
        /// reads whatever it holds at that moment.
        /// </summary>
        public static AudioListener Listener
        {
            get
            {
                return listener;
            }
            set
            {
                listener = value;
            }
        }

        /// <summary>
        /// Pairs a cue with the position and velocity it was started with. Nothing in the manager
        /// changes these values after Play3DCue, so Update re-applies the same place each frame.
        /// </summary>
        private class Cue3D
        {
            public Cue Cue;
            public Vector3 Position;
            public Vector3 Velocity;
        }
    }
}
