/*
 * Plays a race-start light countdown on paired left and right sprites, where each colour has a
 * body layer and a glow layer under its own holder object. Reset hides every holder and zeroes
 * every sprite's alpha. DisplayRedSequence lights red after 2 seconds. DisplayStartSequence fades
 * red out, then steps through amber 1, amber 2, amber 3 and green, each step started from the
 * OnComplete of the previous glow fade-down. Each step activates its holders, fades body and glow
 * up, then fades only the glow down and hides its holder, so the body stays lit.
 */
using DG.Tweening;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

namespace Script.GamePlay.HUD
{
	public class CountDownLights : MonoBehaviour
	{
		/// <summary>
		/// Each colour group below has a body holder and a glow holder, which are toggled active
		/// around the fades, and left and right sprites for each layer.
		/// </summary>
		[Header("Red Lights")]
		public GameObject RedHolder;
		public GameObject RedGlowHolder;
		public SpriteRenderer RedLeft;
		public SpriteRenderer RedRight;
		public SpriteRenderer RedGlowLeft;
		public SpriteRenderer RedGlowRight;

		[Header("Green Lights")]
		public GameObject GreenHolder;
		public GameObject GreenGlowHolder;
		public SpriteRenderer GreenLeft;
		public SpriteRenderer GreenRight;
		public SpriteRenderer GreenGlowLeft;
		public SpriteRenderer GreenGlowRight;

		[Header("Amber Lights 1")]
		public GameObject AmberHolder1;
		public GameObject AmberGlowHolder1;
		public SpriteRenderer AmberHLeft1;
		public SpriteRenderer AmberHRight1;
		public SpriteRenderer AmberGlowLeft1;
		public SpriteRenderer AmberGlowRight1;

		[Header("Amber Lights 2")]
		public GameObject AmberHolder2;
		public GameObject AmberGlowHolder2;
		public SpriteRenderer AmberHLeft2;
		public SpriteRenderer AmberHRight2;
		public SpriteRenderer AmberGlowLeft2;
		public SpriteRenderer AmberGlowRight2;

		[Header("Amber Lights 3")]
		public GameObject AmberHolder3;
		public GameObject AmberGlowHolder3;
		public SpriteRenderer AmberHLeft3;
		public SpriteRenderer AmberHRight3;
		public SpriteRenderer AmberGlowLeft3;
		public SpriteRenderer AmberGlowRight3;

		[Header("Fade Timers")]
		public float FadeUpTime = 0.2f, FadeDownTime = 0.3f;

		void Awake()
		{
			// Starts with all lights hidden and transparent, so the first fade-up begins from
			// alpha 0.
			Reset();
		}

		#region Public Methods

		public void Reset()
		{
			RedHolder.SetActive(false);
			RedGlowHolder.SetActive(false);
			GreenHolder.SetActive(false);
			GreenGlowHolder.SetActive(false);

			AmberHolder1.SetActive(false);
			AmberGlowHolder1.SetActive(false);
			AmberHolder2.SetActive(false);
			AmberGlowHolder2.SetActive(false);
			AmberHolder3.SetActive(false);
			AmberGlowHolder3.SetActive(false);

			// A zero-duration fade sets alpha to 0, so later fades to 1 run from fully
			// transparent.
			RedLeft.DOFade(0f, 0f);
			RedRight.DOFade(0f, 0f);
			RedGlowLeft.DOFade(0f, 0f);
			RedGlowRight.DOFade(0f, 0f);

			AmberHLeft1.DOFade(0f, 0f);
			AmberHRight1.DOFade(0f, 0f);
			AmberGlowLeft1.DOFade(0f, 0f);
			AmberGlowRight1.DOFade(0f, 0f);
			AmberHLeft2.DOFade(0f, 0f);
			AmberHRight2.DOFade(0f, 0f);
			AmberGlowLeft2.DOFade(0f, 0f);
			AmberGlowRight2.DOFade(0f, 0f);
			AmberHLeft3.DOFade(0f, 0f);
			AmberHRight3.DOFade(0f, 0f);
			AmberGlowLeft3.DOFade(0f, 0f);
			AmberGlowRight3.DOFade(0f, 0f);

			GreenLeft.DOFade(0f, 0f);
			GreenRight.DOFade(0f, 0f);
			GreenGlowLeft.DOFade(0f, 0f);
			GreenGlowRight.DOFade(0f, 0f);
		}

		public void DisplayRedSequence()
		{
			DOVirtual.DelayedCall(2f, displayRedSequence);
		}

		public void DisplayStartSequence()
		{
			// Only the body sprites fade here, because the red glow was already faded and its
			// holder deactivated in displayRedSequence.
			RedLeft.DOFade(0f, FadeDownTime);
			RedRight.DOFade(0f, FadeDownTime);
			DOVirtual.DelayedCall(0.5f, displaystartSequence_amber1);
		}

