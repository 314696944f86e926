/*
 * Wraps a research schema and precomputes one basic-info entry per research listed in
 * WarmasterResearchUtil.researches, for lookup by research type.
 */
using System.Collections.Generic;

public class CompleteResearchInfo
{
	private SchemaResearches schemaResearches;
	private Dictionary<WarmasterResearch, ResearchBasicInfo> basicInfos;

	public CompleteResearchInfo(SchemaResearches schemaResearches)
	{
		this.schemaResearches = schemaResearches;
		this.basicInfos = new Dictionary<WarmasterResearch, ResearchBasicInfo>();

		foreach (WarmasterResearch research in WarmasterResearchUtil.researches)
		{
			this.basicInfos[research] = new ResearchBasicInfo(schemaResearches.GetSchemaResearchForResearchType(research), research);
		}
	}

	public ResearchBasicInfo GetBasicInfoByType(WarmasterResearch research)
	{
		if (this.basicInfos != null)
		{
			// The constructor always sets the dictionary, so lookups land here; a research missing
			// from it throws KeyNotFoundException rather than returning null.
			return this.basicInfos[research];
		}
		else
		{
			return null;
		}
	}

	public SchemaResearches GetSpecificInfo()
	{
		return schemaResearches;
	}
}
