/*
 * Runs the level-select menu screen. PreStart resolves DataManager, registers a rank-increase
 * receiver and shows lock icons on the feature buttons according to DataManager flags. On its
 * first call, Init builds the rows of level buttons, then a coroutine numbers them and scrolls
 * near the last pressed level. A banner button whose feature is locked punches its lock icon and
 * requests a tooltip; an unlocked one raises OnLoadScreenButtonPressed and fades the screen out.
 * Listeners attached in OnEnableExtra dim the level list while the level details pop-up is open,
 * and on Play they store the level and load the "Loader" scene.
 */
using DG.Tweening;
using Script.Base;
using Script.UI.PlayerXPBar;
using Script.UI.Profile;
using Script.UI.ToolTip;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Script.UI.LevelSelect

{



	public class LevelSelectScreen : ScreenBoilerPlate
	{
		#region events

		/// <summary>
		/// Listeners load the requested screen; the buttons here call hideScreen right after
		/// raising it.
		/// </summary>
		public delegate void LoadScreenButtonPressed(UIScreens sceneToLoad);
		public static event LoadScreenButtonPressed OnLoadScreenButtonPressed;
		public delegate void DisplayChallengePopUp();
		/// <summary>
		/// Challenges open as a pop-up over this screen, so this event is raised without hiding the
		/// screen.
		/// </summary>
		public static event DisplayChallengePopUp OnDisplayChallengePopUp;

		public delegate void ShowToolTip(ToolTipsEnum tip);
		public static event ShowToolTip OnShowToolTip;

		#endregion events #


		#region serialised vars and references
		/// <summary>
		/// Acts both as row 0 and as the template cloned for every further row.
		/// </summary>
		[SerializeField] public LevelSelectRow LevelSelectRowMaster = default;
		public LevelDetailsPopUp LevelDetailsPopUp;
		public CanvasGroup ScrollRectCanvasGroup = default;
		public ScrollRect ScrollRect;
		public Transform ScrollerHolder;

		public Image GarageButtonLock;
		public Image MultiPlayerButtonLock;
		public Image ChallengesButtonLock;
		public Image ArenaButtonLock;
		public Image ShopButtonLock;

		public Image GarageButtonNewlyUnlocked;
		public Image MultiPlayerButtonNewlyUnlocked;
		public Image ChallengesButtonNewlyUnlocked;
		public Image ArenaButtonNewlyUnlocked;
		public Image ShopButtonNewlyUnlocked;

		public DiscountBanner DiscountBanner;
		//banner root

		#endregion serialised vars #

		#region vars

		private int _lastPressedLevel 
		{ 
			// Saved in PlayerPrefs under the property's own name, so it persists across sessions;
			// it reads 0 if never set.
			get => PlayerPrefs.GetInt(nameof(_lastPressedLevel)); 
			set => PlayerPrefs.SetInt(nameof(_lastPressedLevel), value); 
		}
		private int _lastOpenedLevel 
		{ 
			// Defaults to level 1 when never saved; MoveCursor advances it as stars allow.
			get => PlayerPrefs.GetInt(nameof(_lastOpenedLevel), 1); 
			set => PlayerPrefs.SetInt(nameof(_lastOpenedLevel), value); 
		}
		/// <summary>
		/// Ensures the rows are spawned and initialized only on the first Init.
		/// </summary>
		private bool _needActivated = true;

		#endregion vars #

		#region Monobehaviours and Init
		DataManager _dataManager;
		private RankIncreaseReceiver _rankIncreaseReceiver;


		//ScreenBoilerPlate Init
		public override void PreStart()
		{
			_dataManager = Context.Instance.Get<DataManager>();

			CurrentScreen = UIScreens.LevelSelect;

			 
			//recive rank increases
			if (_rankIncreaseReceiver == null)
			{
				// The null check keeps the receiver from being registered twice if PreStart runs
				// again; OnDestroy removes it.
				_rankIncreaseReceiver = new RankIncreaseReceiver();
				Context.Instance.EventShell.RegisterReceiver<RankIncreaseEvent>(_rankIncreaseReceiver);
				// Rank increases are routed to CheckRankAcces, which recomputes the unlock flags
				// before refreshing the locks.
				_rankIncreaseReceiver.RegistratedAction = CheckRankAcces;
			}

			//check what is unlocked from startup
			_dataManager.CanViewMultiplayer = _dataManager.MultiplayerUnlockByProgress; 
			// At startup only the multiplayer flag is recomputed; the garage, shop, challenges and
			// arena flags are used as DataManager holds them.
			CheckAcces();

		}

		/// <summary>
		/// Rank thresholds: rank 1 unlocks the shop, rank 2 challenges and rank 3 the arena. For
		/// example, at rank 2 the shop and challenges are viewable but the arena is not.
		/// </summary>
		public void CheckRankAcces(RankIncreaseEvent rankMassage)
		{
			_dataManager.CanViewMultiplayer = _dataManager.MultiplayerUnlockByProgress;
			_dataManager.CanViewShop = _dataManager.Rank > 0;
			_dataManager.CanViewChallenges = _dataManager.Rank > 1;
			_dataManager.CanViewArena = _dataManager.Rank > 2;
			MultiPlayerButtonLock.gameObject.SetActive(!_dataManager.CanViewMultiplayer);
			
			CheckAcces();
		}

		private void CheckAcces()
		{
			
			// Each lock icon is shown exactly when its feature can't be viewed, and the button
			// handlers test these icons to decide whether to block.
			GarageButtonLock.gameObject.SetActive(!_dataManager.CanViewGarage);
			MultiPlayerButtonLock.gameObject.SetActive(!_dataManager.CanViewMultiplayer);
			ChallengesButtonLock.gameObject.SetActive(!_dataManager.CanViewChallenges);
			ArenaButtonLock.gameObject.SetActive(!_dataManager.CanViewArena);
			ShopButtonLock.gameObject.SetActive(!_dataManager.CanViewShop);

			
			// The newly-unlocked markers and tooltips follow a priority order of challenges, then
			// shop, then garage. The first viewable feature returns, so once challenges are
			// viewable, the shop and garage get no marker here; the arena marker is only set
			// alongside challenges.
			if (_dataManager.CanViewChallenges)
			{
				if (!_dataManager.HasViewedChallenges)
				{
					//Show New Unlocked
					ChallengesButtonNewlyUnlocked.enabled = true;
					ArenaButtonNewlyUnlocked.enabled = _dataManager.CanViewArena;

					OnShowToolTip?.Invoke(ToolTipsEnum.ViewChallenges);
				}
				return;
			}

			if (_dataManager.CanViewShop)
			{
				if (!_dataManager.HasViewedShop)
				{
					ShopButtonNewlyUnlocked.enabled = true;
					OnShowToolTip?.Invoke(ToolTipsEnum.ViewShop);
				}
				return;
			}

			if (_dataManager.CanViewGarage)
			{
				if (!_dataManager.HasViewedGarage)
				{
					GarageButtonNewlyUnlocked.enabled = true;
					OnShowToolTip?.Invoke(ToolTipsEnum.ViewGarage);
				}
				return;
			}

		}

		public override void OnEnableExtra()
		{
			// Paired with the removals in OnDisableExtra, so the pop-up and profile events reach
			// this screen only while it is enabled.
			LevelSelectButton.OnLevelButtonPressed += popUpOpened;
			LevelDetailsPopUp.OnLevelCloseButtonPressed += popUpclosed;
			LevelDetailsPopUp.OnLevelPlayButtonPressed += playButtonPressed;
			ProfilePage.OnNameUpdated += nameRefreshed;
		}

		public override void OnDisableExtra()
		{
			LevelSelectButton.OnLevelButtonPressed -= popUpOpened;
			LevelDetailsPopUp.OnLevelCloseButtonPressed -= popUpclosed;
			LevelDetailsPopUp.OnLevelPlayButtonPressed -= playButtonPressed;
			ProfilePage.OnNameUpdated -= nameRefreshed;
		}

		public override void Init()
		{
			// Flushing the history makes level select the root that later screens return to.
			ScreenHistory.Instance.Flush();
			Canvas.enabled = true;

			
			if (_needActivated)
			{
				plotHorizontalGroups();
				StartCoroutine(setUpLevelSelectRows());
				_needActivated = false;
			}

			// Clicks are only accepted once the 0.2 s fade-in has finished.
			CanvasGroup.DOFade(1f, 0.2f).OnComplete(()=>
			{
				CanvasGroup.interactable = true;
				CanvasGroup.blocksRaycasts = true;
			});
		}


		#endregion Monobehaviours and Init #

		#region FrontBannerManager

		//buttons
		public void OnGarageButtonPressed()
		{

			AnalyticsHandler.Instance.Log("GarageSelected", "LevelSelect", "1");
			// A visible lock stops the transition: the lock gets a punch scale of 0.3 over 0.5 s
			// (vibrato 8, elasticity 0.3), a tooltip is requested and the method returns before
			// leaving the screen.
			if (GarageButtonLock.IsActive())
			{
				float _scale = 0.3f;
				GarageButtonLock.transform.DOPunchScale(new Vector3(_scale,_scale,_scale), 0.5f, 8, 0.3f);

				//tooltip
				OnShowToolTip?.Invoke(ToolTipsEnum.UnlockGarage);
				return;
			}

			OnLoadScreenButtonPressed?.Invoke(UIScreens.Garage);
			hideScreen();
		}

		public void OnProfileButtonPressed()
		{
			AnalyticsHandler.Instance.Log("ProfileSelected");
			OnLoadScreenButtonPressed?.Invoke(UIScreens.ProfilePage);
			hideScreen();
		}

		public void OnMultiPlayerPressed()
		{
			AnalyticsHandler.Instance.Log("PlayingMultiPlayer", "LevelSelect", "1");
			// Marked as viewed before the lock check, so this happens even when multiplayer is
			// still locked.
			_dataManager.HasViewedMultiplayer = true;
			if (MultiPlayerButtonLock.gameObject.activeSelf)
			{	
				float _scale = 0.3f;
				MultiPlayerButtonLock.transform.DOPunchScale(new Vector3(_scale, _scale, _scale), 0.5f, 8, 0.3f);

				//tooltip
				OnShowToolTip?.Invoke(ToolTipsEnum.UnlockMultiplayer);
				return;
			}

			OnLoadScreenButtonPressed?.Invoke(UIScreens.Multiplayer);
			hideScreen();
		}

		public void OnChallengesButtonPressed()
		{
			AnalyticsHandler.Instance.Log("ChallengesSelected");
			if (ChallengesButtonLock.gameObject.activeSelf)
			{
				float _scale = 0.3f;
				ChallengesButtonLock.transform.DOPunchScale(new Vector3(_scale, _scale, _scale), 0.5f, 8, 0.3f);

				//tooltip
				OnShowToolTip?.Invoke(ToolTipsEnum.UnlockDailyChallenges);
				return;
			}

			// Set only once the challenges actually open, which stops CheckAcces from showing the
			// challenges marker and tooltip again.
			_dataManager.HasViewedChallenges = true;
			OnDisplayChallengePopUp?.Invoke();

		}

		public void OnShopButtonPressed()
		{
			AnalyticsHandler.Instance.Log("ShopSelected", "LevelSelect", "1");
			if (ShopButtonLock.IsActive())
			{
				float _scale = 0.3f;
				ShopButtonLock.transform.DOPunchScale(new Vector3(_scale, _scale, _scale), 0.5f, 8, 0.3f);

				//tooltip
				OnShowToolTip?.Invoke(ToolTipsEnum.UnlockShop);
				return;
			}


			// Clearing the flag marks this as an entry from level select rather than a shortcut.
			MenuManager.Instance.IsShopShortCut = false;
			OnLoadScreenButtonPressed?.Invoke(UIScreens.Shop);
			hideScreen();
		}

		public void OnSettingsButtonPressed()
		{
			AnalyticsHandler.Instance.Log("SettingsSelected", "LevelSelect", "1");
			OnLoadScreenButtonPressed?.Invoke(UIScreens.Settings);
			hideScreen();
		}

		public void OnHomeButtonPressed()
		{
			// Requests level select itself while still recording the current screen in the history
			// and fading out.
			OnLoadScreenButtonPressed?.Invoke(UIScreens.LevelSelect);
			hideScreen();
		}

		public void OnLeaderboardButtonPressed()
		{
			AnalyticsHandler.Instance.Log("LeaderboardSelected");
			if (ArenaButtonLock.IsActive())
			{
				float _scale = 0.3f;
				ArenaButtonLock.transform.DOPunchScale(new Vector3(_scale, _scale, _scale), 0.5f, 8, 0.3f);

				//tooltip
				OnShowToolTip?.Invoke(ToolTipsEnum.UnlockLeaderboard);
				return;
			}

			OnLoadScreenButtonPressed?.Invoke(UIScreens.Scoreboard);
			hideScreen();
		}

		private void hideScreen()
		{
			// Records this screen in the history so that going back returns here, closes any open
			// level details, then disables the canvas once the fade ends.
			ScreenHistory.Instance.AddToHistory(CurrentScreen);
			CoverAllCanvas.Instance.FadeUp();

			LevelDetailsPopUp.Hide();
			CanvasGroup.DOFade(0f, 0.2f).OnComplete(() => Canvas.enabled = false);
		}

		#region broadcast listeners

		private void popUpOpened(int levelNumber)
		{
			// Locks and dims the level list to 0.7 alpha while the level details pop-up is open;
			// levelNumber is unused.
			ScrollRect.enabled = false;
			ScrollRectCanvasGroup.interactable = false;
			ScrollRectCanvasGroup.blocksRaycasts = false;
			ScrollRectCanvasGroup.alpha = .7f;
		}
		private void popUpclosed()
		{
			// Undoes popUpOpened: the list becomes interactive and fully opaque, and scrolling is
			// re-enabled.
			ScrollRectCanvasGroup.interactable = true;
			ScrollRectCanvasGroup.blocksRaycasts = true;
			ScrollRectCanvasGroup.alpha = 1f;
			ScrollRect.enabled = true;
		}
		private void playButtonPressed(int levelNumber)
		{
			// The chosen level goes to DataManager for the game scene, and to _lastPressedLevel so
			// that MoveCursor scrolls back to it next time.
			_dataManager.Level = levelNumber;

			AnalyticsHandler.Instance.Log("LevelStarted", "LevelNumber", levelNumber.ToString());
			
			_lastPressedLevel = levelNumber;
			CoverAllCanvas.Instance.ShowSplashScreen = true;
			CoverAllCanvas.Instance.FadeUp();
			// The scene switch waits until the screen has faded out.
			CanvasGroup.DOFade(0f, 0.2f).OnComplete(() =>
			{
				Canvas.enabled = false;
				MenuManager.Instance.LoadingGameFromLevelSelect();
				SceneManager.LoadScene("Loader");
			});
		}

		#endregion broadcast listeners


		#endregion FrontBannerManager #


		#region Level Select Rows
		private LevelSelectRow[] _rowStorage;
		/// <summary>
		/// Spawns one clone of the master row per full row of levels. For example, MaxLevel 50 with
		/// 10 buttons per row gives 50 / 10 = 5 clones; together with the master in slot 0,
		/// _rowStorage holds 6 rows.
		/// </summary>
		private void plotHorizontalGroups()
		{
			//grab max level
			int maxLevel = _dataManager.MaxLevel;

			//grab quantity per level
			int levelsPerRow = LevelSelectRowMaster.NumberOfButtonsPerRow;
			
			//grab spawn group total
			int spawnGroupCount = Mathf.RoundToInt(maxLevel / levelsPerRow);

			//grab numberToSpawn
			_rowStorage = new LevelSelectRow[spawnGroupCount + 1];

			//seed index 0
			_rowStorage[0] = LevelSelectRowMaster;

			//create a ref for the gameObject
			GameObject _masterRowSpawnRef = LevelSelectRowMaster.gameObject;

			// The pre-increment starts i at 0 and runs spawnGroupCount times, filling slots 1 to
			// spawnGroupCount; with a count of 0 it doesn't run at all.
			for (int i = -1; ++i != spawnGroupCount;)
			{
				//spawn
				GameObject _justSpawned = Instantiate(_masterRowSpawnRef);

				//get parented
				_justSpawned.transform.SetParent(ScrollerHolder, true);

				//fix bad instantiation scaling
				_justSpawned.transform.localScale = Vector2.one;

				//grab ref of levelSelectRow - used in the coroutine
				LevelSelectRow levelSelectRow = _justSpawned.GetComponent<LevelSelectRow>();

				//assign ref
				_rowStorage[i + 1] = levelSelectRow;
			}
		}


		private IEnumerator setUpLevelSelectRows()
		{
			// Waits until the end of the frame before using the rows spawned in
			// plotHorizontalGroups.
			yield return new WaitForEndOfFrame();
			
			// Each row is given its first level number, one row's worth apart. With 10 per row,
			// the rows start at 1, 11, 21 and so on.
			int spawnGroupCount = _rowStorage.Length;
			int i = -1;
			int start = 1;
			int numberOfButtons = LevelSelectRowMaster.NumberOfButtonsPerRow;

			DiscountBanner.Init();

			while (++i != spawnGroupCount)
			{
				_rowStorage[i].Init(start);
				start += numberOfButtons;
				
			}


			// Scrolling happens one further end-of-frame after the rows are initialized.
			yield return new WaitForEndOfFrame();
			MoveCursor();
		}

		private void nameRefreshed()
		{ 
			// Records the name change, then notifies ChallengeHandler.
			_dataManager.HasChangedName = true;
			Debug.Log("Changed Name =" + _dataManager.HasChangedName.ToString());
			ChallengeHandler.Instance.changeName();
		}

		private void OnDestroy()
		{
			// Unregisters the receiver that PreStart registered.
			Context.Instance.EventShell.RemoveReceiver<RankIncreaseEvent>(_rankIncreaseReceiver);
		}
		#endregion Level Select Rows #


		#region Move Curs

		private void MoveCursor()
		{
			// Advances the last opened level while the awarded stars meet that level's target and
			// MaxLevel isn't reached, moving the last pressed level along with it. For example,
			// with 12 stars, a target of 10 at level 3 and 15 at level 4, it goes from 3 to 4 and
			// stops.
			while (_lastOpenedLevel != _dataManager.MaxLevel && _dataManager.AwardedStars >= DataManager.Data.UnlockStars.GetStarTarget(_lastOpenedLevel))
			{
				_lastOpenedLevel++;
				_lastPressedLevel = _lastOpenedLevel;
			}

			int levelChunkFirstScrollIndex = _lastPressedLevel;

			//pulse the button of the last opened level in its row
			_rowStorage[(_lastOpenedLevel - 2) / LevelSelectRowMaster.NumberOfButtonsPerRow].AddPulse((_lastOpenedLevel - 2) % LevelSelectRowMaster.NumberOfButtonsPerRow);

			//first level of the row holding the last pressed level
			levelChunkFirstScrollIndex -= levelChunkFirstScrollIndex % LevelSelectRowMaster.NumberOfButtonsPerRow;
			// Steps back one more row unless the level lies in the first row. For example, 27 with
			// 10 per row rounds down to 20, then steps back to 10.
			if( levelChunkFirstScrollIndex >= LevelSelectRowMaster.NumberOfButtonsPerRow)
			{
				levelChunkFirstScrollIndex -= LevelSelectRowMaster.NumberOfButtonsPerRow;
			}

			// Continuing the example with MaxLevel 50, the position is 1 − 10 / 50 = 0.8; larger
			// indices scroll further down.
			ScrollRect.verticalNormalizedPosition = 1f - (float)levelChunkFirstScrollIndex/ (float)_dataManager.MaxLevel; //0 is BOTTOM
		}



		#endregion Move Curs #

	}

}
