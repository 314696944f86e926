/*
 * Server record of one hero: its id plus InternalCharInfo with type, level, skills, stats, life
 * and a slot-ordered inventory. The outer methods build CharInformation snapshots that differ in
 * where life and death come from; each rebuilds the equipped inventory, which first pads the
 * stored arrays to 37 entries.
 */
using UnityEngine;
using System;

public class SchemaCharacter
{
	public string _id;
	public InternalCharInfo charInfo;
	
	public SchemaCharacter ()
	{
		charInfo = new InternalCharInfo();
	}
	
	/// <summary>
	/// Normalizes in place: an empty order becomes 37 entries of -1, a shorter one is padded with
	/// -1 (13 entries gain 24), and a short item array is padded with nulls. Every present item
	/// then reapplies passive-skill stats, on every call.
	/// </summary>
	private void InitInventory()
	{
		if(charInfo.inventoryOrder.Length == 0)
		{
			charInfo.inventoryOrder = new int[37];
			
			for(int i = 0; i < 37; i++)
			{
				charInfo.inventoryOrder[i] = -1;
			}
		}
		else if(charInfo.inventoryOrder.Length < 37)
		{
			int[] temp = charInfo.inventoryOrder;
			charInfo.inventoryOrder = new int[37];
			
			Array.Copy(temp, charInfo.inventoryOrder, temp.Length);
			
			for(int i = temp.Length; i < 37; i++)
			{
				charInfo.inventoryOrder[i] = -1;
			}
		}
		
		if(charInfo.inventory.Length < 37)
		{
			Item[] temp = charInfo.inventory;
			charInfo.inventory = new Item[37];
			
			Array.Copy(temp,charInfo.inventory, temp.Length);
		}
		
		Array.ForEach(charInfo.inventory, (obj) => 
			{
				if(obj != null)
				{
					obj.SetStatsFromPassiveSkills();
				}
			});
	}
	
	/// <summary>
	/// Keeps the stored lifeRatio and dead flag rather than consulting CacheLife.
	/// </summary>
	public CharInformation GetCharInformationWithoutRestoration ()
	{
		CharInformation ci = GetBaseCharInformation();
		ci.lifePercentage = charInfo.lifeRatio;
		ci.dead = charInfo.dead;
		return ci;
	}
	
	public CharInformation GetCharInformationFullyRestored ()
	{
		CharInformation ci = GetBaseCharInformation();
		ci.lifePercentage = 1;
		ci.dead = false;
		return ci;
	}	
	
	/// <summary>
	/// Life and death come from CacheLife for this character type.
	/// </summary>
	public CharInformation GetCharInformation ()
	{
		LifeInfo lifeInfo = CacheLife.GetLifeInfo(charInfo.charType);
		CharInformation ci = GetBaseCharInformation();
		
		ci.lifePercentage = lifeInfo.percentage;
		ci.dead = lifeInfo.dead;
		return ci;
	}

	/// <summary>
	/// The skill is picked by indexing the type's skill list with skillSelected, and building the
	/// inventory normalizes charInfo as a side effect.
	/// </summary>
	private CharInformation GetBaseCharInformation()
	{
		return new CharInformation(){
		    id = _id,
			charType = charInfo.charType,
			level = charInfo.level,
			skill = SkillIdUtil.GetSkillsForChar(charInfo.charType)[charInfo.skillSelected],
			inventory = GetInventory(),
			baseStats = charInfo.statSet,
			dead =charInfo.dead};
	}
	
	private Item GetItem(int position)
	{
		foreach(Item i in charInfo.inventory)
		{
			if(i != null && i.position == position)
			{
				return i;
			}
		}
		Debug.LogWarning("Item not found at position: " + position);
		return null;
	}
	
	public Inventory GetInventory()
	{
		InitInventory();
		
		Inventory inventory = new Inventory();
		
		// Only slots 0 to 4 go into the Inventory; each holds an item position, -1 meaning empty.
		for(int i = 0; i < 5; i++)
		{
			int index = charInfo.inventoryOrder[i];
			
			if(index != -1)
			{
				Item it = GetItem(index);
				
				if(it != null)
					inventory.SetItem(i,it);
			}
		}
		return inventory;
	}
	
	public class InternalCharInfo
	{
		public CharType charType;
		public int skillSelected;
		
		public bool[] skillsUnlocked;
		public int level;
		
		public int inventorySlots;
		public int[] inventoryOrder;
		public Item[] inventory;
		
		public DateTime lastRestore;
		public float lifeRatio;
		
		public StatSet statSet;
		public bool dead;
	    
		public float xpRatio;
		
		public InternalCharInfo()
		{
		}
		
		/// <summary>
		/// Takes the HeroRestoration row for this level (level 1 is row 0), multiplies by 60 and
		/// applies the first armory floor's reduction: 10 with 0.2 gives ceil(10 × 60 × 0.8) = 480
		/// seconds.
		/// </summary>
		public int RestorationTimeInSeconds {
			get {
				Upgradeable armory = CentralCache.info.completeBuildingsInfo.GetSpecificInfo().Armory[0].current;
				var temp = TBTable.Info.Building.GetBuilding(armory) as SchemaTBTableBuilding.SchemaArmory;
				
				float restorationLevelReduction = 1 - temp.heroRestorationPercentReduction;
				
				float restorationBaseTime = TBTable.Info.HeroRestoration[level - 1].restorationTime;
				return Mathf.CeilToInt(restorationBaseTime * 60f * restorationLevelReduction);
			}
		}
		
		public int RestorationCostInGold {
			get {
				return TBTable.Info.HeroRestoration[level - 1].gold;
			}
		}
		
		/// <summary>
		/// Maps a slot to the position stored there, then finds the item with that position; an
		/// empty slot gives null.
		/// </summary>
		public Item GetItem(int slot)
		{

			int availableId = inventoryOrder[slot];
			return GetItemByPosition(availableId);
		}
		
		public Item GetItemByPosition(int position)
		{
			if(position != -1)
			{
				foreach(Item i in inventory)
				{
					if(i != null && i.position == position)
					{
						return i;
					}
				}
			}
			return null;
		}
		
		public Item GetItemById(string itemId)
		{
			if(!string.IsNullOrEmpty(itemId))
			{
				foreach(Item i in inventory)
				{
					if(i != null && i._id == itemId)
					{
						return i;
					}
				}
			}
			return null;
		}
		
		/// <summary>
		/// Searches only slots 5 to 12, returning -1 when all are taken.
		/// </summary>
		public int FirstBackpackEmptySlot()
		{
			for(int i = 5; i <= 12; i++)
			{
				if(inventoryOrder[i] == -1)
				{
					return i;
				}
			}
			return -1;
		}
		
		/// <summary>
		/// Largest position in the order, or 0 when every slot is empty.
		/// </summary>
		public int GetHigherItemPosition()
		{
			int positionTemp = 0;
			for(int i=0;i<inventoryOrder.Length;i++)
			{                   
				if(inventoryOrder[i] > positionTemp)
				{
					positionTemp = inventoryOrder[i];
				}
			}
			return positionTemp;
		}
		
		public void RecalculateBaseStats()
		{
			statSet = TBTable.Info.HeroesAttributes.GetBaseStats(charType, level);
		}
	}
}
