/*
 * Periodically collects the friends, enemies and enemy buildings inside the vision spheres of one
 * or more owner characters, using physics overlaps filtered by layer. Update must be called every
 * frame; it scans once Time.time passes a counter that moves forward by frequency plus a random
 * jitter. Scan rebuilds every list from scratch, and the Memory properties hand out those same
 * lists, so callers see their contents replaced after each scan. Radars built from a team start
 * with no owners and report nothing until AddOwner supplies characters; Flush forces a scan at
 * once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Radar {
    public float frequency;
    /// <summary>
    /// Upper bound of the random extra delay added to each period; constructors that omit it use
    /// 0.2.
    /// </summary>
    private float randomFrequencyRange;
    /// <summary>
    /// Time.time after which the next timed scan runs.
    /// </summary>
    private float counter = 0.0f;

    public MonoBehaviour ownerObject;
    private List<CharController> owners;

    private List<CharController> enemiesList;
    private List<CharController> friendsList;
    private List<Targetable> buildingList;
    private List<Targetable> targetsList;

    //DEBUG DATA
    public CharController[] debugEnemiesList;
    public CharController[] debugFriendsList;
    public Targetable[] debugBuildingList;
    public Targetable[] debugTargetsList;

    /// <summary>
    /// No owner is added here, unlike the character constructors.
    /// </summary>
    public Radar( TeamController team, float frequency) {
        Init(team, frequency, 0.2f);
    }

    public Radar( TeamController team, float frequency, float randomFrequencyRange ) {
        Init(team, frequency, randomFrequencyRange);
    }

    public Radar( CharController owner, float frequency ) {
        Init(owner, frequency, 0.2f );
        owners.Add(owner); 
    }

    public Radar( CharController owner, float frequency, float randomFrequencyRange) {
        Init(owner, frequency, randomFrequencyRange);
        owners.Add(owner);
    }

    public bool IsBlind { get; set;}

    public int FriendsCount { get { return friendsList.Count; } }

    public int EnemiesCount { get { return enemiesList.Count; } }

    public int TargetsCount { get { return targetsList.Count; } }

    /// <summary>
    /// Needs more than one because friends are searched on the owner's own layer, which can include
    /// the owner itself.
    /// </summary>
    public bool HasFriends { get { return FriendsCount > 1; } }

    public bool HasEnemies { get { return EnemiesCount > 0; } }

    public bool HasTargets { get { return TargetsCount > 0; } }

    /// <summary>
    /// Picks the first owner that is alive and not mind-controlled, falling back to the first
    /// owner; it needs a non-empty owners list, which Scan checks before calling it.
    /// </summary>
    CharController ValidOwner (){
        for(int i = 0; i < owners.Count; i++)
            if(!owners[i].IsDead() && !owners[i].HasBuff(EffectType.MindControl))
                return owners[i];
        
        return owners[0];
    }

    void Init( MonoBehaviour ownerObject, float frequency, float randomFrequencyRange ){
        owners = new List<CharController>();
        this.ownerObject = ownerObject;
        this.frequency = frequency;
        this.randomFrequencyRange = randomFrequencyRange;
        enemiesList = new List<CharController>();
        friendsList = new List<CharController>();
        buildingList = new List<Targetable>();
        targetsList = new List<Targetable>();
        // With frequency 1 and range 0.2 created at time 10, the first scan comes between 11 and
        // 11.2.
        counter = Time.time + frequency + UnityEngine.Random.Range( 0, randomFrequencyRange );
        IsBlind = false;
    }

    public void AddOwner( CharController newOwner ) {    
        owners.Add(newOwner);
    }

    public void Update() {
        if ( Time.time > counter )
        {
            // Advances from the previous deadline rather than from now, so the average period
            // holds; after a long stall, each Update runs one scan until the counter catches up.
            counter += frequency + UnityEngine.Random.Range(0, randomFrequencyRange);
            Scan();
        }
    }

    void Scan() {
        // Null or dead owners are dropped before anything else, so later steps only see live ones.
        owners.RemoveAll( obj => obj == null || obj.IsDead() );

        friendsList.Clear();
        enemiesList.Clear();
        buildingList.Clear();
        targetsList.Clear();

        // Lists are already cleared, so a radar with no owners or set blind reports empty lists
        // rather than stale ones.
        if(owners.Count == 0)
            return;

        if(IsBlind)
            return;

        // Each mask is a single layer bit: friends use the valid owner's own layer, enemies and
        // enemy buildings the layers that owner names.
        int mask_own = 1 << ValidOwner().gameObject.layer;
        int mask_enemy = 1 << (int)ValidOwner().EnemyLayer;
        int mask_enemy_buildings = 1 << (int)ValidOwner().EnemyBuildingLayer;

        UpdateVisibleObjects<CharController, CharController>(mask_own, friendsList);
        UpdateVisibleObjects<CharController, CharController>(mask_enemy, enemiesList);

        // Buildings come from three targetable kinds: gates on the enemy building layer, the other
        // two on the enemy character layer.
        UpdateVisibleObjects<GateTargetable, Targetable>(mask_enemy_buildings, buildingList);
        UpdateVisibleObjects<FixedPositionTargetable, Targetable>(mask_enemy, buildingList);
        UpdateVisibleObjects<TrainingObjectTargetable, Targetable>(mask_enemy, buildingList);

        //targets list
        foreach(var enemy in enemiesList) {
            targetsList.Add(enemy);
        }

        foreach(var b in buildingList) {
            targetsList.Add(b);
        }

        debugFriendsList = friendsList.ToArray();
        debugEnemiesList = enemiesList.ToArray();
        debugBuildingList = buildingList.ToArray();
        debugTargetsList = targetsList.ToArray();
    }

    /// <summary>
    /// Unions the hits of every owner's vision sphere: T is the component looked up on each
    /// collider, S the list's element type. Contains keeps each target once, at a cost that grows
    /// with the list.
    /// </summary>
    private void UpdateVisibleObjects<T, S>( int mask, List<S> listToInsert ) where T : S where S : Component{
        foreach ( CharController owner in owners)
        {
            Collider[] cols = Physics.OverlapSphere(owner.transform.position.XY3(), owner.CurrentStats.vision, mask);
            
            for (int i = 0; i < cols.Length; i++)
            {
                S target = (S)cols[i].gameObject.GetComponent<T>();

                if (target != null && !listToInsert.Contains(target))
                    listToInsert.Add(target);
            }
        }
    }

    /// <summary>
    /// Returns the list itself, so its contents change at the next scan.
    /// </summary>
    public List<CharController> FriendsMemory { get { return friendsList; } }

    public List<CharController> EnemiesMemory { get { return enemiesList; } }

    public List<Targetable> TargetsMemory { get { return targetsList;} }

    /// <summary>
    /// Scans without touching counter, so the timed scans keep their schedule.
    /// </summary>
    public void Flush() {
        Scan();
    }



}
