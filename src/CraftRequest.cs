/*
 * Crafts items for a hero's equipment slot. The request carries the hero id, slot, cost kind and
 * number of crafts. ProcessResponse turns the reply into a CraftingResult, recomputing each item's
 * stats from its passive skills and converting the blacksmith XP award. UpdateCacheOnSuccess then
 * applies that XP to the slot's blacksmith skill and adds the items to the hero. The XP conversion
 * reads the cached skill before the cache is updated, which gives the award its starting point.
 */
using System;
using UnityEngine;
using System.Collections;
using JsonFx.Json;
using System.Collections.Generic;

[Serializable]
public class CraftedItems {
  public Item item;
  public int position;
}

[Serializable]
public class CraftingResult {
  public CraftedItems[] craftedItems;
  public XPAwardForChar xpAward;
}

public class CraftRequest : SingleServerRequest {
  private class Parameters {
    public string token;
    public string charId;
    public CraftCost craftCost;
    public EquipSlot itemSlot;
    public int numOfCraft;
  }

  private class XPCraftReturn {
    public int awardedNow;
    public int level;
    public float xpRatio;
  }

  private class CraftReturn {
    public CraftedItems[] craftedItems;
    public XPCraftReturn xpAward;
  }

  public CraftRequest(CharType charType, EquipSlot slot, CraftCost craftCost, int numOfCraft) {
    _parameters = new Parameters();
    _parameters.token = PlayerId.Token;
    _parameters.charId = CacheTeamInfo.GetHeroId(charType);
    _parameters.craftCost = craftCost;
    _parameters.itemSlot = slot;
    _parameters.numOfCraft = numOfCraft;
    this.Slot = slot;
    this.CharType = charType;
  }
    
  private Parameters _parameters;
  public CharType CharType { get; private set; }
  public EquipSlot Slot { get; private set; }
  public CraftingResult result;

  public CraftCost CraftCost {
    get;
    private set;
  }

  protected override WWWRequest CreateWWWRequest() {
    string json = JsonWriter.Serialize (_parameters);
    return new WWWPostRequest(GameInfo.ServerUrl + "/craft", json);
  }
  
  protected override IEnumerator ProcessResponse(string jsonResponse) {
    ThreadedJsonDeserialization<CraftReturn> deserialization =  new ThreadedJsonDeserialization<CraftReturn>(jsonResponse);

    while (!deserialization.IsDone()) {
      yield return null;
    }

    CraftReturn craft = deserialization.GetResult();

    result = new CraftingResult();
    result.craftedItems = craft.craftedItems;
    // Stats are set before the items reach the cache, so cached items carry the values derived
    // from their passive skills.
    foreach(CraftedItems item in result.craftedItems) {
      item.item.SetStatsFromPassiveSkills();
    }
    result.xpAward = ServerXPAward(craft.xpAward, this.Slot);
  }

  /// <summary>
  /// Starting level and XP ratio come from the locally cached blacksmith skill for this.Slot; the
  /// amount and final values come from the server. For example, a cached level 3 and a server level
  /// 4 give an award going from level 3 to level 4.
  /// </summary>
  private XPAwardForChar ServerXPAward(XPCraftReturn xpc, EquipSlot slot) {
    XPAwardForChar award = new XPAwardForChar();
    BlacksmithSkill skill = CacheHomeCastle.GetCompleteBlacksmithSkills().FromSlot (this.Slot);
    award.starting.level = skill.level;
    award.starting.xp = skill.xpRatio;
    award.totalAmount = xpc.awardedNow;
    award.final.level = xpc.level;
    award.final.xp = xpc.xpRatio;
    return award;
  }

  protected override void UpdateCacheOnSuccess() {
    CacheHomeCastle.UpdateBlacksmithSkills(result.xpAward, this.Slot);
    foreach(CraftedItems newItem in result.craftedItems) {
      CacheTeamInfo.AddItem(this.CharType, newItem.item);
    }
  }

  protected override void ReactOnFailure(string details) {
    ReactOnFailure(details, GameRequests.CraftRequest);
  }
}
