/*
 * Plays the victory heraldry as numbered VictoryHeraldryLevel clips up to the performance value,
 * which is forced to 3 in PVE. With animation on, a coroutine on the ResultScreen plays level 1, 2
 * and so on in turn, showing each PVP victory reason. Without it, Start jumps straight to the last
 * frame of the final level.
 */
using System.Collections;
using UnityEngine;

public class VictoryContent : MonoBehaviour
{
	public Animation _swordsAnimation;

	public SpriteText _conditionLabel;

	public InOutAnimation _conditionLabelAnim;

	private int _performace;

	private bool _isPVE;

	private bool _playAnimation;

	private string[] _victoryReasons;

	private ResultScreen _resultScreen;

	public void Init(ResultScreen resultScreen, bool isPVE, int pvpPerformace, string[] victoryReasons, bool playAnimation = true)
	{
		_isPVE = isPVE;
		_performace = pvpPerformace;
		_playAnimation = playAnimation;
		_victoryReasons = victoryReasons;
		_resultScreen = resultScreen;
		if (_isPVE)
		{
			_performace = 3;
		}
	}

	private void Start()
	{
		if (_playAnimation)
		{
			// Runs on the ResultScreen's coroutine runner.
			_resultScreen.StartCoroutine(PlaySwordsAnimation());
			return;
		}
		string text = "VictoryHeraldryLevel" + _performace;
		_swordsAnimation.Play(text);
		// Setting normalizedTime to 1 and sampling poses the final frame, and Stop keeps it
		// static.
		_swordsAnimation[text].normalizedTime = 1f;
		_swordsAnimation.Sample();
		_swordsAnimation.Stop();
	}

	private IEnumerator PlaySwordsAnimation()
	{
		yield return new WaitForSeconds(1f);
		int shownVictoryType = 0;
		while (shownVictoryType < _performace)
		{
			// The next clip starts only once the current one has stopped. In PVP each step shows
			// _victoryReasons at the step index, so the array needs at least _performace entries.
			if (!_swordsAnimation.isPlaying)
			{
				if (!_isPVE && _victoryReasons != null)
				{
					_conditionLabel.text = _victoryReasons[shownVictoryType];
					_conditionLabel.renderer.enabled = true;
					_conditionLabelAnim.PlayInAnimation(0f);
				}
				shownVictoryType++;
				_swordsAnimation.Play("VictoryHeraldryLevel" + shownVictoryType);
			}
			// In PVP each pass waits 1.5 s around the reason label. PVE checks again every frame.
			if (!_isPVE)
			{
				yield return new WaitForSeconds(1f);
				_conditionLabelAnim.PlayOutAnimation(0f);
				yield return new WaitForSeconds(0.5f);
				continue;
			}
			yield return null;
		}
	}
}
