/// <summary>
/// One upgrade level per warmaster research, each in a wrapper typed by its own empty subclass.
/// GetSchemaResearchForResearchType picks the wrapper for a research and returns a new
/// UpgradeableWrapper&lt;Upgradeable&gt; around the same level object, because a wrapper of a
/// subclass cannot be cast to the base-typed wrapper. Callers can then treat every research alike;
/// a research with no case returns null.
/// </summary>
public class SchemaResearches
{
	public UpgradeableWrapper<SchemaResearchArcher> archer;
	public UpgradeableWrapper<SchemaResearchCatapult> catapult;
	public UpgradeableWrapper<SchemaResearchGate> gate;
	public UpgradeableWrapper<SchemaResearchSafeResources> safeResources;
	public UpgradeableWrapper<SchemaResearchWorldMapSpeed> worldMapSpeed;
	public UpgradeableWrapper<SchemaResearchTower> tower;
	public UpgradeableWrapper<SchemaResearchFastTravel> fastTravel;

	public UpgradeableWrapper<Upgradeable> GetSchemaResearchForResearchType(WarmasterResearch research)
	{
		switch(research)
		{
			case WarmasterResearch.Archer:
				return ConvertPair(this.archer);
			case WarmasterResearch.Catapult:
				return ConvertPair(this.catapult);						
			case WarmasterResearch.Gate:
				return ConvertPair(this.gate);						
			case WarmasterResearch.SafeResources:
				return ConvertPair(this.safeResources); 
			case WarmasterResearch.WorldMapSpeed:
				return this.ConvertPair(this.worldMapSpeed);
			case WarmasterResearch.Tower:
				return this.ConvertPair(this.tower);
			case WarmasterResearch.FastTravel:
				return this.ConvertPair(this.fastTravel);
		}		
		return null;
	}
	
	private UpgradeableWrapper<Upgradeable> ConvertPair<T>(UpgradeableWrapper<T> original) where T : Upgradeable {
		return new UpgradeableWrapper<Upgradeable>(original.current);
	}
}

public class SchemaResearchCatapult : Upgradeable{}
public class SchemaResearchArcher : Upgradeable{}
public class SchemaResearchGate : Upgradeable{}
public class SchemaResearchWorldMapSpeed : Upgradeable{}
public class SchemaResearchTower : Upgradeable{}
public class SchemaResearchFastTravel : Upgradeable{}
public class SchemaResearchSafeResources : Upgradeable{}
