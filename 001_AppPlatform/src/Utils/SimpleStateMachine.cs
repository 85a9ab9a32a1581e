/*
 * Holds a string state and advances it through registered transition functions, each of which
 * names the state to go to next. Enter handlers run as states are entered. Both maps are
 * concurrent dictionaries, and a later registration for a state replaces the earlier one.
 */
using System;
using System.Collections.Concurrent;

namespace App.Platform.Utils
{
	public class SimpleStateMachine
	{
    private readonly ConcurrentDictionary<string, Func<string>> _transitions
      = new ConcurrentDictionary<string, Func<string>>();

    private readonly ConcurrentDictionary<string, Action> _enterHandlers
      = new ConcurrentDictionary<string, Action>();

    private string _currentState;
    public string State => _currentState;

    public SimpleStateMachine(string initialState)
		{
      _currentState = initialState;
    }

    /// <summary>
    /// Follows transitions until a function returns the state it is in, which gives true, or until
    /// it reaches a state with no transition, which gives false. For example, with A→B and B→B,
    /// starting at A it enters B, runs B's handler, B returns B, and the call returns true.
    /// </summary>
    public bool NextState()
    {
      // Returns false without moving when the current state has no transition.
      if (!_transitions.TryGetValue(_currentState, out var nextState))
        return false;
      
      string nextStateValue;
      while ((nextStateValue = nextState()) != _currentState)
      {
        _currentState = nextStateValue;

        if (_enterHandlers.TryGetValue(_currentState, out var handler))
          handler();

        if (!_transitions.TryGetValue(_currentState, out nextState))
          return false;
      }

      return true;
    }

    public void AddTransition(string state, Func<string> transition)
    {
      _transitions[state] = transition;
    }

    public void OnEnter(string state, Action handler)
    {
      _enterHandlers[state] = handler;
    }
  }
}
