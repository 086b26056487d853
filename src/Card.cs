/*
 * Represents one character card as an id, a name, a bit mask of physical features and a face-down
 * flag that CardBoard toggles, with bit tests for feature questions and equality by content.
 */
using System;
using UnityEngine;

[Serializable]
public class Card {
	private int m_id;
	private int physicalFeatures;
	private String name;
	private bool isFlippedDown;
	
	public Card(int id, String name , int physicalFeatures){
		m_id = id;
		this.physicalFeatures = physicalFeatures;
		this.name = name;
		this.isFlippedDown = false;
	}
	
	public int Id {
		get { return m_id; }
	}

	public int PhysicalFeatures { 
		get { return this.physicalFeatures; }
	}

	public String Name {
		get { return this.name; }
	}

	public bool IsDown {
		get { return this.isFlippedDown; }
		set { this.isFlippedDown = value; }
	}

	/// <summary>
	/// True only when every bit of feature is set: with features 0b0101, feature 0b0100 gives true
	/// and 0b0110 gives false. A zero feature always gives true.
	/// </summary>
	public bool hasFeature(PhysicalFeatures feature) {
		return (physicalFeatures & (int)feature) == (int)feature;
	}
	
	public bool hasMultFeature(int feature) {
		return (physicalFeatures & feature) == feature;
	}

	public Card Clone() {
		return new Card(m_id, name, physicalFeatures)
			{IsDown = isFlippedDown};
	}

	public override string ToString() {
		return string.Format("[Card: Name={0}, IsDown={1}, PhysicalFeatures={2}]", Name, IsDown, this.physicalFeatures);
	}

	/// <summary>
	/// Cards are equal when Name and PhysicalFeatures match; Id and IsDown are ignored, so a
	/// flipped clone still equals its source.
	/// </summary>
	public static bool operator ==(Card c1, Card c2) {
		if (System.Object.ReferenceEquals(c1, c2))
			return true;
		if (((object)c1 == null) || ((object)c2 == null))
			return false;
		return (c1.Name == c2.Name) && (c1.PhysicalFeatures == c2.PhysicalFeatures);
	}

	public static bool operator !=(Card c1, Card c2) {
		if (System.Object.ReferenceEquals(c1, c2))
			return false;
		if (((object)c1 == null) || ((object)c2 == null))
			return true;
		return (c1.Name != c2.Name) || !(c1.PhysicalFeatures == c2.PhysicalFeatures);
	}
}
