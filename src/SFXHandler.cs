/*
 * Plays announcer lines and pooled positional effect sounds, and sets mixer volumes. Announcer
 * clips are copied once from a serialized provider on first access and picked by a member's
 * position in a private enum, so the enum order must match the clip array order. Each effect kind
 * owns an array of sources used round-robin, and Dispose, run from OnDestroy, stops every pooled
 * source. Mute and UnMute convert linear volumes to decibels and write them into named mixer
 * parameters.
 */
using System.Linq;
using Script.Extensions;
using UnityEngine;
using UnityEngine.Audio;
using Script.Data;

public class SFXHandler : MonoBehaviour
{
   public AudioMixer MasterMixer;
   /// <summary>
   /// Members are used as indices into Announcer1, so Star1 is clip 0 and PoorStart is clip 11;
   /// inserting or reordering a member shifts every lookup after it.
   /// </summary>
   enum _annoncerOffset { Star1, Star2, Star3, GreenLight, HighCar, Intro, LevelFailed1, LevelFailed2, NoRecord, PerfectStart, HightScore, PoorStart}
   public AudioSource[] GlassSFX;
   /// <summary>
   /// Index of the next source to play in GlassSFX; the other offsets below work the same way for
   /// their own arrays.
   /// </summary>
   private int _glassSFXOffset;

   public AudioSource[] ExplosionSFX;
   private int _explosionSFXOffset;

   public AudioSource[] MetalImpactSFX;
   private int _metalImpactSFXOffset;

   public AudioSource[] FireSFX;
   private int _fireSFXOffset;

   private AudioClip[] _announcer;
   [SerializeField]
   private AnouncerDataProvider _anouncerDataProvider;
   [SerializeField]
   private AnouncerDataHolder _anouncerDataHolder;

   public AudioSource AnnouncerAudioSource;

   public AudioClip[] Announcer1 {
      get {
         if (_announcer == null)
         {
            if (DataManager.Data.AnnouncerType > 0)
            {
               // The saved announcer: the arena shop numbers its announcers from 1 in the order of its list.
               PriceData announcer = DataManager.Data.Prices.GetArena().Where(e => e.Type == "announcer").ElementAt(DataManager.Data.AnnouncerType - 1);
               _anouncerDataProvider.AnnouncerReplic = _anouncerDataHolder.GetReplicsByAnnouncerName(announcer.ProductID);
            }
            // The clone is taken once and the provider reference is dropped, so later reads return
            // the cached copy and never see later changes to the provider's array.
            _announcer = (AudioClip[])_anouncerDataProvider.AnnouncerReplic.Clone();
            _anouncerDataProvider = null;
         }
         return _announcer;
      }
   }

   void OnDestroy()
   {
      Dispose();
   }
   public void Dispose()
   {
	  foreach (AudioSource item in GlassSFX)
	  {
		 item.Stop();
	  }
	  foreach (AudioSource item in ExplosionSFX)
	  {
		 item.Stop();
	  }
	  foreach (AudioSource item in MetalImpactSFX)
	  {
		 item.Stop();
	  }
	  foreach (AudioSource item in FireSFX)
	  {
		 item.Stop();
	  }
	  
   }

	public void Mute()
	{
		Debug.Log("SFXHandler::Mute: 0");
		// Both parameters go to -144 dB, the floor that linearToDecibel gives for zero.
		MasterMixer.SetFloat("GamePlaySFX", linearToDecibel(0.0f));
		MasterMixer.SetFloat("GamePlayMusik", linearToDecibel(0.0f));
   }

   public void UnMute()
   {
      Debug.Log("SFXHandler::UnMute: " + DataManager.Data.SFXVolume);

      MasterMixer.SetFloat("GamePlaySFX", linearToDecibel(DataManager.Data.SFXVolume));
      MasterMixer.SetFloat("GamePlayMusik", linearToDecibel(DataManager.Data.MusicVolume));
      // This parameter is sent linear 0, which is -144 dB, the same floor that Mute uses.
      MasterMixer.SetFloat("MusicVolume", linearToDecibel(0f));

   }

   public void PlayIntroduction()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.Intro];
      AnnouncerAudioSource.Play();
   }

   public void PlayGoGoGo()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.GreenLight];
      AnnouncerAudioSource.Play();

   }

   public void PlayFlyingCar()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.HighCar];
      AnnouncerAudioSource.Play();

   }

   public void PlayStar1()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.Star1];
      AnnouncerAudioSource.Play();

   }
   public void PlayStar2()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.Star2];
      AnnouncerAudioSource.Play();

   }

   public void PlayStar3()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.Star3];
      AnnouncerAudioSource.Play();

   }

   /// <summary>
   /// The one-star result plays the LevelFailed1 clip, and PlayResults2Star plays the LevelFailed2
   /// clip.
   /// </summary>
   public void PlayResults1Star()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.LevelFailed1];
      AnnouncerAudioSource.Play();
   }

   public void PlayResults2Star()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.LevelFailed2];
      AnnouncerAudioSource.Play();
   }

   public void PlayLevelCompleteNoRecord()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.NoRecord];
      AnnouncerAudioSource.Play();
   }

   public void PlayLevelCompleteWithRecord()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.HightScore];
      AnnouncerAudioSource.Play();
   }

   public void RequestGlass(Vector2 position)
   {
      AudioSource currentGlass = GlassSFX[_glassSFXOffset];
      currentGlass.transform.position = position;
      currentGlass.Play();
      // Round-robin: with three sources the offset runs 0, 1, 2, 0, so the fourth request restarts
      // the first source even if it is still playing; each array needs at least one source.
      if (++_glassSFXOffset == GlassSFX.Length)
      {
         _glassSFXOffset = 0;
      }
   }

   public void RequestExplosion(Vector2 position)
   {
      AudioSource currentExplosion = ExplosionSFX[_explosionSFXOffset];
      currentExplosion.transform.position = position;
      currentExplosion.Play();
      if (++_explosionSFXOffset == ExplosionSFX.Length)
      {
         _explosionSFXOffset = 0;
      }
   }

   public void RequestMetalImpact(Vector2 position)
   {
      AudioSource currentMetalImpact = MetalImpactSFX[_metalImpactSFXOffset];
      currentMetalImpact.transform.position = position;
      currentMetalImpact.Play();
      if (++_metalImpactSFXOffset == MetalImpactSFX.Length)
      {
         _metalImpactSFXOffset = 0;
      }
   }

   public void RequestFire(Vector2 position)
   {
      AudioSource currentSingleSfxSource = FireSFX[_fireSFXOffset];
      currentSingleSfxSource.transform.position = position;
      currentSingleSfxSource.Play();
      if (++_fireSFXOffset == FireSFX.Length)
      {
         _fireSFXOffset = 0;
      }
   }

   private float linearToDecibel(float linear)
   {
      float dB;

      // Converts a linear gain to decibels by 20·log10: 1 gives 0 dB, 0.5 about -6 dB and 0.1
      // gives -20 dB; zero, whose log is minus infinity, is pinned to -144 dB.
      if (linear != 0)
         dB = 20.0f * Mathf.Log10(linear);
      else
         dB = -144.0f;

      return dB;
   }

   public void PlayPerfectStart()
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.PerfectStart];
      AnnouncerAudioSource.Play();
   }

   public void PlayPooreStart() 
   {
      AnnouncerAudioSource.clip = Announcer1[(int)_annoncerOffset.PoorStart];
      AnnouncerAudioSource.Play();
   }
}
