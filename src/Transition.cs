/*
 * Describes a move between two states and precomputes which states are left and entered. ExitPath
 * is the origin plus its Path states that the destination's Path lacks; EnterPath is the
 * destination's unshared Path states, then the destination itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Transition
{
	public string Name;
	public State Origin;
	public State Destination;

	public List<State> ExitPath = new List<State>();
	public List<State> EnterPath = new List<State>();
	public Action<Hashtable> Action;

	public Transition (string name, State fromState, State toState, Action<Hashtable> action = null)
	{
		Name = name;
		Origin = fromState;
		Destination = toState;
		Action = action;

		ExitPath.Add (Origin);
		// An origin with Path [P, R] and a destination with Path [Q, R] give ExitPath [origin, P]
		// and EnterPath [Q, destination]; the shared R is neither left nor entered.
		foreach (var state in Origin.Path)
		{
			if (!Destination.Path.Contains (state))
			{
				ExitPath.Add (state);
			}
		}

		foreach (var state in Destination.Path)
		{
			if (!Origin.Path.Contains (state))
			{
				EnterPath.Add (state);
			}
		}

		EnterPath.Add (Destination);
	}
}
