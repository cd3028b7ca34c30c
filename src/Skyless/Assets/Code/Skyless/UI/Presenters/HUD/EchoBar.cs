/*
 * Draws one 0–1 value as three stacked bars whose widths are the full width scaled by that value.
 * UpBar moves fast, MainBar follows, and DownBar trails after a delay. SetInitialValue places
 * MainBar with no animation. SetValue snaps all three bars for changes smaller than
 * DeltaThreshold; otherwise it starts DOTween tweens, first killing each bar's earlier tween so
 * only one runs per bar.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.Presenters.HUD
{
	public class EchoBar : MonoBehaviour 
	{
		public Image MainBar;
		public Image DownBar;
		public Image UpBar;

		/// <summary>
		/// A change whose absolute size is below this snaps instantly instead of animating.
		/// </summary>
		public float DeltaThreshold;

		/// <summary>
		/// The latest target fill, not the width on screen while tweens run.
		/// </summary>
		private float _fillAmount;
		public float testFillAmount;

		private float _lastFillAmount;

		float _maxWidth;
		float _barHeight;

		private Sequence _mainBarSequence;
		private Sequence _downBarSequence;
		private Tweener _upTween;

		const float _DELAY = 1f;
		const float _MAINSPEED = 0.5f;
		const float _DOWNSPEED = 0.6f;
		const float _UPSPEED = 0.2f;

		void Awake()
		{
			// The full width is UpBar's prefab size, read before the bars are zeroed.
			_maxWidth = UpBar.rectTransform.sizeDelta.x;
			_barHeight = UpBar.rectTransform.sizeDelta.y;

			UpBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
			DownBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
			MainBar.rectTransform.sizeDelta = new Vector2(_maxWidth * 0f, _barHeight);
		}

		void Update()
		{
		
		}

		public void SetInitialValue(float amount)
		{
			_fillAmount = amount;
			MainBar.rectTransform.sizeDelta = new Vector2(_maxWidth * amount, _barHeight);
		}

		public void SetValue(float newFillAmount)
		{
			if (newFillAmount == _fillAmount)
			{
				return;
			}
			if (newFillAmount - _fillAmount < DeltaThreshold && newFillAmount - _fillAmount > -DeltaThreshold)
			{
				if (_upTween != null)
				{
					_upTween.Kill();
				}

				SafeSequenceKill(_downBarSequence);
				SafeSequenceKill(_mainBarSequence);

				Vector2 newAmount = new Vector2(_maxWidth * newFillAmount, _barHeight);
				
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta = DownBar.rectTransform.sizeDelta = newAmount;

				_fillAmount = newFillAmount;

				return;
			}

			if (_upTween != null)
			{
				_upTween.Kill();
			}

			if (UpBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x)
			{
				UpBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}

			_upTween = UpBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _UPSPEED)
				.SetEase(Ease.InSine);

			SafeSequenceKill(_downBarSequence);

			if (DownBar.rectTransform.sizeDelta.x < MainBar.rectTransform.sizeDelta.x)
			{
				DownBar.rectTransform.sizeDelta = MainBar.rectTransform.sizeDelta;
			}

			_downBarSequence = DOTween.Sequence();
			_downBarSequence.AppendInterval(_DELAY);
			_downBarSequence.Append(DownBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth * newFillAmount, _barHeight), _DOWNSPEED)
				.SetEase(Ease.InSine));

			SafeSequenceKill(_mainBarSequence);

			_mainBarSequence = DOTween.Sequence();
			// The new value is compared with the old target, so _fillAmount is updated only after
			// this line. Growth delays MainBar and shrinking does not: from 0.5 to 0.3 MainBar
			// shrinks at once over 0.5s, while from 0.3 to 0.6 it waits 1s first.
			_mainBarSequence.AppendInterval(newFillAmount > _fillAmount ? _DELAY : 0);
			_fillAmount = newFillAmount;
			_mainBarSequence.Append(MainBar.rectTransform.DOSizeDelta(new Vector2(_maxWidth*newFillAmount, _barHeight), _MAINSPEED)
				.SetEase(Ease.InSine));
		}

		void SafeSequenceKill(Sequence seq)
		{
			if (seq != null)
			{
				seq.Kill();
			}
		}
	}
}
