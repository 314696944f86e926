/*
 * Floating text that shows a currency change or a blacksmith XP gain, then drifts and fades out.
 * Given a FeedbackLocation, a label waits hidden while the location is busy and tries to merge
 * into the location's current label, destroying itself if the merge succeeds; otherwise it takes
 * the location over and parents itself to it. Run then moves the label by its velocity for 2.5
 * seconds, fades it after the first second and destroys it.
 */
using System;
using System.Collections;
using UnityEngine;

public class FeedbackLabel : MonoBehaviour
{
	private class ContentData
	{
		/// <summary>
		/// Base data never merges; only the currency data overrides this.
		/// </summary>
		public virtual bool TryToAccumulateWith(ContentData data)
		{
			return false;
		}

		public virtual string GetString()
		{
			return string.Empty;
		}

		public virtual Color GetColor()
		{
			return Color.white;
		}
	}

	private class CurrencyContentData : ContentData
	{
		public Currency currency;

		public int amount;

		public CurrencyContentData(Currency currency, int amount)
		{
			this.currency = currency;
			this.amount = amount;
		}

		public override bool TryToAccumulateWith(ContentData data)
		{
			CurrencyContentData currencyContentData = data as CurrencyContentData;
			bool result;
			// Merges only the same currency with the same sign: +5 then +3 gold gives +8, while +5
			// and -3 stay as separate labels.
			if (currencyContentData == null || currency != currencyContentData.currency || Mathf.Sign(amount) != Mathf.Sign(currencyContentData.amount))
			{
				result = false;
			}
			else
			{
				amount += currencyContentData.amount;
				result = true;
			}
			return result;
		}

		public override string GetString()
		{
			// Positive amounts get a plus sign, and zero uses the first section, printing +0.
			return amount.ToString("+0;-0");
		}

		public override Color GetColor()
		{
			return CurrencyUtil.GetColor(currency);
		}
	}

	private class BlacksmithXPContentData : ContentData
	{
		public int amount;

		public BlacksmithXPContentData(int amount)
		{
			this.amount = amount;
		}

		public override string GetString()
		{
			return amount + " XP";
		}

		public override Color GetColor()
		{
			return ColorPalette.xp;
		}
	}

	private SpriteText text;

	private Vector3 velocity;

	/// <summary>
	/// This is null when the label was set up through the public Setup directly; such a label can
	/// neither merge into nor absorb other labels.
	/// </summary>
	private ContentData _data;

	private FeedbackLocation location;

	public bool ShowAllText { get; set; }

	private void Awake()
	{
		text = GetComponent<SpriteText>();
	}

	public void SetupCurrency(Currency currency, int amount, Vector3 target, Vector3 velocity)
	{
		_data = new CurrencyContentData(currency, amount);
		Setup(_data.GetColor(), _data.GetString(), null, target, velocity);
	}

	public void SetupCurrency(Currency currency, int amount, FeedbackLocation location)
	{
		_data = new CurrencyContentData(currency, amount);
		Setup(_data.GetColor(), _data.GetString(), location, location.GetFeedbackTarget(), location.GetFadeVelocity());
	}
	public void SetupBlacksmithXp(int amount, FeedbackLocation location)
	{
		_data = new BlacksmithXPContentData(amount);
		Setup(_data.GetColor(), _data.GetString(), location, location.GetFeedbackTarget(), location.GetFadeVelocity());
	}
	public void Setup(Color color, string textString, FeedbackLocation location, Vector3 target, Vector3 velocity)
	{
		text.SetColor(color);
		text.Text = textString;
		this.velocity = velocity;
		this.location = location;
		if (null != location)
		{
			base.gameObject.layer = location.gameObject.layer;
			// Multiplies in the location's world scale so the label's size matches it.
			base.transform.localScale = Vector3.Scale(base.transform.localScale, location.transform.lossyScale);
		}
		// Places the label one unit along -z from the target.
		base.transform.position = target + Vector3.back;
		StartCoroutine(Run());
	}

	private bool TryToAccumulateWith(ContentData data)
	{
		bool hasNoData = _data == null;
		if (hasNoData)
		{
			return false;
		}
		bool accumulated = _data.TryToAccumulateWith(data);
		if (accumulated)
		{
			// The merged amount replaces the shown text, while this label's fade timer keeps
			// running.
			ReloadLabelContentFromData();
		}
		return accumulated;
	}

    private void ReloadLabelContentFromData()
    {
        text.SetColor(_data.GetColor());
        text.Text = _data.GetString();
    }

    private IEnumerator Run()
	{
		// The label stays hidden while queued, so a waiting label is never seen.
		renderer.enabled = false;
		if (null != location)
		{
			while (location.IsBusy())
			{
				FeedbackLabel currentLabel = location.GetCurrentLabel();
				if (_data != null && currentLabel.TryToAccumulateWith(_data))
				{
					UnityEngine.Object.Destroy(base.gameObject);
					yield break;
				}
				yield return null;
			}
			location.SetBusy(this);
			// Parenting makes the velocity and the clamp below work in the location's local space.
			base.transform.parent = location.transform;
		}
		renderer.enabled = true;
		float t = 0f;
		while (t < 2.5f)
		{
			base.transform.localPosition += velocity * Time.deltaTime;
			if (ShowAllText)
			{
				SpriteText st = GetComponent<SpriteText>();
				// Builds the render camera's orthographic view, centred on the local origin; the
				// label is shifted back by however far its scaled left or right edge overshoots.
				Rect rect = new Rect(-st.renderCamera.aspect * st.renderCamera.orthographicSize, -st.renderCamera.orthographicSize, st.renderCamera.aspect * st.renderCamera.orthographicSize * 2f, st.renderCamera.orthographicSize * 2f);
				float xMin = rect.xMin;
				if (base.transform.localPosition.x + st.UnclippedTopLeft.x * base.transform.localScale.x < xMin)
				{
					base.transform.localPosition -= new Vector3(base.transform.localPosition.x + st.UnclippedTopLeft.x * base.transform.localScale.x - xMin, 0f, 0f);
				}
				else
				{
					float xMax = rect.xMax;
					if (base.transform.localPosition.x + st.UnclippedBottomRight.x * base.transform.localScale.x > xMax)
					{
						base.transform.localPosition -= new Vector3(base.transform.localPosition.x + st.UnclippedBottomRight.x * base.transform.localScale.x - xMax, 0f, 0f);
					}
				}
			}
			if (t > 1f)
			{
				// Alpha falls linearly from 1 at t = 1 to 0 at t = 2.5; at t = 1.75 it is 0.5.
				float alpha = 1f - Mathf.InverseLerp(1f, 2.5f, t);
				Color prevColor = text.color;
				text.SetColor(new Color(prevColor.r, prevColor.g, prevColor.b, alpha));
			}
			t += Time.deltaTime;
			yield return null;
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
