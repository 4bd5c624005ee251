using System.Collections;
using UnityEngine;

namespace PrinoDex.Panes
{
	/// <summary>
	/// A screen that fades its CanvasGroup in and out; a hidden pane takes no input.
	/// </summary>
	[RequireComponent(typeof(CanvasGroup))]
	public class UIPane : MonoBehaviour
	{
		[SerializeField]
		private bool isShowing = false;

		[SerializeField]
		private float fadeTime = 0.25f;

		private CanvasGroup canvasGroup;
		private Coroutine fadeRoutine;
		private Coroutine delayedShow;

		public bool IsShowing
		{
			get { return isShowing; }
		}

		private CanvasGroup Group
		{
			get
			{
				if(canvasGroup == null)
				{
					canvasGroup = GetComponent<CanvasGroup>();
				}

				return canvasGroup;
			}
		}

		void Awake()
		{
			if(isShowing)
				ShowFast();
			else
				HideFast();
		}

		public void Show()
		{
			SetShowing(true);
			fadeRoutine = StartCoroutine(Fade(1f));
		}

		/// <summary>
		/// Waits on the pane's own object, so the delay runs on the frame clock; a later call of any
		/// Show or Hide cancels it.
		/// </summary>
		public void Show(float delay)
		{
			CancelDelayedShow();
			delayedShow = StartCoroutine(ShowAfter(delay));
		}

		public void Hide()
		{
			SetShowing(false);
			fadeRoutine = StartCoroutine(Fade(0f));
		}

		public void ShowFast()
		{
			SetShowing(true);
			Group.alpha = 1f;
		}

		public void HideFast()
		{
			SetShowing(false);
			Group.alpha = 0f;
		}

		/// <summary>
		/// Also stops a fade that is still running, so the latest call wins.
		/// </summary>
		private void SetShowing(bool state)
		{
			CancelDelayedShow();

			if(fadeRoutine != null)
			{
				StopCoroutine(fadeRoutine);
				fadeRoutine = null;
			}

			isShowing = state;
			Group.interactable = state;
			Group.blocksRaycasts = state;
		}

		private void CancelDelayedShow()
		{
			if(delayedShow != null)
			{
				StopCoroutine(delayedShow);
				delayedShow = null;
			}
		}

		private IEnumerator ShowAfter(float delay)
		{
			yield return new WaitForSeconds(delay);
			delayedShow = null;
			Show();
		}

		private IEnumerator Fade(float alpha)
		{
			float from = Group.alpha;
			float startTime = Time.time;

			while(Time.time < startTime + fadeTime)
			{
				Group.alpha = Mathf.Lerp(from, alpha, (Time.time - startTime) / fadeTime);
				yield return null;
			}

			Group.alpha = alpha;
			fadeRoutine = null;
		}
	}
}
