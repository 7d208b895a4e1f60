/*
 * Singleton that persists across scene loads and plays gameplay music. It can switch to a separate
 * UI music source and sets the mixer's music volume from the saved setting. Every fade reads
 * DataManager.Data.MusicVolume and runs through DOTween over one or two seconds; a saved volume of
 * zero skips the fade-ins. The first instance survives scene loads, and later copies destroy
 * themselves.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

namespace Script.GamePlay.Audio
{
    public class MusicPlayer : MonoBehaviour
    {
        public static MusicPlayer Instance { get; private set; }

        public AudioMixer MasterMixer;
        private AudioSource _music;
        public AudioSource UIMusic;

        private void Awake()
        {
            // Only the first instance keeps a reference to its AudioSource in _music; any later
            // instance is destroyed.
            if (Instance == null) {
                DontDestroyOnLoad(gameObject);
                Instance = this;
                _music = GetComponent<AudioSource>();
            } else if(Instance != this) {
                Destroy(gameObject);
            }
            
        }

        private void Start()
        {
            UnMute();
            _music.Play();
        }

        public void CrossFadeToUIMusic()
        {
            UIMusic.volume = 0f;
            UIMusic.Play();

            float musicVolume = DataManager.Data.MusicVolume;
            // At volume 0, UIMusic starts silent and _music keeps playing unfaded.
            if (musicVolume > 0) {
                _music.DOFade(0f, 1f).OnComplete(()=> { 
                    _music.Stop();
                });
                UIMusic.DOFade(musicVolume, 1f);
            }
        }

        public void FadeDown(float amount = .7f)
        {
            // While gameplay music is playing, this call only fades it out and starts UIMusic at
            // zero volume; amount is not used on this path.
            if (_music.isPlaying)
            {
                _music.DOFade(0f, 1f).OnComplete(()=> { 
                    _music.Stop();

                    UIMusic.volume = 0f;
                    UIMusic.Play();
                    
                });
                return;
            }

            float musicVolume = DataManager.Data.MusicVolume;
            if (musicVolume > 0) {
                // With a saved volume of 0.8 and the default amount of 0.7, UIMusic fades to 0.56
                // over two seconds.
                musicVolume *= amount;
                UIMusic.DOFade(musicVolume, 2f);
            }
        }
        
        public void FadeUp(float amount = .7f)
        {
            float musicVolume = DataManager.Data.MusicVolume;
            if (musicVolume > 0) {
                // Caps the target at the saved volume: amount 0.7 with a volume of 0.5 fades to
                // 0.5.
                if(amount > musicVolume)
                    amount = musicVolume;
                
                UIMusic.DOFade(amount, 2f);
            }
        }

        #region Utils

        public void Mute() {
            MasterMixer.SetFloat("MusicVolume", linearToDecibel(0f));
        }

        public void UnMute() {
            MasterMixer.SetFloat("MusicVolume", linearToDecibel(DataManager.Data.MusicVolume));
        }

        private float linearToDecibel(float linear) {

            if (linear == 0f)
            {
                // Log10(0) is negative infinity, so zero maps to -144 dB instead.
                return -144.0f;
            }
            // For example, 0.5 gives about -6.02 dB and 1 gives 0 dB.
            return 20.0f * Mathf.Log10(linear);
        }

        #endregion
    }
}
