using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh, empty engine for each test: no objects, no scheduled calls, and the game's static
/// events emptied, so handlers of an earlier test's objects do not run.
/// </summary>
public static class TestScene
{
	public static void Fresh()
	{
		Engine.Log = line => { };
		Engine.Reset();
		foreach (Type type in new[] { typeof(GameMechanics), typeof(Session), typeof(NetworkEvents) })
			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
	}

	public static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}
}
