/*
 * Builds question and card lists from the XML text asset named database under Resources; each
 * builder reloads and parses the asset, then turns every matching node's id through int.Parse and
 * its feature attribute through Features.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Reads the cards and the questions from the data file Resources/database.xml.
/// </summary>
public class XMLDataBase
{
	private static XmlDocument Load()
	{
		TextAsset data = Resources.Load("database") as TextAsset;
		XmlDocument document = new XmlDocument();
		document.LoadXml(data.text);
		return document;
	}

	private static PhysicalFeatures Features(XmlNode node, string attribute)
	{
		// Enum.Parse also accepts a comma-separated list of names, combining their values, and
		// throws on any unknown name.
		return (PhysicalFeatures)Enum.Parse(typeof(PhysicalFeatures), node.Attributes[attribute].Value);
	}

	public static List<QuestionPhysicalFeature> createQuestionList()
	{
		List<QuestionPhysicalFeature> questions = new List<QuestionPhysicalFeature>();
		foreach (XmlNode node in Load().SelectNodes("/database/questions/question"))
		{
			questions.Add(new QuestionPhysicalFeature(int.Parse(node.Attributes["id"].Value), node.InnerText, Features(node, "feature")));
		}
		return questions;
	}

	public static List<Card> createCardList()
	{
		List<Card> cards = new List<Card>();
		foreach (XmlNode node in Load().SelectNodes("/database/cards/card"))
		{
			cards.Add(new Card(int.Parse(node.Attributes["id"].Value), node.Attributes["name"].Value, (int)Features(node, "features")));
		}
		return cards;
	}
}
