/*
 * Keeps named states for one owner and, on each Update, runs an optional global state and then the
 * current state. Register must come before ChangeState for a name, because unknown names are
 * ignored. Each change runs the old state's Exit before the new state's Enter.
 */
using System.Collections.Generic;

namespace BattleLogic.StateMachine
{
    public class StateMachine<T>
    {
        public State<T> CurState { get; private set; }

        private readonly T _owner;
        private State<T> _globalState;
        private readonly Dictionary<string, State<T>> _statesMap;

        private StateMachine() { }
        public StateMachine(T owner)
        {
            _owner = owner;
            _statesMap = new Dictionary<string, State<T>>();
        }

        public void SetGlobalState(State<T> state)
        {
            // Exits the outgoing global state and enters the incoming one, and passing null just
            // clears it.
            if (_globalState != null)
            {
                _globalState.Exit();
            }

            _globalState = state;

            if (_globalState != null)
            {
                _globalState.Enter();
            }
        }
        public void Register(string name, State<T> state)
        {
            state.Init(name, _owner);
            // Dictionary.Add throws if the name is already registered.
            _statesMap.Add(name, state);
        }

        public void ChangeState(string stateName, string parentStateName = "")
        {
            if (!_statesMap.ContainsKey(stateName))
            {
                return;
            }

            if (CurState != null)
            {
                // Re-entering the current state, or a move not allowed by its TransferableStates,
                // is dropped, so neither Exit nor Enter runs.
                if (CurState.Name.Equals(stateName) || !CurState.CanTransferTo(stateName))
                {
                    return;
                }
                CurState.Exit();
            }
            CurState = _statesMap[stateName];
            CurState.ParentStateName = parentStateName;
            CurState.Enter();
        }

        public void Update()
        {
            // The global state updates before the current state on every tick.
            if (_globalState != null)
            {
                _globalState.Update();
            }

            if (CurState != null)
            {
                CurState.Update();
            }
        }
    }
}
