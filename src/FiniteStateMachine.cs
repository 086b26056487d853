using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A machine of nested states that move on by named events.
/// </summary>
[Serializable]
public class FiniteStateMachine
{
	public string Name;
	public State CurrentState;
	public State PreviousState;

	public FiniteStateMachine (string name)
	{
		Name = name;
	}

	/// <summary>
	/// The callers pass an update action, which nothing runs.
	/// </summary>
	public State CreateState (string name, Action<Hashtable> onEnter = null, Action<Hashtable> onUpdate = null, Action<Hashtable> onExit = null)
	{
		return new State (name, this, null, onEnter, onExit);
	}

	/// <summary>
	/// Enters the state and its ancestors, outermost first.
	/// </summary>
	public void Start (State state)
	{
		List<State> enterPath = new List<State> (state.Path);
		enterPath.Add (state);

		CurrentState = state;
		foreach (State enter in enterPath)
		{
			if (enter.OnEnter != null) enter.OnEnter (null);
		}
	}

	/// <summary>
	/// An event the current state has no transition for changes nothing.
	/// </summary>
	public void SendEvent (string eventName)
	{
		Transition transition;
		if (CurrentState != null && CurrentState.Transitions.TryGetValue (eventName, out transition))
		{
			Run (transition);
		}
	}

	/// <summary>
	/// Returns to the state before the current one.
	/// </summary>
	public void MoveBack ()
	{
		if (PreviousState != null)
		{
			Run (new Transition ("MoveBack", CurrentState, PreviousState));
		}
	}

	/// <summary>
	/// True when the current state or one of its ancestors has that name.
	/// </summary>
	public bool HasCurrentState (string name)
	{
		if (CurrentState == null) return false;
		if (CurrentState.Name == name) return true;
		return CurrentState.Path.Exists (state => state.Name == name);
	}

	private void Run (Transition transition)
	{
		Debug.Log ("[" + Name + "] " + transition.Origin.Name + " -> " + transition.Name + " -> " + transition.Destination.Name);

		foreach (State exit in transition.ExitPath)
		{
			if (exit.OnExit != null) exit.OnExit (null);
		}

		PreviousState = transition.Origin;
		CurrentState = transition.Destination;
		foreach (State enter in transition.EnterPath)
		{
			if (enter.OnEnter != null) enter.OnEnter (null);
		}
	}
}
