/*
 * Holds the scene references and state for a mission popup at the home castle. Unity serializes
 * its public fields, which are assigned in the Inspector. Its private fields track the current
 * State, the text being shown, a split index, a count of shown characters, the current portrait,
 * the reward icon and the mission label text.
 */
using UnityEngine;

public class MissionHomeCastlePopup : MonoBehaviour
{
	public enum Side{Left, Right, LeftSecondary, RightSecondary}	
	private enum State{Hidden, Entering, Showing, Exiting}
	private const float CHARACTERS_PER_SECOND = 100;
	private const float MIN_DISPLAY_TIME = 1f;
	public InOutAnimation 		_inOutAnimation;
	public SpriteText         	_text;
	public SpriteText         	_missionLabel;
	public SpriteText         	_action;
	public Transform          	_portraitAnchor;
	public UIButton           	_advanceButton;
	public PackedSprite       	_backgroundSprite;	
	public SpriteText		  	_currentProgress;
	public SpriteText		  	_dificultyLevel;
	public SpriteText		  	_timeLabel;
	public GameObject		  	_missionDetailsContainer;
	public GameObject		  	_completeObject;
	public GameObject       	_rewardAnchor;
	public GameObject       	_mobAnchor;
	public SpriteText       	_rewardLabel;
	public SpriteText		  	_errorFeedBack;	
	public ItemIconBank			_itemIconBank;
	public MissionIconBank		_missionIconBank;	
	private State               _currentState;
	private string              _targetText;
	private int                 _splitTextIndex;
	private float               _charactersShown;
	private Transform           _currentPortrait;
	private GameObject			_rewardIcon;
	private string				_missionLabelText;
}
