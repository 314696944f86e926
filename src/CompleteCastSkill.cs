/*
 * Runs a skill through a timed cycle of casting, using, refreshing and cooldown, and raises start,
 * end or interrupt callbacks for each phase. Setup fixes the three phase lengths. Use stuns the
 * owner for their sum and starts a master coroutine that chains one phase coroutine per stage.
 * Update acts as a watchdog that aborts any phase running past its length plus 0.1 s, and it moves
 * between Ready and Cooldown according to IsReady. Both coroutine handles are kept so that
 * Interrupt and Abort can stop them.
 */
using UnityEngine;
using System.Collections;

public class CompleteCastSkill : Skill {

	// Casting Events
	public System.Action OnCastStart;
	public System.Action OnCastInterrupt;
	public System.Action OnCastEnd;

	// Using Events
	public System.Action OnUseStart;
	public System.Action OnUseInterrupt;
	public System.Action OnUseEnd;

	// Refresh Events
	public System.Action OnRefreshStart;
	public System.Action OnRefreshEnd;

	private float _castTime;
	private float _useTime;
	private float _refreshTime;

	private float _currentStateCounter;

	public CicleState _currentState = CicleState.Ready;
	private CicleState _lastState;

	private Coroutine _cicleCoroutine;
	private Coroutine _phaseCoroutine;

	// Gets the cast time
	public float CastTime { get { return(_castTime); } }
	
	public float _additionalCastTime;
	public AnimationClip _castAnimation;
	
	public float _additionalUseTime;
	public AnimationClip _useAnimation;
	
	public float _additionalRefreshTime;
	public AnimationClip _refreshAnimation;
	
	public void Setup(float castTime, float useTime, float refreshTime, bool useValues) {
		_currentStateCounter = 0;
		
		// With useValues false, each phase is its additional time plus its clip length; for
		// example, 0.2 s extra and a 1.3 s cast clip give a 1.5 s cast.
		if (useValues) {
			_castTime = castTime;
			_useTime = useTime;
			_refreshTime = refreshTime;
		} else {
			_castTime = _additionalCastTime;
			if (_castAnimation != null) {
				_castTime += _castAnimation.length;
			}
			
			_useTime = _additionalUseTime;
			if (_useAnimation != null) {
				_useTime += _useAnimation.length;
			}
			
			_refreshTime = _additionalRefreshTime;
			if (_refreshAnimation != null) {
				_refreshTime += _refreshAnimation.length;
			}
		}
	}
	
	public void Interrupt() {
		// Only the Casting and Using states react; interrupting in any other state does nothing.
		switch (_currentState) {
		case CicleState.Casting:
			if(OnCastInterrupt != null)
				OnCastInterrupt();
			InterruptCast();
			break;
			
		case CicleState.Using:
			if(OnUseInterrupt != null)
				OnUseInterrupt();
			InterruptUse();
			break;
		}
	}
	
	private void InterruptCast() {
		// An interrupted cast returns to Ready and stops both coroutines.
		ChangeState(CicleState.Ready);
		StopCoroutineIfRunning(_phaseCoroutine);
		StopCoroutineIfRunning(_cicleCoroutine);
	}
	
	private void InterruptUse() {
		// An interrupted use moves on to Refreshing; only the phase coroutine is stopped, and the
		// master coroutine is left as it is.
		ChangeState(CicleState.Refreshing);
		StopCoroutineIfRunning(_phaseCoroutine);
	}
	
	public override bool Use() {
		// Use does not call base.Use; it checks onCooldown itself, and the cooldown only starts
		// when the use phase begins.
		if(!onCooldown && !owner.IsDead()) {
			// Stun duration for skills with cast time should be calculated based on skill cast time + use time + refresh time
			owner.Stun(_castTime + _useTime + _refreshTime);
			_cicleCoroutine = StartCoroutine(CompleteSkillCicleCoroutine());
			
			return(true);
		}
		
		return(false);
	}
	
