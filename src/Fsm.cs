/// <summary>
/// A very simple finite state machine.
/// </summary>
public class Fsm<T>
{
    
    /// <summary>
    /// Each state in the array gets Init with the owner and this machine. The initial state is only
    /// queued as NextState, so CurrentState stays null and its OnEnterState runs at the first
    /// Update or ChangeState call.
    /// </summary>
    public Fsm(T owner, StateBase[] states, StateBase initialState)
    {
        Owner = owner;
        foreach (var state in states)
        {
            state.Init(Owner, this);
        }
        NextState = initialState;
        PreviousState = null;
        CurrentState = null;
        _pause = false;
    }

    //-------------------------------------------------------------------------
    // State
    //-------------------------------------------------------------------------

    public class StateBase
    {
        /// <summary>
        /// Both fields stay at their defaults until Init runs. An override of Init that skips the
        /// base call leaves them unset.
        /// </summary>
        protected T _owner;
        protected Fsm<T> _fsm;

        public StateBase()
        {

        }

        public virtual void Init(T owner, Fsm<T> fsm)
        {
            _owner = owner;
            _fsm = fsm;
        }

        /// <summary>
        /// Called when state becomes the current state of a machine.
        /// </summary>
        public virtual void OnEnterState()
        {

        }

        /// <summary>
        /// Fsm.Update calls this once per tick, only while this is CurrentState and the machine is
        /// not paused.
        /// </summary>
        public virtual void Update()
        {

        }

        /// <summary>
        /// Called when state is no longer the current state of a machine.
        /// </summary>
        public virtual void OnExitState()
        {
            
        }

    }

    /// <summary>
    /// Pausing only skips CurrentState.Update. ChangeState still applies queued transitions while
    /// paused.
    /// </summary>
    private bool _pause;

    //-------------------------------------------------------------------------
    // Members
    //-------------------------------------------------------------------------

    public T Owner {
        get;
        protected set;
    }

    public StateBase CurrentState {
        get; protected set;
    }

    public StateBase PreviousState {
        get; protected set;
    }

    public StateBase NextState {
        get; protected set;
    }
    

    //-------------------------------------------------------------------------
    // Methods
    //-------------------------------------------------------------------------

    public void Update()
    {
        // A state queued by SetNextState since the last tick is entered here, so it is also
        // updated in this same tick.
        ChangeState();
        if (CurrentState != null && !_pause)
        {
            CurrentState.Update();
        }
        // Applies a transition requested during CurrentState.Update. The new state is entered
        // before Update returns, but its Update waits for the next tick.
        ChangeState();
    }

    /// <summary>
    /// Does nothing when no state is queued. NextState is cleared only after OnEnterState, so a
    /// SetNextState call made inside OnEnterState is discarded.
    /// </summary>
    public void ChangeState()
    {
        if (NextState != null)
        {
            PreviousState = CurrentState;
            if (CurrentState != null)
            {
                CurrentState.OnExitState();
            }
            CurrentState = NextState;
            CurrentState.OnEnterState();
            NextState = null;
        }
    }

    /// <summary>
    /// Switches at once, in the same exit-then-enter order as ChangeState, and drops any queued
    /// NextState. The state must be non-null because OnEnterState is called on it.
    /// </summary>
    public void SetState(StateBase state)
    {
        PreviousState = CurrentState;
        if (CurrentState != null)
        {
            CurrentState.OnExitState();
        }
        CurrentState = state;
        CurrentState.OnEnterState();
        NextState = null;
    }

    /// <summary>
    /// Only queues the state; the last call before ChangeState wins, and passing null cancels the
    /// queued transition.
    /// </summary>
    public void SetNextState(StateBase state)
    {
        NextState = state;
    }

    public void Pause()
    {
        _pause = true;
    }

    public void Resume()
    {
        _pause = false;
    }

}
