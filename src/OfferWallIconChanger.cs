/*
 * Cycles the icon shown in iconHolder every timePeriodOfChange seconds. It uses CrossPromotion's
 * offer-wall icons when the internet is on and data is present, and the local listOfIcons
 * otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfferWallIconChanger : MonoBehaviour
{
	public RawImage iconHolder;
	public Texture[] listOfIcons;
	private int currentIconNumber = 0;
	public float timePeriodOfChange = 3;

    void Start()
	{
		if(CrossPromotion.internetOn && CrossPromotion.hasData)
		{
			StartCoroutine("ChangeIconOnline");
		}
		else
		{
			StartCoroutine("ChangeIconOffline");
		}
	}

	IEnumerator ChangeIconOnline()
	{
		iconHolder.texture = CrossPromotion.ListGamesOfferWall[currentIconNumber].appIcon;
		Debug.Log("currentIconNumber"+currentIconNumber);

		// The index wraps after the last entry: with three icons it runs 0, 1, 2, 0.
		if(currentIconNumber < CrossPromotion.ListGamesOfferWall.Count-1)
			currentIconNumber++;
		else
			currentIconNumber = 0;

		yield return new WaitForSeconds(timePeriodOfChange);
		// Each pass starts a fresh copy of the coroutine after the wait instead of looping, so the
		// icon keeps changing until the object stops.
		StartCoroutine("ChangeIconOnline");
	}

	IEnumerator ChangeIconOffline()
	{
		iconHolder.texture = listOfIcons[currentIconNumber];

		if(currentIconNumber < listOfIcons.Length-1)
			currentIconNumber++;
		else
			currentIconNumber = 0;

		yield return new WaitForSeconds(timePeriodOfChange);
		StartCoroutine("ChangeIconOffline");
	}
}
