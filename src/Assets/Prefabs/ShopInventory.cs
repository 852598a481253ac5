/*
 * Keeps a serializable list of shop items keyed by shortCode. An item is added only when its
 * shortCode is new, and lookups use that code.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

[Serializable]
public class ShopInventory
{
	public List<ShopInventoryItem> items = new List<ShopInventoryItem>();

	public void AddItemToInventory(ShopInventoryItem newItem)
	{
		// SingleOrDefault throws if two items already share a shortCode, so this check keeps the
		// codes unique.
		var foundItem = items.SingleOrDefault(o => o.shortCode == newItem.shortCode);

		if(foundItem == null)
		{
			items.Add(newItem);
		}
	}

	public ShopInventoryItem GetItemDetails(string shortCode)
	{
		// Returns null when no item has this shortCode.
		return items.SingleOrDefault(o => o.shortCode == shortCode);
	}

	public bool IsInShopInventory(string shortCode)
	{
		var foundItem = items.SingleOrDefault(o => o.shortCode == shortCode);

		return foundItem != null;
	}
}

[Serializable]
public class ShopInventoryItem
{
	public string name;
	public string shortCode;
	public string tag;
	public int coinsPrice;
	public int tokensPrice;
	public string extraCurrencyShortCode;
	public int extraCurrencyPrice;
}
