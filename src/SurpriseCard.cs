/*
 * Moves one surprise card through a state machine: closed, optionally darkened as not chosen, then
 * an opening animation and an open state, as the chosen card or a not-chosen one. Init must run
 * first, as it attaches the loot model under the icon anchor, caches the back frame sprites and
 * enters the start state. The open and set methods only advance from closed states, Update
 * finishes each opening once the loot model stops animating, and clicks are passed to the
 * CardBoard.
 */
using UnityEngine;
using System.Collections;

public class SurpriseCard : MonoBehaviour {
	public enum State {
		Closed,
		OpeningChosen,
		OpenChosen,
		ClosedNotChosen,
		OpeningNotChosen,
		OpenNotChosen	
	}
	
	public GameObject _backFrame;
	public SpriteText _typeLabel;
	
	public Transform _iconAnchor;
	public Color _darkenedColor;
	
	private SpriteRoot[] _backFrameSprites;
	private CardBoard _cardBoard;
	private LootContainerModel _lootContainerModel;
	private State _state = State.Closed;
	
	public LootContainerModel LootModel{
		get{
			return _lootContainerModel;
		}
	}
	
	/// <summary>
	/// The label starts transparent; back frame sprites are cached before EnterState because the
	/// not-chosen closed state colors them.
	/// </summary>
	public void Init(CardBoard cardBoard, LootContainerModel lootContainerModel, string itemType, State initialState = State.Closed) {
		_cardBoard = cardBoard;
		_lootContainerModel = lootContainerModel;
		Transform itemIcon = _lootContainerModel.transform;
		
		Hierarchy.ParentToAndResetLocals(itemIcon, _iconAnchor);
		lootContainerModel.AlignIcon();
		
		_typeLabel.Text = itemType;
		_typeLabel.SetColor(new Color(1f, 1f, 1f, 0f));

		_backFrameSprites = _backFrame.GetComponentsInChildren<SpriteRoot>();
		EnterState(initialState);
	}
	
	/// <summary>
	/// Opening states end by polling the loot model each frame.
	/// </summary>
	void Update() {
		switch (_state) {
		case State.OpeningChosen:
			if (!_lootContainerModel.IsAnimating) {
				EnterState(State.OpenChosen);
			}
			break;
		
		case State.OpeningNotChosen:
			if (!_lootContainerModel.IsAnimating) {
				EnterState(State.OpenNotChosen);
			}
			break;
		}
	}
	
	public void ClickCard() {
		_cardBoard.FlippedCard(this.gameObject);
	}
	
	public void OpenChosen() {
		if (_state == State.Closed) {
			EnterState(State.OpeningChosen);
		}
	}
	
	public void OpenNotChosen() {
		// A card already darkened as not chosen can still open as not chosen.
		if (_state == State.Closed || _state == State.ClosedNotChosen) {
			EnterState(State.OpeningNotChosen);
		}
	}
	
	public void SetClosedNotChosen() {
		if (_state == State.Closed) {
			EnterState(State.ClosedNotChosen);
		}
	}
	
	/// <summary>
	/// Enters the open chosen state from any state and hides the label.
	/// </summary>
	public void SetOpenChosen() {
		EnterState(State.OpenChosen);
		_typeLabel.SetColor(Color.clear);
	}
	
	public void SpecialEffect() {
		_lootContainerModel.ShowChosenEffect();
	}
	
	//States
	private void EnterState(State state) {
		_state = state;
		
		switch(_state) {
		case State.Closed:
			_lootContainerModel.PlayAnimationIdle();
			break;
		
		case State.ClosedNotChosen:
			SetBackFrameColor(_darkenedColor);
			break;
		
		case State.OpeningChosen:
			_lootContainerModel.PlayAnimationOpenChosen();
			break;
		
		case State.OpenChosen:
			// Samples the loot model at the end of its not-chosen opening and hides the back
			// frame.
			_lootContainerModel.SampleInAnimationEndOpenNotChosen();
			SetBackgroundEnable(false);
			break;
		
		case State.OpeningNotChosen:
			_lootContainerModel.PlayAnimationOpenNotChosen();
			// The label fades in 0.5 seconds after the not-chosen opening starts.
			StartCoroutine(LabelAnimation(0.8f, 0.5f));
			SoundManager.Instance.PlaySoundEffect(PrefabBank.Instance.prefabBankSound.notChosenCardSFX, false);
			break;
			
		}
	}
	
	//Animations
	private IEnumerator LabelAnimation(float time, float delay) {
		
		// Alpha is elapsed over time: with time 0.8 it reaches 0.5 after 0.4 seconds.
		yield return new WaitForSeconds(delay);
		
		float t = 0f;
		float alpha = 0f;
		while(t < time) {
			t += Time.deltaTime;
			alpha = t/time;
			_typeLabel.SetColor(new Color(1f, 1f, 1f, alpha));
			yield return null;
		}
	}
	
	public void ShowLabelAnimation() {
		StartCoroutine(LabelAnimation(0.8f, 0.5f));
	}
	
	//Other
	public void SetBackgroundEnable(bool enable) {
		Hierarchy.EnsureGameObjectsActivity(_backFrameSprites, enable);
	}
	
	/// <summary>
	/// True only in the two opening states.
	/// </summary>
	public bool IsAnimating {
		get { return _state == State.OpeningChosen || _state == State.OpeningNotChosen; }
	}
	
	private void SetBackFrameColor(Color color) {
		foreach(SpriteRoot sprite in _backFrameSprites) {
			sprite.SetColor(color);
		}
	}
}
