/*
 * Plays sound effects and music through AudioSource components added to the manager's own game
 * object. DoAwake merges the sound and music entities into one dictionary keyed by id, creates the
 * music source, adds an AudioListener and subscribes to music-volume changes. PlaySound takes a
 * pooled source, or creates one when none is free, and returns it to the pool once the clip's
 * length has passed. Music runs in one of two coroutines: PlayingMusic repeats a single id, and
 * PlayingGameMusic picks clips from gameMusicIds. Each clip's volume is raised at its start and
 * lowered to zero near its end, and a pause holds the loop before the next clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TimeManagerEngine
{
    /// <summary>
    /// Inspector-configured pairing of an id with a clip and a volume multiplier that scales the
    /// player's volume settings.
    /// </summary>
    [System.Serializable]
    public class AudioClipEntity
    {
        [SerializeField]
        private AudioClipId id;
        [SerializeField]
        private AudioClip targetAudioClip;
        [SerializeField]
        private float volume = 1.0f;

        public AudioClipId Id 
        { 
            get
            {
                return this.id;
            }
        }
        public AudioClip TargetAudioClip 
        { 
            get 
            { 
                return this.targetAudioClip; 
            } 
        }
        public float Volume 
        { 
            get 
            { 
                return this.volume; 
            } 
        }
    }

    public class AudioManager : wqGlobalSingletonBehaviour<AudioManager>
    {
        [SerializeField]
        private List<AudioClipEntity> soundAudioClipEntities;
        [SerializeField]
        private List<AudioClipEntity> musicAudioClipEntities;
        [SerializeField]
        private List<AudioClipId> gameMusicIds;

        /// <summary>
        /// Pool of sources not currently playing a one-shot sound. It grows only when every
        /// existing source is busy.
        /// </summary>
        private List<AudioSource> freeSoundSources = new List<AudioSource>();
        private AudioSource musicSource;
        /// <summary>
        /// Built in DoAwake from both lists. Dictionary.Add throws if an id appears twice,
        /// including once in each list.
        /// </summary>
        private Dictionary<AudioClipId, AudioClipEntity> cachedAudioClipEntities;
        /// <summary>
        /// Null until the first music clip starts. Volume updates and fades read this clip's
        /// multiplier.
        /// </summary>
        private AudioClipEntity currentPlayingMusicClip;
        public void UpdateMusic()
        {
            if (currentPlayingMusicClip != null)
            {
                // Example: a MusicVolume of 50 and a clip volume of 0.8 give 0.4. A fade still in
                // progress overwrites this value on its next frame.
                musicSource.volume = (Player.Instance.MusicVolume)/100f * currentPlayingMusicClip.Volume;
            }
        }

        public override void DoAwake()
        {
            base.DoAwake();
            Player.I.event_music_volume_changed += this.UpdateMusic;
            this.gameObject.AddComponent<AudioListener>();
            this.musicSource = this.CreateNewAudioSource();
            this.cachedAudioClipEntities = new Dictionary<AudioClipId, AudioClipEntity>();
            if (this.soundAudioClipEntities != null)
            {
                foreach (AudioClipEntity entity in soundAudioClipEntities)
                {
                    this.cachedAudioClipEntities.Add(entity.Id, entity);
                }
            }
            if (this.musicAudioClipEntities != null)
            {
                foreach (AudioClipEntity entity in musicAudioClipEntities)
                {
                    this.cachedAudioClipEntities.Add(entity.Id, entity);
                }
            }
        }

        private AudioSource CreateNewAudioSource()
        {
            AudioSource source = this.gameObject.AddComponent<AudioSource>();
            // Sources do not loop, so the music coroutines must restart each clip themselves.
            source.loop = false;
            return source;
        }

        #region Audio Playing
        /// <summary>
        /// Random.Range with ints excludes its maximum, hence the +1. With both bounds at 1, each
        /// game-music round plays exactly one clip.
        /// </summary>
        private const int MIN_MUSIC_CLIPS_IN_ROW = 1;
        private const int MAX_MUSIC_CLIPS_IN_ROW = 1;

        private const int SILENCE_TIME_SECONDS = 0;
        private const float FADE_TIME_SECONDS = 1.0f;

        /// <summary>
        /// True while PlayingGameMusic runs. It blocks a second instance and tells PlayingMusic to
        /// stop it.
        /// </summary>
        private bool gameMusicPlayingNow = false;

        private Coroutine musicCoroutine = null;

        public bool musicPaused = false;

        public void PlaySound(AudioClipId soundId, float delay = 0.0f)
        {
            // Any non-zero delay, compared exactly, reschedules the call through a coroutine that
            // later calls PlaySound with no delay.
            if (!delay.Equals(0.0f))
            {
                this.StartCoroutine(PlaySoundDelayed(soundId, delay));
                return;
            }
            if (freeSoundSources.Count == 0)
            {
                freeSoundSources.Add(CreateNewAudioSource());
            }

            AudioSource source = freeSoundSources[0];
            freeSoundSources.Remove(source);

            // For an unknown id the borrowed source goes back to the pool and nothing plays.
            if (!this.cachedAudioClipEntities.ContainsKey(soundId))
            {
                freeSoundSources.Add(source);
                return;
            }
            source.clip = this.cachedAudioClipEntities[soundId].TargetAudioClip;
            // Example: an entity volume of 0.5 and a SoundVolume of 80 give 0.4.
            source.volume = this.cachedAudioClipEntities[soundId].Volume * (Player.Instance.SoundVolume)/100;
            source.Play();

            this.StartCoroutine(MakeSoundAudioSourceFree(source, this.cachedAudioClipEntities[soundId].TargetAudioClip.length));
        }

        private IEnumerator MakeSoundAudioSourceFree(AudioSource source, float delay)
        {
            yield return new WaitForSeconds(delay);
            source.Stop();
            freeSoundSources.Add(source);
        }

        private IEnumerator PlaySoundDelayed(AudioClipId soundId, float delay)
        {
            yield return new WaitForSeconds(delay);
            PlaySound(soundId);
            yield break;
        }

        public void PlayMusic(AudioClipId musicId)
        {
            if (this.musicCoroutine != null)
            {
                this.StopCoroutine(this.musicCoroutine);
            }
            this.musicCoroutine = this.StartCoroutine(PlayingMusic(musicId));
        }

        public void PauseMusic()
        {            
            // Only has an effect while a music coroutine is recorded or game music is running.
            // ResumeMusic additionally requires a prior pause.
            if (this.musicCoroutine != null || this.gameMusicPlayingNow)
            {
                this.musicPaused = true;
                this.musicSource.Pause();
            }
        }

        public void ResumeMusic()
        {
            if ((this.musicCoroutine != null || this.gameMusicPlayingNow) && this.musicPaused)
            {
                this.musicPaused = false;
                this.musicSource.Play();
            }
        }

        private IEnumerator PlayingMusic(AudioClipId musicId)
        {
            if (this.gameMusicPlayingNow)
            {
                // Stopping by name only affects coroutines started by name, which is why
                // PlayGameMusic uses the string overload.
                this.StopCoroutine("PlayingGameMusic");
                this.gameMusicPlayingNow = false;
            }
            if (currentPlayingMusicClip != null)
            {
                // The clip already playing is faded to silence before the new one starts.
                yield return this.StartCoroutine(MusicFadeIn());
            }
            while (true)
            {
                while (this.musicPaused)
                {
                    yield return null;
                }
                // If the id is unknown but an earlier clip exists, the source is not restarted,
                // and the fade and wait steps use the earlier clip.
                if (this.cachedAudioClipEntities.ContainsKey(musicId))
                {
                    this.currentPlayingMusicClip = cachedAudioClipEntities[musicId];
                    this.musicSource.clip = this.currentPlayingMusicClip.TargetAudioClip;
                    this.musicSource.volume = 0;
                    this.musicSource.Play();
                }
                else if (this.currentPlayingMusicClip == null)
                {
                    yield break;
                }
                yield return this.StartCoroutine(MusicFadeOut());
                // Leaves two seconds for the fades. Example: for a 60-second clip, about 1 s of
                // rising volume, a 58 s wait and about 1 s of falling volume make each pass about
                // 60 s.
                yield return new WaitForSeconds(this.currentPlayingMusicClip.TargetAudioClip.length - 2.0f);
                yield return this.StartCoroutine(MusicFadeIn());
            }
        }

        public void PlayGameMusic()
        {
            // Started by name so that PlayingMusic can stop it with StopCoroutine(string).
            this.StartCoroutine("PlayingGameMusic");
        }

        private IEnumerator PlayingGameMusic()
        {
            if (this.gameMusicPlayingNow)
            {
                yield break;
            }
            // Stops the single-track loop, fades the current clip out, and clears the handle so
            // Pause and Resume depend on gameMusicPlayingNow.
            if (this.musicCoroutine != null)
            {
                this.StopCoroutine(this.musicCoroutine);
                yield return this.StartCoroutine(MusicFadeIn());
                this.musicCoroutine = null;
            }
            this.gameMusicPlayingNow = true;
            while (true)
            {
                List<AudioClipId> goingPlayMusicClips = new List<AudioClipId>();
                if (this.gameMusicIds == null)
                {
                    yield break;
                }
                foreach (AudioClipId musicClip in this.gameMusicIds)
                {
                    goingPlayMusicClips.Add(musicClip);
                }

                int targetClipsCount = UnityEngine.Random.Range(MIN_MUSIC_CLIPS_IN_ROW, MAX_MUSIC_CLIPS_IN_ROW + 1);

                while (goingPlayMusicClips.Count > targetClipsCount)
                {
                    // Random entries are removed until the target count remains. Example: three
                    // ids and a target of 1 remove two at random.
                    goingPlayMusicClips.RemoveAt(UnityEngine.Random.Range(0, goingPlayMusicClips.Count));
                }

                foreach (AudioClipId musicClip in goingPlayMusicClips)
                {
                    while (this.musicPaused)
                    {
                        yield return null;
                    }
                    // The indexer throws if an id in gameMusicIds is missing from the dictionary.
                    this.currentPlayingMusicClip = cachedAudioClipEntities[musicClip];
                    this.musicSource.clip = this.currentPlayingMusicClip.TargetAudioClip;
                    this.musicSource.volume = 0;
                    this.musicSource.Play();

                    yield return this.StartCoroutine(MusicFadeOut());
                    yield return new WaitForSeconds(this.currentPlayingMusicClip.TargetAudioClip.length - 2.0f);
                    yield return this.StartCoroutine(MusicFadeIn());
                }

                yield return new WaitForSeconds(SILENCE_TIME_SECONDS);
            }
        }

        private IEnumerator MusicFadeIn()
        {
            float elapsedTime = 0.0f;
            while (elapsedTime <= FADE_TIME_SECONDS)
            {
                // The starting level is recomputed each frame so that volume changes made during
                // the fade take effect. The result is cached × (1 − t), so cached 0.6 at t = 0.5
                // gives 0.3.
                float cachedVolume = this.currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume)/100;
                float delta = (elapsedTime / FADE_TIME_SECONDS) * cachedVolume;
                this.musicSource.volume = Mathf.MoveTowards(cachedVolume, 0.0f, delta);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            // Forces exact silence, since the last frame may stop short of zero.
            this.musicSource.volume = 0;
            yield break;
        }

        private IEnumerator MusicFadeOut()
        {
            float elapsedTime = 0.0f;
            // The start level is captured once, while the target follows the current settings.
            // Each frame the volume moves from start toward target by the elapsed fraction of the
            // gap.
            float cachedVolume = this.musicSource.volume;
            while (elapsedTime <= FADE_TIME_SECONDS)
            {
                float targetVolume = this.currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume)/100;
                float delta = (elapsedTime / FADE_TIME_SECONDS) * Mathf.Abs(cachedVolume - targetVolume);
                this.musicSource.volume = Mathf.MoveTowards(cachedVolume, targetVolume, delta);
                elapsedTime += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact target, because the loop can end a frame before reaching it.
            this.musicSource.volume = this.currentPlayingMusicClip.Volume * (Player.Instance.MusicVolume)/100;
            yield break;
        }
        #endregion
    }
}
