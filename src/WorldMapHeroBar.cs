/*
 * Shows a hero's level and a life bar that follows the life cache every frame. ShowLifeBar plays
 * the bar's in-animation after a quarter second and its out-animation after _showDurationTime;
 * calling it again restarts that timer.
 */
using UnityEngine;
using System.Collections;

public class WorldMapHeroBar : MonoBehaviour {
	public SpriteText _levelLabel;
	public ProgressBar _lifeBar;
	public InOutAnimation _inOutAniation;
	public float _showDurationTime = 5f;

	private CharType _charType;

	private float _percentage;

	public void Init(CharType charType) {
		this._charType = charType;

		SchemaCharacter.InternalCharInfo charInfo = CacheTeamInfo.GetCharInfo(this._charType);
		this._levelLabel.text = charInfo.level.ToString();

		UpdateBar();

		this._inOutAniation.SampleInAnimationStart();
		ShowLifeBar();
	}

	void Update() {
		UpdateBar();
	}

	private void UpdateBar() {
		float newPercentage = CacheLife.GetLifeInfo(this._charType).percentage;
		// _percentage keeps the raw value, so the display floor below does not cause an update on
		// every frame.
		if(_percentage != newPercentage) {
			this._percentage = newPercentage;
			// Any life above zero but below 15% is drawn as 15% so it stays visible; zero stays
			// empty.
			if(0 < newPercentage && newPercentage < 0.15f) {
				newPercentage = 0.15f;
			}
			this._lifeBar.SetRatio(newPercentage);
		}
	}

	public void ShowLifeBar() {
		// The coroutine is started by name so that it can be stopped by name, which restarts the
		// timer instead of running two at once.
		this.StopCoroutine("ShowAndHideLifeBar");
		this.StartCoroutine("ShowAndHideLifeBar");
	}

	private IEnumerator ShowAndHideLifeBar() {
		yield return new WaitForSeconds(0.25f);
		this._inOutAniation.PlayInAnimation();
		yield return new WaitForSeconds(this._showDurationTime);
		this._inOutAniation.PlayOutAnimation();
	}
}
