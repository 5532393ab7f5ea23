/*
 * Holds the card shown magnified and hands it to every listener callback on magnify and on
 * unmagnify, in the order the callbacks were added; no callback is ever removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows one card magnified and tells listeners when it opens and closes.
/// </summary>
public class AscensionMagnifyManager : MonoBehaviour
{
	private List<Action<CardObject>> m_OnMagnify = new List<Action<CardObject>>();
	private List<Action<CardObject>> m_OnUnmagnify = new List<Action<CardObject>>();
	private CardObject m_MagnifiedCard;

	public void AddOnMagnifyCallback(Action<CardObject> callback) { m_OnMagnify.Add(callback); }

	public void AddOnUnmagnifyCallback(Action<CardObject> callback) { m_OnUnmagnify.Add(callback); }

	public void MagnifyCard(CardObject card)
	{
		m_MagnifiedCard = card;
		// Looping over a copy lets a callback add further callbacks without breaking the loop;
		// those run from the next call on.
		foreach (Action<CardObject> callback in m_OnMagnify.ToArray())
		{
			callback(card);
		}
	}

	public void UnmagnifyCard()
	{
		CardObject card = m_MagnifiedCard;
		m_MagnifiedCard = null;
		foreach (Action<CardObject> callback in m_OnUnmagnify.ToArray())
		{
			callback(card);
		}
	}
}
