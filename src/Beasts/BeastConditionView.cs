/*
 * Shows one condition of a beast, for example Anger, as a buildup bar with amount over max.
 * SetBeast must run first: it subscribes to the beast's gain and lose events and to the buildup
 * resource, starts in Normal state, and hides the view. The view reappears when the buildup rises
 * from zero and switches to Active, then Fading, as the condition is gained and its duration runs
 * down. ClearBeast undoes those subscriptions. The bar animation and the delayed hide share one
 * counter, so the latest one started takes over.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Vo;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Resources;
using BeastBreaker.Battle;

namespace BeastBreaker.Beasts
{

	/// Represents a single condition buildup, for example "Anger"
	public class BeastConditionView : MonoBehaviour
	{
		
		public BeastConditionType conditionType;
		[Header("Animation")]
		public float barAnimTime = 0.2f;

		[Header("Colors")]
		public Color normalBar = Color.black;
		public Color normalText = Color.white;
		public Color activeBar = Color.white;
		public Color activeText = Color.black;

		[Header("Strings")]
		public string normalString = "Anger";
		public string activeString = "Angry";
		public string fadingString = "Fading";


		[Header("Pointers")]public TMP_Text textField;
		public TMP_Text subtextField;
		public Image icon;
		public Image bar;
		public Image glow;
		public TextAlertView alertView;
		public RectTransform percentBar;
		
		public Animator animator { get; private set; }
		/// The beast this view represents
		public Beast beast { get; private set; }
		/// A reference to the condition buildup of the beast
		/// It is important to note it is a specific buildup, ie. Fear vs Calm
		public Resource conditionBuildup { get; private set; }
		public State state { get; private set; }

		/// <summary>
		/// Reads and writes the bar fill through the right anchor of percentBar, clamped to 0–1;
		/// for example, 1.3 fills the bar to 1.
		/// </summary>
		public float percent
		{
			get { return percentBar.anchorMax.x; }
			set
			{
				percentBar.anchorMax = new Vector2(
					Mathf.Clamp01(value),
					percentBar.anchorMax.y
				);
			}
		}

		/// <summary>
		/// Each bar or hide coroutine claims a new value here; an older coroutine stops once it
		/// sees that the value has moved on.
		/// </summary>
		int animId = 0;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Leaves the view hidden in Normal state; it reappears only when the buildup rises from
		/// zero.
		/// </summary>
		public void SetBeast(Beast beast) 
		{
			this.beast = beast;
			conditionBuildup = beast.GetConditionBuildup(conditionType);
			beast.onGainCondition += OnBeastGainCondition;
			beast.onLoseCondition += OnBeastLoseCondition;
			conditionBuildup.onChangeAmount += OnChangeAmount;
			percent = 0;
			state = State.Normal;
			UpdateText();
			gameObject.SetActive(false);
		}

		public void ClearBeast()
		{
			beast.onGainCondition -= OnBeastGainCondition;
			beast.onLoseCondition -= OnBeastLoseCondition;
			conditionBuildup.onChangeAmount -= OnChangeAmount;
			// The duration handler is attached only when the condition is gained, so it is removed
			// through the beast's condition component if one is present.
			if (beast.GetComponent(beast.GetConditionComponentType(conditionType)) is BeastCondition condition)
				condition.duration.onChangeAmount -= OnDurationChange;
			beast = null;
			conditionBuildup = null;
		}

		void OnChangeAmount(ResourceChangeRecord record)
		{
			// When the buildup hits zero, the Hide animation plays and the object is deactivated
			// 0.2 seconds later.
			if (record.resultAmount == 0)
			{
				StartCoroutine(HideCo());
				animator.SetTrigger("Hide");
			}
			else
			{
				// Only the step up from zero reactivates the object; later increases just animate
				// the bar.
				if (record.startAmount == 0 && record.resultAmount > 0) 
				{
					gameObject.SetActive(true);
					animator.SetTrigger("ShowNormal");
				}
				float targetPercent = record.resource.percent;
				// Starts from the bar's current fill, so an interrupted animation carries on from
				// where it stopped.
				StartCoroutine(AnimateBarCo(percent, targetPercent));
				UpdateText();
			}
		}

		async Task OnBeastGainCondition(BeastCondition condition)
		{
			// If it doesn't match this view, don't do anything
			if (condition.conditionType != conditionType)
				return;

			// Watching the duration lets the view switch to Fading near the end of the condition.
			condition.duration.onChangeAmount += OnDurationChange;
			state = State.Active;
			UpdateText();
			await alertView.ShowAlert();
		}

		void OnBeastLoseCondition(BeastCondition condition)
		{
			// If it doesn't match this view, don't do anything
			if (condition.conditionType != conditionType)
				return;

			condition.duration.onChangeAmount -= OnDurationChange;
			// Text and colors stay as they are until the next buildup change calls UpdateText.
			state = State.Normal;
		}

		void OnDurationChange(ResourceChangeRecord record)
		{
			// A remaining duration below 2, for example 1, marks the condition as Fading.
			if (record.resultAmount < 2)
			{
				state = State.Fading;
				UpdateText();
			}
		}

		void UpdateText() 
		{
			switch (state)
			{
				case State.Normal:
					icon.color = normalText;
					textField.color = normalText;
					subtextField.color = normalText;
					bar.color = normalBar;
					// Normal shows the buildup as amount over max, for example 3/5.
					textField.text = $"{conditionBuildup.amount}/{conditionBuildup.max}";
					subtextField.gameObject.SetActive(true);
					subtextField.text = normalString;
					break;
				case State.Active:
					icon.color = activeText;
					textField.color = activeText;
					subtextField.color = activeText;
					bar.color = activeBar;
					glow.color = activeBar;
					textField.text = activeString;
					subtextField.gameObject.SetActive(false);
					animator.SetTrigger("ShowGlow");
					break;
				case State.Fading:
					icon.color = activeText;
					textField.color = activeText;
					subtextField.color = activeText;
					bar.color = activeBar;
					textField.text = activeString;
					subtextField.gameObject.SetActive(true);
					subtextField.text = $"({fadingString})";
					animator.SetTrigger("ShowNormal");
					break;
				default:
					break;
			}
		}

		IEnumerator AnimateBarCo(float startPercent, float endPercent)
		{
			animId++;
			int id = animId;
			float t = 0;
			while (t < barAnimTime)
			{
				t += Time.deltaTime;
				float p = Mathf.Clamp01(t / barAnimTime);
				// Elastic easing can overshoot; the percent setter clamps the result to 0–1.
				float movePercent = p.SmoothOutElastic();
				percent = startPercent.FreeLerp(endPercent, movePercent);
				yield return null;
				// Checked after resuming, so a newer animation or hide ends this one.
				if (id != animId) yield break;
			}
		}

		IEnumerator HideCo()
		{
			animId++;
			int id = animId;
			yield return new WaitForSeconds(0.2f);
			// A bar animation or another hide started during the wait cancels this deactivation.
			if (id != animId) yield break;
			gameObject.SetActive(false);
		}

		public enum State
		{
			Normal,
			Active,
			Fading
		}
	}
}
