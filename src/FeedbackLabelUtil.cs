/*
 * Spawns floating feedback labels from whichever prefab bank singleton exists, then sets them up
 * for currency gains or costs, blacksmith XP, storage-full notices and error text. The
 * list-returning helpers create one label for each FeedbackLocation found for the feedback type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FeedbackLabelUtil
{
	/// <summary>
	/// The banks are checked in this order: menu, general, map. sizeMult scales the label only when
	/// the map bank supplies it. If no bank exists, an error is logged and null is returned.
	/// </summary>
	public static FeedbackLabel CreateNewLabel(float sizeMult = 1f)
	{
		if (MenuPrefabBank.Instance != null)
		{
			return UnityEngine.Object.Instantiate(MenuPrefabBank.Instance.feedbackPrefab) as FeedbackLabel;
		}
		if (PrefabBank.Instance != null)
		{
			return UnityEngine.Object.Instantiate(PrefabBank.Instance.feedbackPrefab) as FeedbackLabel;
		}
		if (MapPrefabBank.Instance != null)
		{
			FeedbackLabel feedbackLabel = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.feedbackPrefab) as FeedbackLabel;
			feedbackLabel.transform.localScale *= sizeMult;
			return feedbackLabel;
		}
		UnityEngine.Debug.LogError("No prefab bank");
		return null;
	}

	public static FeedbackLabel CreateNewMapLabel(float sizeMult = 1f)
	{
		if (MapPrefabBank.Instance != null)
		{
			FeedbackLabel feedbackLabel = UnityEngine.Object.Instantiate(MapPrefabBank.Instance.feedbackPrefab) as FeedbackLabel;
			feedbackLabel.transform.localScale *= sizeMult;
			return feedbackLabel;
		}
		UnityEngine.Debug.LogError("No prefab bank");
		return null;
	}

	/// <summary>
	/// After setup the label's local scale is doubled, on top of the prefab's own size.
	/// </summary>
	public static FeedbackLabel CreateStorageFullFeedbackLabel(Currency type, Vector3 position)
	{
		FeedbackLabel feedbackLabel = CreateNewLabel(1.0f);
		feedbackLabel.Setup(CurrencyUtil.GetColor(type), "FULL", null, position, Vector3.up * 0.5f);
		feedbackLabel.transform.localScale *= 2f;
		return feedbackLabel;
	}

	public static List<FeedbackLabel> CreateCurrencyFeedbackAtAllLocations(CurrencyAmount currencyAmount)
	{
		return FeedbackLabelUtil.CreateCurrencyFeedbackAtAllLocations(currencyAmount.currency, currencyAmount.amount);
	}

	/// <summary>
	/// The price amount is negated so a cost shows as a loss. For example, a price of 50 gives a
	/// label for -50.
	/// </summary>
	public static List<FeedbackLabel> CreateCurrencyFeedbackAtAllLocations(Price price)
	{
		return FeedbackLabelUtil.CreateCurrencyFeedbackAtAllLocations(price.currency, -price.amount);
	}

	private static List<FeedbackLabel> CreateCurrencyFeedbackAtAllLocations(Currency currency, int amount)
	{
		// Silver is the fallback. A currency outside the three cases uses silver locations but
		// still shows its own currency.
		FeedbackType type = FeedbackType.Silver;
		switch (currency)
		{
		case Currency.Silver:
			type = FeedbackType.Silver;
			break;
		case Currency.Stone:
			type = FeedbackType.Stone;
			break;
		case Currency.Gold:
			type = FeedbackType.Gold;
			break;
		}
		// If GetLocations returns no locations, no labels are made and an empty list is returned.
		List<FeedbackLabel> list = new List<FeedbackLabel>();
		List<FeedbackLocation> locations = FeedbackLocation.GetLocations(type);
		foreach (FeedbackLocation item in locations)
		{
			FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1f);
			feedbackLabel.SetupCurrency(currency, amount, item);
			list.Add(feedbackLabel);
		}
		return list;
	}

	public static List<FeedbackLabel> CreateBlacksmithXPFeedbackAtAllLocations(int amount)
	{
		List<FeedbackLabel> list = new List<FeedbackLabel>();
		List<FeedbackLocation> locations = FeedbackLocation.GetLocations(FeedbackType.BlacksmithXp);
		foreach (FeedbackLocation item in locations)
		{
			FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1f);
			feedbackLabel.SetupBlacksmithXp(amount, item);
			list.Add(feedbackLabel);
		}
		return list;
	}

	public static void ShowErrorFeedback(string errorFeedback, Vector3 initialPosition, float scale = 1f)
	{
		FeedbackLabel feedbackLabel = FeedbackLabelUtil.CreateNewLabel(1f);
		// Vector3.back moves the label one unit along negative z from the given position.
		feedbackLabel.Setup(Color.red, errorFeedback, null, initialPosition + Vector3.back, Vector3.up * 0.2f);
		feedbackLabel.gameObject.layer = 14;
		feedbackLabel.ShowAllText = true;
		// This replaces the prefab's local scale rather than multiplying it.
		feedbackLabel.transform.localScale = Vector3.one * scale;
	}
}
