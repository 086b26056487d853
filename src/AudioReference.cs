/*
 * Pairs a name with an audio clip; being Serializable, lists of pairs can be edited in the
 * Inspector.
 */
using System;
using UnityEngine;

[Serializable]
public class AudioReference
{
	public string Name;
	public AudioClip Clip;
}
