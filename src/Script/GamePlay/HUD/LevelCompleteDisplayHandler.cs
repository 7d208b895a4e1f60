/*
 * Builds and animates the end-of-level results screen. Init reads the finished run from the game
 * controller, raises a bonus event for each condition met, then tallies the stored bonus amounts
 * into bonus score and XP before fading the canvas in. Once that fade completes,
 * startUpdateSequence fades in each active bonus row and tweens the completion percentage and
 * score upward. When the percentage tween ends, startStarsDisplay reveals stars, adjusts crowd
 * level and record, and plays crowd audio and fireworks. Cash and stars are guarded by
 * _hasAwardedCash and _hasAwardedStars, so pressing Next mid-animation does not repeat them;
 * Restart and Next stop coroutines and tweens and fade the canvas out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Script.Base;
using Script.Data;
using Script.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Script.GamePlay.HUD
{
	public class LevelCompleteDisplayHandler : MonoBehaviour
	{
		/// <summary>
		/// Raised from OnNextPressed after the screen starts closing; static so listeners need no
		/// reference to this instance.
		/// </summary>
		public delegate void NextLevelSelected();

		public static event NextLevelSelected OnNextLevelSelected;

		/// <summary>
		/// Init raises OnBonusEarned with names that are the same strings as the _bonusLookUps
		/// keys, plus an amount such as an explosion count.
		/// </summary>
		public delegate void BonusEarned(string bonusName, float amount);

		public static event BonusEarned OnBonusEarned;

		/// <summary>
		/// Raised once per Init, at the end of populateBonusAmounts, with the bonus score tallied
		/// from every shown row.
		/// </summary>
		public static event Action<int> OnBonusCountCompleted;

		public ScrollRect ScrollRect;

		public Image star1;
		public Image star2;
		public Image star3;

		public TextMeshProUGUI CompletePercentage;
		public TextMeshProUGUI RecordPercentage;
		public TextMeshProUGUI CoinsAwaredText;

		/// <summary>
		/// Read in Init; populateAmount adds to its BonusScore, and the tweens read Score,
		/// BonusScore and CompletePercentage from it.
		/// </summary>
		private GameResult _gameResult;
		/// <summary>
		/// Set by incPercentage when the counted value reaches the stored record, then read by
		/// startStarsDisplay.
		/// </summary>
		private bool _newRecordSet;
		/// <summary>
		/// Used only to choose bonuses in Init; the displayed percentage comes from
		/// _gameResult.CompletePercentage instead.
		/// </summary>
		private int _completePercentage;
		private Vector3 _punchSize = new Vector3(1.2f, 1.2f, 1.2f);

		public TextMeshProUGUI BonusScoreText;
		public TextMeshProUGUI ScoreText;

		public Transform ScrollHolder;

		[SerializeField] private GameObject _buttonsHolder;

		public Button TryAgainButton;
		public GameObject TimeLocked;
		private TextMeshProUGUI _timeLockedText;
		/// <summary>
		/// One-second step subtracted on each tick of countingDownHandler.
		/// </summary>
		TimeSpan _secondCount = new TimeSpan(0, 0, 0, 1, 0);

		public GameObject ShareButton;

		public RectTransform ScrollerHitArea;

		/// <summary>
		/// Captured in Awake and restored at the start of each Init, so the hit area does not keep
		/// an earlier run's offset.
		/// </summary>
		private Vector3 _scrollerHitAreaDefaultPos;

		[Header("Juice effects")] public AudioSource CheeringCrowdSFX;
		public GameObject CelebrationFireWorks;
		private ParticleSystem[] _celebrationFireWorks;
		public AudioSource FireworksLaunchSFX;
		public GameObject FireWorksPopSFXHolder;
		private AudioSource[] _fireWorksPopSFXStorage;
		/// <summary>
		/// Next pop source to play; waitingToPlayPopSFX cycles it round-robin through the pool.
		/// </summary>
		private int _fireWorksPopSFXOffset;
		public AudioSource MoneyCollectedSFX;

		[Header("Amount Text Boxes")] public LevelCompleteStatsText Amount_100;
		public LevelCompleteStatsText Amount_OnFire;
		public LevelCompleteStatsText Amount_WickedRot;
		public LevelCompleteStatsText Amount_AwesomeRot;
		public LevelCompleteStatsText Amount_MegaRot;
		public LevelCompleteStatsText Amount_RocketMan;
		public LevelCompleteStatsText Amount_EpicLength;
		public LevelCompleteStatsText Amount_TyreonFire;
		public LevelCompleteStatsText Amount_Concrete;
		public LevelCompleteStatsText Amount_Pity;
		public LevelCompleteStatsText Amount_ShockandAwe;
		public LevelCompleteStatsText Amount_ClinicalStrike;
		public LevelCompleteStatsText Amount_HappyLanding;
		public LevelCompleteStatsText Amount_FullHouse;
		public LevelCompleteStatsText Amount_HardcoreCrowd;
		public LevelCompleteStatsText Amount_Style;
		public LevelCompleteStatsText Amount_OnlyDoors;
		public LevelCompleteStatsText Amount_Purist;
		public LevelCompleteStatsText Amount_NewCar;
		public LevelCompleteStatsText Amount_Fireproof;

		[Header("Share ToolTip")]
		public GameObject ShareToolTip;

		/// <summary>
		/// Maps each bonus name to its row; populateBonusAmounts visits every entry to look up
		/// stored amounts by that name.
		/// </summary>
		private Dictionary<string, LevelCompleteStatsText> _bonusLookUps;

		/// <summary>
		/// Rows with a non-zero amount, in the order populateBonusAmounts visits them; fadeStatsIn
		/// reveals them in that order.
		/// </summary>
		private List<LevelCompleteStatsText> _activeText;

		private int _finalScore;

		/// <summary>
		/// XP summed by populateAmount and passed to IncXP in Init.
		/// </summary>
		private int _xpToAdd;

		/// <summary>
		/// Kept so Restart and Next can kill it, which also stops startStarsDisplay from firing on
		/// completion.
		/// </summary>
		private Tween _percentageTween;

		private TimeSpan _lockedTime;

		private bool _isTimeLocked;

		/// <summary>
		/// Guards increaseCash, which both the score tween and OnNextPressed call.
		/// </summary>
		private bool _hasAwardedCash;

		/// <summary>
		/// Set by startStarsDisplay, so OnNextPressed only awards stars when the animation has not
		/// yet reached that point.
		/// </summary>
		private bool _hasAwardedStars;

		private Canvas _canvas;
		private CanvasGroup _canvasGroup;

		private GameController _gameController;

		private void Awake()
		{
			_canvas = GetComponent<Canvas>();
			_canvasGroup = GetComponent<CanvasGroup>();

			// The canvas starts disabled until Init enables it.
			Hide();

			_gameController = Context.Instance.Get<GameController>();

			_bonusLookUps = new Dictionary<string, LevelCompleteStatsText>
			{
				{ "100% Bonus", Amount_100 },
				{ "On Fire Bonus", Amount_OnFire },
				{ "Wicked Rotation Bonus", Amount_WickedRot },
				{ "Awesome Rotation Bonus", Amount_AwesomeRot },
				{ "Mega Rotation Bonus", Amount_MegaRot },
				{ "Rocket Man Bonus", Amount_RocketMan },
				{ "Epic Length Bonus", Amount_EpicLength },
				{ "Tyre on Fire Destruction Bonus", Amount_TyreonFire },
				{ "Concrete Destruction Bonus", Amount_Concrete },
				{ "Pity Bonus", Amount_Pity },
				{ "Shock and Awe Bonus", Amount_ShockandAwe },
				{ "Clinical Strike Bonus", Amount_ClinicalStrike },
				{ "Happy Landing Bonus", Amount_HappyLanding },
				{ "Full House Bonus", Amount_FullHouse },
				{ "Hardcore Crowd Bonus", Amount_HardcoreCrowd },
				{ "Style Bonus", Amount_Style },
				{ "Only Blow the Doors Off Bonus", Amount_OnlyDoors },
				{ "Purist Bonus", Amount_Purist },
				{ "New Car Smell Bonus", Amount_NewCar },
				{ "Fireproof Bonus", Amount_Fireproof }
			};

			// Read before any Init can move the hit area.
			_scrollerHitAreaDefaultPos = ScrollerHitArea.anchoredPosition;
			_timeLockedText = TimeLocked.GetComponentInChildren<TextMeshProUGUI>();
			_celebrationFireWorks = CelebrationFireWorks.GetComponentsInChildren<ParticleSystem>();
			_fireWorksPopSFXStorage = FireWorksPopSFXHolder.GetComponents<AudioSource>();
		}

		/// <summary>
		/// Steps run in order: reset per-run state, raise bonus events, tally amounts, apply score
		/// and XP, set up buttons, then fade in.
		/// </summary>
		public void Init(Context context, bool _starCarDestroyed = false)
		{
			ShareToolTip.gameObject.SetActive(DataManager.Data.ShouldDisplayShareToolTip);

			ScrollerHitArea.anchoredPosition = _scrollerHitAreaDefaultPos;

			// A fresh list each run, so rows from a previous result are not faded in again.
			_activeText = new List<LevelCompleteStatsText>();

			_hasAwardedCash = false;

			_hasAwardedStars = false;

			_xpToAdd = 0;

			ShareButton.SetActive(_gameController.UseGifRecorder);
			if (ShareButton.activeSelf) ShareToolTip.gameObject.SetActive(DataManager.Data.ShouldDisplayShareToolTip);
			else ShareToolTip.gameObject.SetActive(false);

			_gameResult = _gameController.GameResult;

			ScoreText.text = _gameResult.Score.ToString();

			int cars = _gameController.StackCarHandler.NumberOfCarsInStack;
			int destroyed = _gameController.StackCarHandler.NumberOfCarsDestroyed;
			int explosions = _gameController.StackCarHandler.NumberOfCarsExploded;

			star1.enabled = false;
			star2.enabled = false;
			star3.enabled = false;

			_newRecordSet = false;

			// Starts above any real size so the first row's size always replaces it.
			float fontSize = 10000;

			TextMeshProUGUI[] tmps = ScrollHolder.GetComponentsInChildren<TextMeshProUGUI>();

			// Forcing a mesh update makes auto-sizing settle each row's size; the smallest is then
			// applied to every row so all rows match.
			foreach (TextMeshProUGUI tmp in tmps)
			{
				tmp.ForceMeshUpdate();
				if (tmp.fontSize < fontSize) fontSize = tmp.fontSize;
				tmp.enableAutoSizing = false;
			}

			foreach (TextMeshProUGUI tmp in tmps)
			{
				tmp.fontSize = fontSize;
				tmp.ForceMeshUpdate();
			}

			RecordPercentage.text = DataManager.Data.RecordsData.GetRecordAsString(DataManager.Data.Level);

			// Truncated integer percent; for example, 7 destroyed of 8 cars gives 0.875 * 100 =
			// 87.5, which becomes 87.
			_completePercentage = (int) (((float) destroyed / (float) cars) * 100);

			// Starts at zero because incPercentage counts it up after the fade.
			CompletePercentage.text = "0%";

			Player.Player player = _gameController.Player;

			if (_completePercentage == 100 && explosions == 0)
			{
				ChallengeHandler.Instance.HundredPercentAndExplosions();
			}

			// 100% and 0% exclude each other, so at most one of these two bonuses is raised.
			if (_completePercentage == 100)
			{
				OnBonusEarned?.Invoke("100% Bonus", 1);
			}
			else if(_completePercentage == 0) OnBonusEarned?.Invoke("Pity Bonus", 1);

			// Integer division: 8 cars needs 4 explosions, 7 cars needs 3; Fireproof can only be
			// raised inside this branch.
			if (explosions >= cars / 2)
			{
				OnBonusEarned?.Invoke("Shock and Awe Bonus", explosions);
				if (player.HasExploded==false) OnBonusEarned?.Invoke("Fireproof Bonus", 1);
			}

			if (destroyed == 1)
				OnBonusEarned?.Invoke("Clinical Strike Bonus", 1);

			// Crowd levels 0 and 9 each earn a bonus; any other level earns neither.
			if (DataManager.Data.CrowdLevel == 0)
			{
				OnBonusEarned?.Invoke("Hardcore Crowd Bonus", 1);
			}
			else if (DataManager.Data.CrowdLevel == 9)
			{
				OnBonusEarned?.Invoke("Full House Bonus", 1);
			}

			if (player.HasExploded)
			{
				OnBonusEarned?.Invoke("On Fire Bonus", 1);
			}

			if (_gameController.PowerUpUsed == false)
			{
				OnBonusEarned?.Invoke("Purist Bonus", 1);
			}

			if (player.TouchedTheGround == false)
			{
				OnBonusEarned?.Invoke("Happy Landing Bonus", 1);
			}

			int rots = player.ReallyFinalRotations;

			// The checks nest, so 3 or more rotations raises all three bonuses, 2 raises Wicked
			// and Awesome, and 1 raises only Wicked.
			if (rots > 0)
			{
				OnBonusEarned?.Invoke("Wicked Rotation Bonus", 1);

				if (rots > 1)
				{
					OnBonusEarned?.Invoke("Awesome Rotation Bonus", 1);

					if (rots > 2)
					{
						OnBonusEarned?.Invoke("Mega Rotation Bonus", 1);
					}
				}
			}

			if (player.Reached250Feet)
			{
				OnBonusEarned?.Invoke("Rocket Man Bonus", 1);
			}

			if (player.Driven500Feet)
			{
				OnBonusEarned?.Invoke("Epic Length Bonus", 1);
			}

			// This bonus is never raised here; its stored amount is zeroed unless there were no
			// explosions and the amount already equals or exceeds the car count. For example, with
			// 6 cars and no explosions, a stored 6 is kept but a stored 5 is zeroed.
			BonusDataStruct onlyDoorsOff = DataManager.Data.BonusScores.GetBonusDataStruct("Only Blow the Doors Off Bonus");
			
			if(explosions == 0)
			{
				if (onlyDoorsOff.Amount < cars)
				{
					onlyDoorsOff.Amount = 0;
					// Written back under its own DisplayText key so the zeroed amount is the one
					// populateBonusAmounts reads.
					DataManager.Data.BonusScores.SetBonusDataStruct(onlyDoorsOff.DisplayText, onlyDoorsOff);
				}
			}
			else {
				onlyDoorsOff.Amount = 0;
				DataManager.Data.BonusScores.SetBonusDataStruct(onlyDoorsOff.DisplayText, onlyDoorsOff);
			}

		
			if (player.DrivenBefore == false)
			{
				OnBonusEarned?.Invoke("New Car Smell Bonus", 1);
			}

			// Runs after every bonus event above and fills BonusScore and _xpToAdd, which the next
			// calls rely on.
			populateBonusAmounts();

			_gameController.SetScoreResult(_gameResult.BonusScore);

			_gameController.IncXP(_xpToAdd);

			BonusScoreText.text = _gameResult.BonusScore.ToString();
			// Buttons only appear in single-player games.
			_buttonsHolder.SetActive(_gameController.IsSinglePlayerGame);
			if (_gameController.IsSinglePlayerGame)
			{
				// The locked countdown uses the time stamp stored for index Level - 1, and
				// countingDownHandler shows Try Again when it ends.
				if (_starCarDestroyed)
				{
					TryAgainButton.gameObject.SetActive(false);
					TimeLocked.SetActive(true);
					_lockedTime = TimeHandler.Instance.GetTimeStamp(DataManager.Data.Level - 1);
					// Formats minutes and seconds only; for example, 2 minutes 5 seconds shows as
					// 02:05 and any hours are dropped.
					_timeLockedText.text = String.Format("{0:00}:{1:00}", _lockedTime.Minutes, _lockedTime.Seconds);

					StartCoroutine(countingDownHandler());
				}
				else
				{
					TimeLocked.SetActive(false);
					// Try Again shows once the tutorial has been seen or while a tutorial stage is
					// active.
					TryAgainButton.gameObject.SetActive(DataManager.Data.TutorialSeen || DataManager.Data.CurrentTutorialStage !=  DataManager.TutorialStages.None);
				}
			}
			
			_gameController.CameraHandler.ZoomCrashCam();

			// Starting at zero alpha before enabling avoids a flash of the full screen; the
			// 0.3-second fade then starts the count-up sequence.
			_canvasGroup.alpha = 0;
			_canvas.enabled = true;
			_canvasGroup.interactable = true;
			_canvasGroup.blocksRaycasts = true;

			_canvasGroup.DOFade(1, 0.3f).OnComplete(startUpdateSequence);

		}

		/// <summary>
		/// The level is reset first, then the results screen closes.
		/// </summary>
		public void OnRestartPressed()
		{
			_gameController.ResetLevel();
			OnResetLevel();
		}

		private void OnResetLevel()
		{
			// Input is switched off at once, so a second press during the fade cannot act.
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;

			foreach (ParticleSystem fireWork in _celebrationFireWorks)
			{
				fireWork.Stop();
			}

			// Stops the countdown, the pop sound loop and the row fade-in.
			StopAllCoroutines();
			_canvasGroup.DOKill();
			_percentageTween.Kill();

			CheeringCrowdSFX.DOFade(0, 0.5f).OnComplete((
				() =>
				{
					
					CheeringCrowdSFX.Stop();
				}));

			AnalyticsHandler.Instance.Log("LevelReplayed", "LevelNumber", DataManager.Data.Level.ToString());

			_canvasGroup.DOFade(0, 0.2f).OnComplete((
				() =>
				{
					_canvas.enabled = false;
				}));
		}


		/// <summary>
		/// Counts one star for each target met. For example, with targets 40, 70 and 100, a 75% run
		/// earns 2 stars; the record is saved when the result equals or beats it.
		/// </summary>
		void SetAwardedStars()
		{
			_hasAwardedStars = true;
			int numStars = 0;
			int[] stars = DataManager.Data.LevelTargets.GetLevelTargets(DataManager.Data.Level);
			if (stars[0] <= _gameResult.CompletePercentage)
			{
				ChallengeHandler.Instance.StarEarned();
				numStars++;
			}

			if (stars[1] <= _gameResult.CompletePercentage)
			{
				ChallengeHandler.Instance.StarEarned();
				numStars++;
			}

			if (stars[2] <= _gameResult.CompletePercentage)
			{
				ChallengeHandler.Instance.StarEarned();
				numStars++;

			}

			if (_gameResult.CompletePercentage < stars[0])
			{
				AnalyticsHandler.Instance.Log("LevelFailed", "LevelNumber", DataManager.Data.Level.ToString());
			}
			else AnalyticsHandler.Instance.Log("LevelComplete", "LevelNumber", DataManager.Data.Level.ToString());

			DataManager.Data.TempStars = numStars;

			int record = DataManager.Data.RecordsData.GetRecord(DataManager.Data.Level);
			if (_gameResult.CompletePercentage >= record)
			{
				DataManager.Data.RecordsData.SetNewRecord(DataManager.Data.Level, _gameResult.CompletePercentage);
			}
		}

		/// <summary>
		/// Awards cash and, if startStarsDisplay has not already done so, stars and record, then
		/// tears down effects and returns to level select.
		/// </summary>
		public void OnNextPressed()
		{
			_canvasGroup.interactable = false;
			_canvasGroup.blocksRaycasts = false;

			increaseCash();
			if (!_hasAwardedStars)
			{
				_hasAwardedStars = true;
				int numStars = 0;
				int[] stars = DataManager.Data.LevelTargets.GetLevelTargets(DataManager.Data.Level);
				if (stars[0] <= _gameResult.CompletePercentage)
				{
					ChallengeHandler.Instance.StarEarned();
					numStars++;
				}

				if (stars[1] <= _gameResult.CompletePercentage)
				{
					ChallengeHandler.Instance.StarEarned();
					numStars++;
				}

				if (stars[2] <= _gameResult.CompletePercentage)
				{
					ChallengeHandler.Instance.StarEarned();
					numStars++;
				}

				if (_gameResult.CompletePercentage < stars[0])
				{
					AnalyticsHandler.Instance.Log("LevelFailed", "LevelNumber", DataManager.Data.Level.ToString());
				}
				else AnalyticsHandler.Instance.Log("LevelComplete", "LevelNumber", DataManager.Data.Level.ToString());

				DataManager.Data.TempStars = numStars;

				int record = DataManager.Data.RecordsData.GetRecord(DataManager.Data.Level);
				if (_gameResult.CompletePercentage >= record)
				{
					DataManager.Data.RecordsData.SetNewRecord(DataManager.Data.Level, _gameResult.CompletePercentage);
				}
			}

			foreach (ParticleSystem fireWork in _celebrationFireWorks)
			{
				fireWork.Stop();
			}

			StopAllCoroutines();
			_canvasGroup.DOKill();
			_percentageTween.Kill();

			CheeringCrowdSFX.DOFade(0, 0.5f).OnComplete((
				() =>
				{
					CheeringCrowdSFX.Stop();
				}));

			if (GamePlay.Audio.MusicPlayer.Instance != null)
			{
				GamePlay.Audio.MusicPlayer.Instance.FadeUp();
			}

			// Restores the saved music volume, converted from a linear setting to decibels for the
			// mixer.
			_gameController.MasterMixer.SetFloat("MusicVolume",
					_gameController.linearToDecibel (DataManager.Data.MusicVolume));

			OnNextLevelSelected?.Invoke();

			// The 0.2-second fade finishes before the 0.5-second delayed menu switch.
			_canvasGroup.DOFade(0, 0.2f).OnComplete(Hide);


			DOVirtual.DelayedCall(0.5f, () =>
			{
				MenuManager.Instance.GameComplete(UIScreens.LevelSelect);
			});

		}

		private void Hide()
		{
			_canvas.enabled = false;
		}

		public void OnSharePressed()
		{
			AnalyticsHandler.Instance.Log("ShareButtonPressed", "LevelNumber", DataManager.Data.Level.ToString());

			Debug.Log("SAVING started");

			// Also stops the countdown and the firework pop loop.
			StopAllCoroutines();

			GameController.Instance.SocialShareRequested();
		}

		/// <summary>
		/// Rows fade in at 0.3-second steps while the score tween starts at 1.9 s and the
		/// percentage tween at 2 s, each running for 2 s. Only the percentage tween is stored, so
		/// only it is killed on Restart or Next.
		/// </summary>
		private void startUpdateSequence()
		{
			StartCoroutine(fadeStatsIn());

			_percentageTween = DOVirtual.Float(0f, _gameResult.CompletePercentage, 2f, incPercentage).SetDelay(2f).SetEase(Ease.OutCubic).OnComplete(startStarsDisplay);

			DOVirtual.Float(0f, _gameResult.BonusScore, 2f, incScoreWithBonus).SetDelay(1.9f).OnComplete(increaseCash);
		}

		/// <summary>
		/// Currency is added at most once per Init, whichever of the score tween or OnNextPressed
		/// gets here first.
		/// </summary>
		private void increaseCash()
		{
			if (_hasAwardedCash == false)
			{
				_hasAwardedCash = true;
				_finalScore = _gameResult.Score + _gameResult.BonusScore;

				SoftPurchaseHandler.Instance.IncreaseCurrency1(_gameResult.CashEarned);
				if(MoneyCollectedSFX != null) MoneyCollectedSFX.Play();
				CoinsAwaredText.text = _gameResult.CashEarned.ToString();
			}
		}

		/// <summary>
		/// Stars appear at 0, 0.5 and 1 second. A third star raises the crowd level and missing the
		/// first target lowers it. A new record takes precedence in sound choice; otherwise 3 stars
		/// keeps crowd volume 1, 2 stars gives 0.7 and fewer gives 0.4.
		/// </summary>
		private void startStarsDisplay()
		{
			if (_newRecordSet)
			{
				AnalyticsHandler.Instance.Log("NewRecord", "LevelNumber", DataManager.Data.Level.ToString());
				Debug.Log("New Record!.");
			}

			int[] stars = DataManager.Data.LevelTargets.GetLevelTargets(DataManager.Data.Level);
			int numStars = 0;
			if (stars[0] <= _gameResult.CompletePercentage)
			{
				star1.enabled = true;
				star1.transform.transform.DOPunchScale(_punchSize, 0.5f, 10, 1);
				ChallengeHandler.Instance.StarEarned();
				numStars++;
			}

			if (stars[1] <= _gameResult.CompletePercentage)
			{
				DOVirtual.DelayedCall(0.5f, () => { star2.enabled = true; });
				star2.transform.transform.DOPunchScale(_punchSize, 0.5f, 10, 1).SetDelay(0.5f);
				ChallengeHandler.Instance.StarEarned();
				numStars++;
			}

			float crowdVolume = 1f;

			if (stars[2] <= _gameResult.CompletePercentage)
			{
				DOVirtual.DelayedCall(1f, () => { star3.enabled = true; });
				star3.transform.transform.DOPunchScale(_punchSize, 0.5f, 10, 1).SetDelay(1);
				ChallengeHandler.Instance.StarEarned();
				numStars++;

				DataManager.Data.CrowdLevel++;
				Debug.Log("Crowd Up!  New crowd level: " + DataManager.Data.CrowdLevel);

			}

			if (_gameResult.CompletePercentage < stars[0])
			{
				AnalyticsHandler.Instance.Log("LevelFailed", "LevelNumber", DataManager.Data.Level.ToString());
				DataManager.Data.CrowdLevel--;
				Debug.Log("Crowd Down New crowd level: " + DataManager.Data.CrowdLevel);

			}
			else
			{
				AnalyticsHandler.Instance.Log("LevelComplete", "LevelNumber", DataManager.Data.Level.ToString());
				Debug.Log("New Record in Leaderboard!.");

			}

			DataManager.Data.TempStars = numStars;
			_hasAwardedStars = true;

			// When the stored record is 0, the first tween value of 0 already meets it, so any
			// result sets this flag.
			if (_newRecordSet)
			{
				DataManager.Data.RecordsData.SetNewRecord(DataManager.Data.Level, _gameResult.CompletePercentage);
				GameController.Instance.SFXHandler.PlayLevelCompleteWithRecord();
			}
			else if (numStars == 3)
			{
				GameController.Instance.SFXHandler.PlayLevelCompleteNoRecord();
			}
			else if (numStars == 2)
			{
				crowdVolume = 0.7f;
				GameController.Instance.SFXHandler.PlayResults2Star();
			}
			else
			{
				crowdVolume = 0.4f;
				GameController.Instance.SFXHandler.PlayResults1Star();
			}

			// Fireworks play for a record, 3 stars or 2 stars, since those leave crowd volume at
			// 0.7 or above.
			if (crowdVolume>=0.7f)
			{
				FireworksLaunchSFX.Play();
				_fireWorksPopSFXOffset = 0;
				StartCoroutine(waitingToPlayPopSFX());
				foreach (ParticleSystem fireWork in _celebrationFireWorks)
				{
					fireWork.Play(true);
				}
			}

		
			CheeringCrowdSFX.volume = crowdVolume;
			CheeringCrowdSFX.Play();
		}

		/// <summary>
		/// Called on each tween update with a fractional value, which is truncated. For example,
		/// with a record of 60 and a result of 75, the record text follows the count from 60% up to
		/// 75%.
		/// </summary>
		private void incPercentage(float value)
		{
			int newValue = (int) value;

			CompletePercentage.text = newValue + "%";

			int record = DataManager.Data.RecordsData.GetRecord(DataManager.Data.Level);
			if (newValue >= record)
			{
				RecordPercentage.text = CompletePercentage.text;
				_newRecordSet = true;
			}
		}

		/// <summary>
		/// Shows the base score plus the bonus counted so far.
		/// </summary>
		private void incScoreWithBonus(float value)
		{
			int bonus = (int) value;
			int s = _gameResult.Score + bonus;
			_finalScore = s;
			ScoreText.text = s.ToString();
		}

		private void populateBonusAmounts()
		{
			foreach(KeyValuePair<string, LevelCompleteStatsText> pair in _bonusLookUps)
			{
				BonusDataStruct data =
					DataManager.Data.BonusScores.GetBonusDataStruct(pair.Key);
				populateAmount(data, pair.Value);
			}

			// Sent after every row is tallied, so the value is the complete bonus score.
			OnBonusCountCompleted?.Invoke(_gameResult.BonusScore);
		}

		/// <summary>
		/// A zero amount hides the row's parent and adds nothing. With a multiplier, score 50 and
		/// amount 3 add 150 and show "50 x3", and XP 10 becomes 30. Without one, score and XP are
		/// added once.
		/// </summary>
		private void populateAmount(BonusDataStruct bonusDataStruct, LevelCompleteStatsText textBox)
		{
			if (bonusDataStruct.Amount == 0)
			{
				textBox.HideText();
				return;
			}

			ChallengeHandler.Instance.BonusEarned();

			_activeText.Add(textBox);
			textBox.SetZeroAlpha();
			textBox.EnableText();

			float amount = bonusDataStruct.Amount;
			int score = bonusDataStruct.Score;
			if (bonusDataStruct.HasMultiplier)
			{
				int bonusScore = Mathf.RoundToInt(score * amount);
				_gameResult.BonusScore += bonusScore;
				textBox.SetText(score + " x" + amount);

				bonusScore = Mathf.RoundToInt(bonusDataStruct.XP * amount);
				_xpToAdd += bonusScore;
				
			}
			else
			{
				_gameResult.BonusScore += score;
				textBox.SetText(score.ToString());
				
				_xpToAdd += bonusDataStruct.XP;
			}
		}

		private IEnumerator countingDownHandler()
		{
			// Minutes and seconds are each non-negative here, so their sum is zero only at 00:00;
			// hours are not counted.
			int total = _lockedTime.Minutes + _lockedTime.Seconds;

			while (total > 0)
			{
				yield return new WaitForSeconds(1f);
				_lockedTime = _lockedTime.Subtract(_secondCount);
				_timeLockedText.text = String.Format("{0:00}:{1:00}", _lockedTime.Minutes, _lockedTime.Seconds);
				total = _lockedTime.Minutes + _lockedTime.Seconds;
			}
			
			// Once time runs out, the stored stamp is cleared and Try Again replaces the lock.
			_isTimeLocked = false;
			TimeHandler.Instance.ClearTimeStamp(DataManager.Data.Level - 1);
			TimeLocked.SetActive(false);
			TryAgainButton.gameObject.SetActive(true);
		}

		private IEnumerator waitingToPlayPopSFX()
		{
			// The 0.8-second wait after the launch sound comes before the first pop; the loop then
			// runs until StopAllCoroutines.
			yield return new WaitForSeconds(0.8f);

			while (true)
			{
				_fireWorksPopSFXStorage[_fireWorksPopSFXOffset].Play();
				_fireWorksPopSFXOffset++;
				// Wraps the index, so with 4 sources the play order is 0, 1, 2, 3, 0, and so on.
				if (_fireWorksPopSFXOffset == _fireWorksPopSFXStorage.Length) _fireWorksPopSFXOffset = 0;

				// Each gap between pops is random, from 0.3 to 0.5 seconds.
				float timeToWait = Random.Range(0.3f, 0.5f);
				yield return new WaitForSeconds(timeToWait);
			}
		}

		/// <summary>
		/// Reveals one row every 0.3 s. From the fourth row onward, except after the last, it adds
		/// upward scroll velocity to bring later rows into view.
		/// </summary>
		private IEnumerator fadeStatsIn()
		{
			int cnt = -1;
			int len = _activeText.Count;
			while (++cnt != len)
			{
				_activeText[cnt].FadeIn();
				yield return new WaitForSeconds(0.3f);
				if (cnt >= 3 && cnt < len - 1)
				{
					// Keeps the position just inside 0 to 1 before the velocity nudge is applied.
					ScrollRect.verticalNormalizedPosition = Mathf.Clamp(ScrollRect.verticalNormalizedPosition, 0.0001f,
						0.9999f);
					Vector2 velocity = ScrollRect.velocity;
					velocity.y += 100;
					ScrollRect.velocity = velocity;
				}
			}

		}
	}
}