		#endregion

		#region Private Methods

		private void displayRedSequence()
		{
			RedHolder.SetActive(true);
			RedGlowHolder.SetActive(true);

			RedLeft.DOFade(1f, FadeUpTime);
			RedRight.DOFade(1f, FadeUpTime);
			RedGlowLeft.DOFade(1f, FadeUpTime);
			// Chaining from this fade-up's completion means the glow fades down only after it has
			// peaked.
			RedGlowRight.DOFade(1f, FadeUpTime).OnComplete(() =>
			{
				RedGlowLeft.DOFade(0f, FadeDownTime);
				RedGlowRight.DOFade(0f, FadeDownTime).OnComplete(() =>
				{
					RedGlowHolder.SetActive(false);
				});
			});
		}

		private void displaystartSequence_amber1()
		{
			// With the default FadeDownTime, the 0.3 s red fade has finished by the 0.5 s delay,
			// so the red holder can be hidden.
			RedHolder.SetActive(false);

			AmberHolder1.SetActive(true);
			AmberGlowHolder1.SetActive(true);
			AmberHLeft1.DOFade(1f, FadeUpTime);
			AmberHRight1.DOFade(1f, FadeUpTime);
			AmberGlowLeft1.DOFade(1f, FadeUpTime);
			AmberGlowRight1.DOFade(1f, FadeUpTime).OnComplete(() =>
			{
				AmberGlowLeft1.DOFade(0f, FadeDownTime);
				AmberGlowRight1.DOFade(0f, FadeDownTime).OnComplete(() =>
				{
					AmberGlowHolder1.SetActive(false);
					displaystartSequence_amber2();
				});
			});
		}

		private void displaystartSequence_amber2()
		{
			// The previous amber body fades out while the next one lights up, and its holder is
			// hidden only once that fade ends.
			AmberHLeft1.DOFade(0f, FadeDownTime);
			AmberHRight1.DOFade(0f, FadeDownTime).OnComplete(() =>
			{
				AmberHolder1.SetActive(false);
			});

			AmberHolder2.SetActive(true);
			AmberGlowHolder2.SetActive(true);
			AmberHLeft2.DOFade(1f, FadeUpTime);
			AmberHRight2.DOFade(1f, FadeUpTime);
			AmberGlowLeft2.DOFade(1f, FadeUpTime);
			AmberGlowRight2.DOFade(1f, FadeUpTime).OnComplete(() =>
			{
				AmberGlowLeft2.DOFade(0f, FadeDownTime);
				AmberGlowRight2.DOFade(0f, FadeDownTime).OnComplete(() =>
				{
					AmberGlowHolder2.SetActive(false);
					displaystartSequence_amber3();
				});
			});
		}

		private void displaystartSequence_amber3()
		{
			AmberHLeft2.DOFade(0f, FadeDownTime);
			AmberHRight2.DOFade(0f, FadeDownTime).OnComplete(() =>
			{
				AmberHolder2.SetActive(false);
			});

			AmberHolder3.SetActive(true);
			AmberGlowHolder3.SetActive(true);
			AmberHLeft3.DOFade(1f, FadeUpTime);
			AmberHRight3.DOFade(1f, FadeUpTime);
			AmberGlowLeft3.DOFade(1f, FadeUpTime);
			AmberGlowRight3.DOFade(1f, FadeUpTime).OnComplete(() =>
			{
				AmberGlowLeft3.DOFade(0f, FadeDownTime);
				AmberGlowRight3.DOFade(0f, FadeDownTime).OnComplete(() =>
				{
					AmberGlowHolder3.SetActive(false);
					displaystartSequence_green();
				});
			});
		}

		private void displaystartSequence_green()
		{
			// The last amber fades over a fixed 3 s rather than FadeDownTime, so it overlaps the
			// green light.
			AmberHLeft3.DOFade(0f, 3f);
			AmberHRight3.DOFade(0f, 3f).OnComplete(() =>
			{
				AmberHolder3.SetActive(false);
			});

			GreenHolder.SetActive(true);
			GreenGlowHolder.SetActive(true);
			GreenLeft.DOFade(1f, FadeUpTime);
			GreenRight.DOFade(1f, FadeUpTime);
			GreenGlowLeft.DOFade(1f, FadeUpTime);
			GreenGlowRight.DOFade(1f, FadeUpTime).OnComplete(() =>
			{
				// The green glow lingers for a fixed 8 s before its holder is hidden, and the
				// green body is left lit.
				GreenGlowLeft.DOFade(0f, 8f);
				GreenGlowRight.DOFade(0f, 8f).OnComplete(() =>
				{
					GreenGlowHolder.SetActive(false);
				});
			});
		}

		#endregion
	}
}
