/*
 * Connects the on-screen start button, pedal, nitro and TNT buttons to the PlayerController. Awake
 * fetches services from Context, hides the buttons, and subscribes to the start-driving and pedal
 * events. Init decides whether the start button appears, with tutorial stages able to keep it
 * hidden. When driving starts, Mode becomes Started, after which DisplayStartButton ignores every
 * call. Nitro is offered when driving starts and TNT when the ramp is hit, in both cases only for
 * a controllable player with stock left. A junker collision or end-of-level impact hides nitro at
 * once and TNT after 4.5 s.
 */
using DG.Tweening;
using Script.Base;
using Script.GamePlay.Player;
using Script.GamePlay.StackCars;
using Script.GamePlay.GameWorld;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
	public class HUD : MonoBehaviour
	{
		public enum Mode
		{
			WaitingToStart,
			Started,
			OnRamp
		};

		public Button StartButton, NitroButton;
		public Pedal Pedal;

		public Sprite ActiveNitro, InactiveNitro;
		public Sprite ActiveTNT, InactiveTNT;

		public AudioSource GoButtonSFX;

		private DataManager _dataManager;
		private GameController _gameController;
		private PlayerController _playerController;

		public Mode CurrentMode = Mode.WaitingToStart;

		public Button TNTButton;
		public SpeedoHandler SpeedoHandler;

		private void Awake()
		{
			_dataManager = Context.Instance.Get<DataManager>();
			_gameController = Context.Instance.Get<GameController>();
			_playerController = Context.Instance.Get<PlayerController>();

			_gameController.OnPlayerStartDriving += OnPlayerStartDriving;
			CurrentMode = Mode.WaitingToStart;

			NitroButton.gameObject.SetActive(false);
			NitroButton.enabled = false;
			TNTButton.gameObject.SetActive(false);
			TNTButton.enabled = false;

			StartButton.gameObject.SetActive(false);
			Pedal.OnIsDownChange += OnIsDownChange;
		}

		private void OnIsDownChange(bool isDown)
		{
			_playerController.SetPedalDown(isDown);
		}

		private void OnEnable()
		{
			PiPWindow.OnButtonPress += OnPiPWindowButtonPressed;
			Junker.OnJunkerCollision += hideNitroButton;
			EndOfLevelCollider.OnPlayerImpact += hideNitroButton;

			Junker.OnJunkerCollision += hideTNTButton;
			EndOfLevelCollider.OnPlayerImpact += hideTNTButton;

		}
		private void OnDisable()
		{
			PiPWindow.OnButtonPress -= OnPiPWindowButtonPressed;
			Junker.OnJunkerCollision -= hideNitroButton;
			EndOfLevelCollider.OnPlayerImpact -= hideNitroButton;

			Junker.OnJunkerCollision -= hideTNTButton;
			EndOfLevelCollider.OnPlayerImpact -= hideTNTButton;
		}

		public void Init()
		{
			// During an unseen single-player tutorial, most branches keep the start button hidden
			// and return before DisplayStartButton; the Level2 branch hides it but falls through
			// to the checks below.
			if (_gameController.IsSinglePlayerGame && _dataManager.TutorialSeen == false)
			{
				if (_dataManager.CurrentTutorialStage == DataManager.TutorialStages.Level1)
				{
					StartButton.gameObject.SetActive(false);
					return;
				}
				if (_dataManager.CurrentTutorialStage == DataManager.TutorialStages.Level2)
				{
					StartButton.gameObject.SetActive(false);
				}
				// The first Init that reaches this point sets TutorialSeen2 and returns, so a
				// later Init goes past this branch.
				if (_dataManager.TutorialSeen2 == false)
				{
					Debug.Log(_dataManager.CurrentTutorialStage);

					StartButton.gameObject.SetActive(false);
					_dataManager.TutorialSeen2 = true;
					return;
				}
				if (_dataManager.Level >= 3 && _dataManager.TutorialSeen == false)
				{
					StartButton.gameObject.SetActive(false);
					return;
				}

			}
			CurrentMode = Mode.WaitingToStart;
			DisplayStartButton(_playerController.CanControl);
			// Removing before adding keeps the subscription count unchanged when Init runs again.
			Junker.OnJunkerCollision -= hideNitroButton;
			Junker.OnJunkerCollision += hideNitroButton;
		}

		public void FailedAttemptAtLevel()
		{
			Pedal.Hide();
		}

		public void OnPlayerHitRamp()
		{
			// TNT is offered at the ramp only to a controllable player holding at least one TNT.
			bool willDisplay = _playerController.CanControl && _dataManager.NumberOfTNTs > 0;
			TNTButton.gameObject.SetActive(willDisplay);
			TNTButton.enabled = willDisplay;
			if (willDisplay)
			{
				TNTButton.image.sprite = ActiveTNT;
			}
		}

		public void Tutorial1Part1Complete()
		{
			CurrentMode = Mode.WaitingToStart;
			// The tutorial prompt appears 1.3 s after this call and stays up for 4 s.
			DOVirtual.DelayedCall(1.3f, () =>
			{
				_gameController.TutorialTextBoxHandler.Display(TutorialTextEnum.GoGoGo, 4f);
			});
			_playerController.StartPress();
		}

		private void OnPiPWindowButtonPressed(PiPWindow.WindowType typeOfWindow, bool IsShowingCar)
		{
			// The start button is shown only when the PiP window is showing the car and the player
			// can control it.
			DisplayStartButton(_playerController.CanControl && IsShowingCar);
		}

		private void hideNitroButton()
		{
			if (NitroButton != null)
			{
				NitroButton.gameObject.SetActive(false);
				NitroButton.enabled = false;
			}
		}

		private void hideTNTButton()
		{
			// Invoke finds the method by its name string, so renaming hideTNT stops this delayed
			// hide.
			Invoke("hideTNT",4.5f);
		}
		private void hideTNT()
		{
			if(TNTButton != null)
			{
				TNTButton.gameObject.SetActive(false);
				TNTButton.enabled = false;
			}


		}

		public void OnStartButtonPress()
		{
			// Mode is still WaitingToStart at this point, so DisplayStartButton does not skip the
			// hide.
			DisplayStartButton(false);
			_playerController.StartPress();
		}

		private void OnPlayerStartDriving()
		{
			GoButtonSFX.Play();
			SpeedoHandler.DisplaySpeedo();
			Pedal.SetActive(_playerController.CanControl);
			bool willDisplay = _playerController.CanControl && _dataManager.NumberOfNitros > 0;
			NitroButton.gameObject.SetActive(willDisplay);
			NitroButton.enabled = willDisplay;
			if (willDisplay)
			{
				NitroButton.image.sprite = ActiveNitro;
			}
			// Set last, so from here on DisplayStartButton returns immediately.
			CurrentMode = Mode.Started;
		}

		public void OnNitroButtonPressed()
		{
			// Swapping the sprite and disabling the button allows one nitro press while leaving
			// the button visible, until OnPlayerStartDriving enables it again.
			NitroButton.image.sprite = InactiveNitro;
			NitroButton.enabled = false;
			Debug.Log("NITRO pressed");
			_playerController.NitroPressed();
		}

		public void OnTNTButtonPressed()
		{
			Debug.Log("TNT pressed");
			TNTButton.gameObject.SetActive(false);
			TNTButton.enabled = false;
			_playerController.TNTPressed();
		}

		public void Hide()
		{
			Pedal.SetActive(false);
			SpeedoHandler.HideSpeedo();
		}

		private void DisplayStartButton(bool shouldDisplay = true)
		{
			Debug.Log(shouldDisplay);
			if (CurrentMode == Mode.Started)
			{
				return;
			}
			if (shouldDisplay)
			{
				StartButton.gameObject.SetActive(true);
				StartButton.enabled = true;
				// Killing earlier tweens stops a pending fade-out's OnComplete from deactivating
				// the button after it is shown; the fade-in itself waits 2 s.
				StartButton.image.DOKill();
				StartButton.image.DOFade(1, 0.3f).SetDelay(2f);
			}
			else
			{
				// Interaction stops at once, and the object is deactivated only after the 0.2 s
				// fade.
				StartButton.enabled = false;
				StartButton.image.DOFade(0, 0.2f).OnComplete(() =>
				{
					StartButton.gameObject.SetActive(false);
				});
			}
		}
	}
}
