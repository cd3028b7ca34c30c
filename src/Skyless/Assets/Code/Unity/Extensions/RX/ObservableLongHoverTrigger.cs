/*
 * Turns pointer hover into delayed enter and exit events for tooltips. Entering schedules an enter
 * IntervalSecond later, measured with Time.realtimeSinceStartup so the time scale has no effect,
 * and Update raises it when due and sets loaded. An exit is raised only after the enter has
 * happened: at once when ExitIntervalSecond is under 0.1, otherwise after that delay. Select and
 * deselect raise enter and exit immediately. The subjects are created lazily, so events before the
 * first subscription request are dropped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UniRx;
using UniRx.Triggers;

namespace Skyless.Assets.Code.Unity.Extensions.RX
{
	public class ObservableLongHoverTrigger : ObservableTriggerBase, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		Subject<Unit> onLongPointerEnter;
		Subject<Unit> onLongPointerExit;
		/// <summary>
		/// Hover delay in seconds before the enter event; 0.5 by default.
		/// </summary>
		public float IntervalSecond = 0.5f;
		public float ExitIntervalSecond;

		/// <summary>
		/// A null value means no event is scheduled; otherwise it holds the real-time moment when
		/// the event is due.
		/// </summary>
		float? raiseTime;
		float? exitraiseTime;
		bool loaded;

		/// <summary>
		/// Marks the tooltip as shown and cancels a pending enter, so a later pointer exit raises
		/// the exit event.
		/// </summary>
		public void CompleteTooltip()
		{
			loaded = true;
			raiseTime = null;
		}

		private void Update()
		{
			if(raiseTime != null && raiseTime <= Time.realtimeSinceStartup)
			{
				if(onLongPointerEnter != null)
				{
					onLongPointerEnter.OnNext(Unit.Default);
				}
				raiseTime = null;
				loaded = true;
			}

			if(exitraiseTime != null && exitraiseTime <= Time.realtimeSinceStartup)
			{
				if(onLongPointerExit != null)
				{
					onLongPointerExit.OnNext(Unit.Default);
				}
				exitraiseTime = null;
			}
			
		}

		/// <summary>
		/// Completes both subjects when the component is destroyed, ending every subscription.
		/// </summary>
		protected override void RaiseOnCompletedOnDestroy()
		{
			if(onLongPointerEnter != null)
			{
				onLongPointerEnter.OnCompleted();
			}
			if(onLongPointerExit != null)
			{
				onLongPointerExit.OnCompleted();
			}
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			// Entering while an exit is pending cancels that exit and keeps the tooltip shown.
			// Otherwise entering again restarts the countdown and clears loaded, so exit is not
			// raised until enter fires again.
			if(exitraiseTime != null)
			{
				exitraiseTime = null;
				return;
			}
			raiseTime = Time.realtimeSinceStartup + IntervalSecond;
			loaded = false;
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if(loaded)
			{
				// Delays under 0.1 count as zero and are stored as 0, so the exit fires now. With
				// 0.3 the exit is scheduled 0.3 seconds later.
				if(Math.Abs(ExitIntervalSecond) < 0.1f)
				{
					ExitIntervalSecond = 0;
					if(onLongPointerExit != null)
					{
						onLongPointerExit.OnNext(Unit.Default);
					}

				}
				else
				{
					exitraiseTime = Time.realtimeSinceStartup + ExitIntervalSecond;
				}
			}
			else
			{
				// Leaving before the enter fired cancels it, and no exit event is raised.
				raiseTime = null;
			}
		}

		public IObservable<Unit> OnLongHoverEnterAsObservable()
		{
			// Created on first request; until then Update and the handlers skip their OnNext
			// calls.
			return onLongPointerEnter ?? (onLongPointerEnter = new Subject<Unit>());
		}

		public IObservable<Unit> OnLongHoverExitAsObservable()
		{
			return onLongPointerExit ?? (onLongPointerExit = new Subject<Unit>());
		}

		public void OnSelect(BaseEventData eventData)
		{
			if(onLongPointerEnter != null)
			{
				onLongPointerEnter.OnNext(Unit.Default);
			}
		}

		public void OnDeselect(BaseEventData eventData)
		{
			if(onLongPointerExit != null)
			{
				onLongPointerExit.OnNext(Unit.Default);
			}
		}
	}
}
