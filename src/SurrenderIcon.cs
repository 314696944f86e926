/*
 * Times how long the player's team keeps moving while its centre is near the mode's surrender
 * limit. Once that lasts longer than _surrenderTimer seconds, it sets LevelManager.surrender. It
 * does nothing until Init runs, and only while the level is RUNNING. After 0.2 s the icon animates
 * in and its arrow turns from 180° toward 0°; it hides as soon as the intent stops.
 */
using UnityEngine;

public class SurrenderIcon : MonoBehaviour
{
	private enum SurrenderIntention
	{
		NoSurrender,
		SurrenderLeft,
		SurrenderRight
	}

	private const float _xPositionRelative = 2.1f;

	public GameObject _arrow;

	public GameObject _bg;

	/// <summary>
	/// Seconds the intent must last before surrendering.
	/// </summary>
	public float _surrenderTimer = 3f;

	private TeamController _team;

	/// <summary>
	/// Cleared after surrendering, so the surrender is set only once.
	/// </summary>
	private bool _initd;

	private bool _hiding;

	public float _surrenderCounter;

	private SurrenderIntention _lastIntention;

	private LevelManager _levelManager;

	private void Start()
	{
		_initd = false;
		_hiding = true;
		_surrenderCounter = 0f;
	}

	public void Init(TeamController team)
	{
		_hiding = true;
		_team = team;
		_initd = true;
		_levelManager = LevelManager.GetInstance();
	}

	public void Show()
	{
		if (_hiding)
		{
			SetupShowPosition();
			base.gameObject.GetComponent<InOutAnimation>().PlayInAnimation(0f);
			_hiding = false;
		}
	}

	private void SetupShowPosition()
	{
		// A left intent places the icon at -2.1 widths of the GUI camera; any other value uses
		// +2.1.
		float x = (_lastIntention != SurrenderIntention.SurrenderLeft) ? 2.1f : (-2.1f);
		base.transform.localPosition = new Vector3(x * GUICamera.Instance.Width, base.transform.localPosition.y, base.transform.localPosition.z);
	}

	public void Hide()
	{
		if (!_hiding)
		{
			base.gameObject.GetComponent<InOutAnimation>().PlayOutAnimation(0f);
			_hiding = true;
		}
	}

	public bool IsShowing
	{
		get
		{
			return !_hiding;
		}
	}

	private void Update()
	{
		if (_initd && _levelManager.state == IngameState.RUNNING)
		{
			CalculateSurrenderCounter();
			UpdateDisplay();
		}
	}

	private void CalculateSurrenderCounter()
	{
		_lastIntention = GetSurrenderIntention();
		if (_lastIntention != SurrenderIntention.NoSurrender)
		{
			_surrenderCounter += Time.deltaTime;
			if (_surrenderCounter > _surrenderTimer)
			{
				_levelManager.surrender = true;
				// Stops all further counting and display updates.
				_initd = false;
			}
		}
		else
		{
			// Any break in the intent restarts the count from zero.
			_surrenderCounter = 0f;
		}
	}

	private SurrenderIntention GetSurrenderIntention()
	{
		IngameModeController modeController = LevelManager.GetInstance().modeController;
		// AI teams and teams that aren't moving never count. A 0.1 margin sits above the mode's
		// minimum x.
		if (!(_team is AITeamController) && _team.TeamVelocity != 0f)
		{
			if (_team.CenterX < modeController.MinCharacterXForSurrender + 0.1f)
			{
				return SurrenderIntention.SurrenderLeft;
			}
			return SurrenderIntention.NoSurrender;
		}
		return SurrenderIntention.NoSurrender;
	}

	private void UpdateDisplay()
	{
		if (_surrenderCounter > 0.2f)
		{
			Show();
			UpdateArrowPosition();
		}
		else
		{
			Hide();
		}
	}

	private void UpdateArrowPosition()
	{
		// Example: a timer of 3 and a counter of 1.7 give (1.7 - 0.2) / 3 = 0.5, so the arrow
		// turns to 90°.
		float progress = (0f - 0.2f + _surrenderCounter) / _surrenderTimer;
		progress = Mathf.Clamp(progress, 0f, 1f);
		_arrow.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f * (1f - progress)));
	}
}
