/*
 * Estimates how full the building's storage is from the time since each floor's last collection,
 * then shows the matching pile object. ResourceCollect reads PileCount to size its drops and calls
 * Refresh after collecting. Refresh also runs on Awake, on OnEnable and every 10 seconds.
 */
using UnityEngine;

// This script shows or hides enabled resource pile
// depending on how much resource is currently stocked in the mint/stonecutter.
public class ResourcePileManager : MonoBehaviour
{
	public Currency currency;
	public GameObject[] piles;
	
	private int optionNumber;
	private int pileIndex;
	
	private void Awake()
	{
		optionNumber = piles.Length;
		Refresh();
		
		InvokeRepeating("Refresh", 10.0f, 10.0f);
	}

	public void Refresh()
	{
		float fillAmount = CurrencyStockPercentage;
		
		// With 3 piles, a fill of 0.5 gives FloorToInt(1.5) - 1 = 0, showing the first pile. Any
		// fill below a third gives -1, which hides every pile and makes PileCount 0. A full store
		// gives index 2.
		pileIndex = Mathf.FloorToInt(fillAmount * optionNumber) - 1;
		
		SetActivePile(pileIndex);
	}

	void OnEnable()
	{
		Refresh();
	}

	public int PileCount
	{
	    get { return pileIndex + 1; }
	}

	void SetActivePile(int activeIndex)
	{
		for (int i = 0; i < piles.Length; i++)
		{
			piles[i].SetActiveRecursively(i == activeIndex);			
		}
	}
	
	float CurrencyStockPercentage
	{
		get
		{
			BuildingType type  =( currency == Currency.Silver? BuildingType.Silvermint: BuildingType.Stonecutter );
			
			BuildingBasicInfo info = CacheHomeCastle.GetBuildingBasicInfo( type );

			if(info == null || info.GetFloorNumber < 1)
			{
				return 0f;
			}

			float	storagePercentage = 0.0f;				
			float	storageMax = 0.0f;				
			float	productionPerHour = 0.0f;
			float	hourCollected = 0.0f;
			
			for(int i = 0; i < info.GetFloorNumber; i++ )
			{
				if (currency == Currency.Silver)
				{
					Upgradeable floor = info.GetFloorInfo(i).schemaBuildingFloors.current;
					SchemaTBTableBuilding.SchemaSilvermint silvermint = TBTable.Info.Building.GetBuilding( floor )	as SchemaTBTableBuilding.SchemaSilvermint;

					storageMax = silvermint.storageLimitSilver;
					productionPerHour = silvermint.productionSilverPerHour;
				}
				else
				{
					Upgradeable floor = info.GetFloorInfo(i).schemaBuildingFloors.current;
					SchemaTBTableBuilding.SchemaStonecutter stonecutter = TBTable.Info.Building.GetBuilding( floor )	as SchemaTBTableBuilding.SchemaStonecutter;

					storageMax = stonecutter.storageLimitStone;
					productionPerHour = stonecutter.productionStonePerHour;
				}

				hourCollected = (float)(TimeUtil.GetCorrectedUTCNow() - CacheTeamInfo.GetCollectTime(currency, i)).TotalSeconds;
				var productionPerSecond = productionPerHour / 60.0f /60.0f;
				if( storageMax > 0 )
				{
					// Each floor adds its own fraction, for example 0.1 per second over 1800
					// seconds into a limit of 300 adds 0.6. The sum is averaged over all floors
					// and clamped to 0..1. Floors with no positive limit add nothing but still
					// count in the average.
					storagePercentage += productionPerSecond * hourCollected / storageMax;
				}
			}

			return Mathf.Clamp01(storagePercentage / info.GetFloorNumber);
		}
	}
}
