using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A state of a FiniteStateMachine. States nest: Path holds a state's ancestors, outermost first.
/// </summary>
[Serializable]
public class State
{
	public string Name;
	public FiniteStateMachine Machine;
	public List<State> Path = new List<State>();
	public Action<Hashtable> OnEnter;
	public Action<Hashtable> OnExit;
	public Dictionary<string, Transition> Transitions = new Dictionary<string, Transition>();

	public State (string name, FiniteStateMachine machine, State parent, Action<Hashtable> onEnter, Action<Hashtable> onExit)
	{
		Name = name;
		Machine = machine;
		OnEnter = onEnter;
		OnExit = onExit;

		if (parent != null)
		{
			Path.AddRange (parent.Path);
			Path.Add (parent);
		}
	}

	/// <summary>
	/// The callers pass an update action, which nothing runs.
	/// </summary>
	public State CreateState (string name, Action<Hashtable> onEnter = null, Action<Hashtable> onUpdate = null, Action<Hashtable> onExit = null)
	{
		return new State (name, Machine, this, onEnter, onExit);
	}

	public Transition CreateTransition (string eventName, State destination)
	{
		Transition transition = new Transition (eventName, this, destination);
		Transitions[eventName] = transition;
		return transition;
	}
}
