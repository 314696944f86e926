/*
 * Drops spawner objects at the boss's spine bone. Inactive spawners in its own pool are reused
 * before new copies of the prefab are made. Each spawner gets life equal to a fraction of the
 * boss's current life, and the boss becomes the owner of its summon skill. Use succeeds only while
 * fewer than maxSpawners pooled spawners are alive.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;



public class CastleBossCreateSpawnerSkill : Skill
{

    public GameObject _spawner;
    public int maxSpawners;
    public float spawnersLifeAsAFractionOfBoss;

    List<GameObject> createdSpawners;

	void Start () {
        createdSpawners = new List<GameObject>();
	}
	public override bool Use () {

        if (base.Use() && CanCreateMoreSpawners())
        {
            GameObject newSpawner;

            // Inactive pooled spawners are reactivated instead of instantiated, so the pool only
            // grows when every spawner is active.
            if (createdSpawners.Any(sp => !sp.active))
            {
                newSpawner = createdSpawners.First(sp => !sp.active);
            }
            else
            {
                newSpawner = Object.Instantiate(_spawner) as GameObject;
                createdSpawners.Add(newSpawner);
            }

            // Life is scaled from the boss's current life, not its max: a boss at 400 with a
            // fraction of 0.25 gives a spawner 100 of 100.
            newSpawner.GetComponent<FixedPositionTargetable>().Setup(
                owner.status.currentLife * spawnersLifeAsAFractionOfBoss,
                owner.status.currentLife * spawnersLifeAsAFractionOfBoss, true);

            newSpawner.GetComponent<CastleBossSummonSkill>()._owner = this.owner;

			Transform origin = FindDropTransform();
			Vector3 dropPosition = new Vector3(origin.position.x, origin.position.y, 0f);
            newSpawner.transform.position = dropPosition;
            newSpawner.SetActiveRecursively(true);

            return true;
        }


        return false;
	}
	
	Transform FindDropTransform()
	{
		Transform[] childTransforms = owner.GetComponentsInChildren<Transform>();
		foreach (Transform t in childTransforms) 
		{
			if (t.name == "Boss_Spine 1") {
				return t;
			}
		}
		
		Debug.LogError("Could not find the correct transform for dropping the summoner");
		return null;
	}

    bool CanCreateMoreSpawners()
    {
        // Counts pooled spawners that are not dead, inactive ones included; with maxSpawners 2 and
        // one living spawner, one more may be made.
        return createdSpawners.Count(sp => !sp.GetComponent<FixedPositionTargetable>().IsDead()) < maxSpawners;
    }
}
