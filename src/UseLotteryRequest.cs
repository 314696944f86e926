/*
 * Asks the server to open a bazaar chest by id and turns the reply into a LootBag exposed through
 * Loot. These overrides of SingleServerRequest build the POST body, deserialize the reply, remove
 * the opened chest from the bazaar cache on success and sort failures. Two failure codes only mark
 * the inventory as full.
 */
using UnityEngine;
using System.Collections;
using JsonFx.Json;

public class UseLotteryRequest : SingleServerRequest {
	
	private Parameters _parameters;
	private bool _inventoryFull;
	
	class Parameters {
		public string token;
		public string chestType;
		public string chestId;
	}
	
	public class Response {
		public LootBag loot;
		public SchemaPet pet;
	}
	
	public UseLotteryRequest(string chestId, BazaarAsset chestType = BazaarAsset.Treasure) {
		_parameters = new Parameters();
		_parameters.token = PlayerId.Token;
		// The chest type is sent as its enum name, and the default is Treasure.
		_parameters.chestType = chestType.ToString();
		_parameters.chestId = chestId;
		
	}
	
	public bool InventoryFull {
		get {
			return _inventoryFull;
		}
	}
	
	public LootBag Loot { get; protected set; }
	
	protected override WWWRequest CreateWWWRequest () {
		string parameters = JsonWriter.Serialize(_parameters);
		return new WWWPostRequest(GameInfo.ServerUrl + "/players/buildings/bazaar/chest/use", parameters);
	}
	
	protected override IEnumerator ProcessResponse (string jsonResponse) {
		ThreadedJsonDeserialization<Response> deserialization = 
			new ThreadedJsonDeserialization<Response>(jsonResponse);
		while(!deserialization.IsDone()) {
			yield return null;
		}
		
		LootBag loot = deserialization.GetResult().loot;
		SchemaPet pet = deserialization.GetResult().pet;
		// A reply carrying only a pet is turned into an item-set loot bag. Its set name is looked
		// up from the pet's constants row by pet type.
		if(loot == null && pet != null) {
			loot = new LootBag();
			loot.type = BagTypes.ItemSetLoot;
			loot.item = "Pet";
			loot.petId = pet._id;
			loot.lootableItemSetName = TBTable.Info.Set.GetPetConsts(pet.petType).set;
		}
		
		Loot = loot;
	}
	
	protected override void UpdateCacheOnSuccess () {
		CacheBazaar.RemoveChest(_parameters.chestId);
	}
	
	protected override void ReactOnFailure(string details) {
		// Failure details containing either code only set InventoryFull and raise no desync. Any
		// other failure goes to the base handler with this request's id.
		if(details.Contains("603")) {
			_inventoryFull = true;
		} else if (details.Contains("645")) {
			//item already in player inventory
			_inventoryFull = true;
		} else {
			ReactOnFailure(details, GameRequests.UseLotteryRequest, DesyncErrorValue.None);
		}
	}
}