	private IEnumerator CompleteSkillCicleCoroutine() {
		ChangeState(CicleState.Casting);
		
		// Each yield waits for its phase coroutine to finish, and the handle is stored so
		// Interrupt or Abort can stop it.
		yield return _phaseCoroutine = StartCoroutine(CastTimeCoroutine(_castTime));
		// This is where the skill actually fires
		ChangeState(CicleState.Using);
		
		yield return _phaseCoroutine = StartCoroutine(UseTimeCoroutine(_useTime));
		ChangeState(CicleState.Refreshing);
		
		yield return _phaseCoroutine = StartCoroutine(RefreshTimeCoroutine(_refreshTime));
		ChangeState(CicleState.Cooldown);

	}
	
	private IEnumerator CastTimeCoroutine(float executionTime) {
		if (OnCastStart != null) {
			OnCastStart();
		}
		
		yield return new WaitForSeconds(executionTime);
		
		if (OnCastEnd != null) {
			OnCastEnd();
		}
	}

	private IEnumerator UseTimeCoroutine(float executionTime) {
		// Cooldown begins at the start of the use phase, so a cast interrupted earlier costs no
		// cooldown.
		ForceCooldown(cooldown);
		
		if (OnUseStart != null) {
			OnUseStart();
		}
		
		yield return new WaitForSeconds(executionTime);
		
		if (OnUseEnd != null) {
			OnUseEnd();
		}
	}
	
	private IEnumerator RefreshTimeCoroutine(float executionTime) {
		if (OnRefreshStart != null) {
			OnRefreshStart();
		}
		
		yield return new WaitForSeconds(executionTime);
		
		if (OnRefreshEnd != null) {
			OnRefreshEnd();
		}
	}
	
    public override void Update()
    {
		base.Update();
		
		// The counter measures time spent in the current state and is reset to zero by
		// ChangeState.
		_currentStateCounter += Time.deltaTime;
		
		// Controls the timeout
		switch (_currentState) {
		case CicleState.Casting:
			/** INFO : +0.1f is a hack to compensate the time it take for unity to switch state. Same story for everywhere else in the code. **/
			if (_currentStateCounter > (_castTime + 0.1f)) {
				Abort();
			}
			break;
			
		case CicleState.Cooldown:
			// Cooldown and Ready track IsReady every frame, so a finished cycle that reaches
			// Cooldown returns to Ready once the skill is ready.
			if (IsReady) {
				ChangeState(CicleState.Ready);
			}
			break;
			
		case CicleState.Ready:
			if (!IsReady) {
				ChangeState(CicleState.Cooldown);
			}
			break;
			
		case CicleState.Refreshing:
			if (_currentStateCounter > (_refreshTime + 0.1f)) {
				Abort();
			}
			break;
			
		case CicleState.Using:
			if (_currentStateCounter > (_useTime + 0.1f)) {
				Abort();
			}
			break;
		}
    }
	
	private void ChangeState(CicleState state) {
		// The switch is skipped when the requested state equals the current one, so a repeated request
		// can be ignored.
		if (state != _currentState) {
			_lastState = _currentState;
			_currentState = state;
			_currentStateCounter = 0;

		}
	}
	
	private void Abort() {
		// Switching to Cooldown first means the Interrupt call below finds neither Casting nor
		// Using, so an abort fires no interrupt callbacks.
		ChangeState(CicleState.Cooldown);
		Interrupt();
			
		StopCoroutineIfRunning(_phaseCoroutine);
		StopCoroutineIfRunning(_cicleCoroutine);

		// This lifts the stun that Use applied for the whole cycle.
		owner.RemoveStun();
	}

	private void StopCoroutineIfRunning(Coroutine routine) {
		if (routine != null) {
			StopCoroutine(routine);
		}
	}

	public enum CicleState {
		Casting,
		Using,
		Refreshing,
		Cooldown,
		Ready
	};
}
