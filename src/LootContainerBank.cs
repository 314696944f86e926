/*
 * Creates loot container objects from prefab assets. Each call instantiates a new object and
 * returns its LootContainerModel.
 */
using UnityEngine;

public class LootContainerBank : MonoBehaviour
{
    public ResourcesAsset[] lootContainers;

    public GameObject[] lootContainerBackgrounds;

    public ResourcesAsset[] eventLootContainers;

    public LootContainerModel GetLootContainerModelInstance(int index)
    {
        GameObject o = Instantiate(lootContainers[index].LoadPrefab()) as GameObject;
        return o.GetComponent<LootContainerModel>();
    }

    /// <summary>
    /// Event ids start at 1, so event 1 uses element 0 of eventLootContainers.
    /// </summary>
    public LootContainerModel GetEventLootContainerModelInstance(int eventId)
    {
        GameObject o = Instantiate(eventLootContainers[eventId - 1].LoadPrefab()) as GameObject;
        return o.GetComponent<LootContainerModel>();
    }
}
