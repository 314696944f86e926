/*
 * Keeps a group of heroes, plus an optional pet and a mercenary, spread around one anchor x value
 * (teamX) on the level terrain, and moves that anchor from sideways touch input. Init builds the
 * members from team data or from a barbarian mob descriptor and sets inited. The Start coroutine
 * waits for that flag, then spawns the members into teamList. Reinit destroys the members and
 * repeats both steps. Each frame, Update moves teamX and clamps it to the mode controller's
 * limits. A tap on the team rotates the formation through ChangeTeamPosition, which rebuilds
 * currentTeamPosition; GetMemberPosition turns those offsets into target positions. teamCount,
 * currentTeamOrder, currentOrderIndex and currentTeamPosition are shared state that member
 * creation, AdjustTeam and Resurect must keep in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Com.Galnovio.P31;

public class TeamController : MonoBehaviour {
	public const float safeDistance = 1f;
	/// <summary>
	/// Multiplies each hero's walk speed inside GetMaxVelocity when the mode is HomeCastle.
	/// </summary>
	public const float _homeCastleVelocityScale = 4f; 
	public const float _homeCastleSpeedSmoothing = 5f; 
	
	/// <summary>
	/// Scales the per-frame walking step in UpdateInput: step = deltaTime * _velTeam * 1.2.
	/// </summary>
	private const float TEAM_SPEED_MULTIPLIER = 1.2f;
	private const int pivot = 1;
	/// <summary>
	/// The last non-zero walk direction, or the direction of the last hero spawned. It keeps its
	/// value while the team stands still, so the pet and princess offsets and CurrentDirection
	/// still know which way the team faces.
	/// </summary>
	protected float lastLookingDirection = 1;
	/// <summary>
	/// Filled by Init and Reinit with the created members in creation order, packed without gaps,
	/// with length HeroesNumber. AdjustTeam does not clear it, and ApplyKnockBack and Resurect read
	/// it by index.
	/// </summary>
	public Hero[] c; //barbarian characters
	/// <summary>
	/// Holds the created member at the same index as its entry in teamInfo.chars, or null where
	/// that entry is empty or was skipped as dead.
	/// </summary>
	public Hero[] charsOrdered;
	/// <summary>
	/// The walk input of the current frame (-1, 0 or 1). It is reset to 0 at the start of each
	/// UpdateInput, so TeamVelocity is zero whenever the team is idle.
	/// </summary>
	public float lookingDirection;
	/// <summary>
	/// The anchor x value. Each member's target x is teamX plus its formation offset.
	/// </summary>
	protected float teamX;
	
	/// <summary>
	/// IsMoving stays true until moveCounter. Each frame with walk input sets moveCounter to now +
	/// this delay, so IsMoving ends 0.05 s after input stops.
	/// </summary>
	public float moveCounterDelay = 0.05f;
	/// <summary>
	/// The walk input of the previous frame. UpdateInput uses it to spot the frame where walking
	/// stops and to snap teamX once on that frame.
	/// </summary>
	protected float _lastInput;
	/// <summary>
	/// Mean walk speed times mean terrain multiplier. It is written as a side effect of the
	/// GetMaxVelocity getter and drives the real per-frame step.
	/// </summary>
	protected float _velTeam;
	protected float moveCounter;
	
	protected float teamVelocity;
	protected float currentMaxVelocity;
	
	/// <summary>
	/// Indexed by slot. Start and Reinit put each spawned hero at the same index it has in c.
	/// AdjustTeam nulls the slots of dead members and moves a survivor into slot 1.
	/// </summary>
	public Hero[] teamList;
	public Pet pet;
	public Hero mercenary;
	public int ressurectCount = 0;
	
	/// <summary>
	/// Set by CreateMercenary. GetMercenaryId, GetMercenaryLife and UpdateMercenaryLife report
	/// nothing until it is true.
	/// </summary>
	protected bool mercenaryCalled = false;
	/// <summary>
	/// Seeded from teamInfo in Init and refreshed from the live mercenary, so the value is still
	/// there after the mercenary reference is cleared.
	/// </summary>
	protected float mercenaryLifePercentage = 0;
	
	public CameraController cam;
	
	public TeamInformation teamInfo;

	public float petPositionDelta = 3;
	public float princessPositionDelta = -0.05f;
	
	/// <summary>
	/// The spacing unit for the pet offset (GetSuggestedXForCharIndex) and for TeamOffsets.
	/// </summary>
	private float separationDistance = 0.3f;
	
	private bool created = false;
	
	public Radar radar;
	
	[HideInInspector]
	public IngameModeController modeController;

	/// <summary>
	/// When true, a tap anywhere in the rectangle around the team rotates it (GetTouchOnTeam).
	/// Otherwise a tap must begin and end on one hero (GetTouchOnHero).
	/// </summary>
	public bool _clickOnTeamMode = true;
	/// <summary>
	/// Padding added around each hero when the team's clickable rectangle is built: x on each side,
	/// and y below the feet and above the head.
	/// </summary>
	public Vector2 _clickableAreaPlusSize = new Vector2(0.24f, 0.20f);
	public Vector2 _clickableAreaCenterOffset = new Vector2(0f, 0f);

	/// <summary>
	/// Sets the length of c and teamList. It counts the player-type entries, or every slot of
	/// teamInfo.chars in ghost or pacifist mode.
	/// </summary>
	public int HeroesNumber = 3;
	/// <summary>
	/// Formation offsets picked by rotated slot: x is added to teamX and y is returned as is.
	/// Because ChangeTeamPosition maps relative index 2 to row 3, row 2 is picked only for
	/// four-member teams.
	/// </summary>
	protected Vector2[] teamPosition = new Vector2[]{new Vector2(0.4f,0.4f),new Vector2(0f,0.01f),new Vector2(-0.7f,0.2f),new Vector2(-0.4f,0.55f)};
	private Vector2[] teamPositionInHomeCastle = new Vector2[]{new Vector2(0.35f,0.6f),new Vector2(0f,0.3f),new Vector2(-0.5f,0.3f),new Vector2(-0.35f,0.7f)};
	private Vector2[] teamPositionWithFourHeroes = new Vector2[]{new Vector2(0.35f,0.4f),new Vector2(0f,0.01f),new Vector2(-0.45f,0.2f),new Vector2(-0.2f,0.55f)};
	/// <summary>
	/// Rebuilt by ChangeTeamOrder with one entry per counted member. The entries are base slots,
	/// and ChangeTeamPosition adds currentOrderIndex to them.
	/// </summary>
	protected int[] currentTeamOrder = new int[]{0, 1, 2};

	/// <summary>
	/// One offset per counted member, indexed in the same order GetMemberPosition counts members.
	/// It stays null until the first ChangeTeamPosition, which happens when the first member is
	/// created.
	/// </summary>
	private Vector2[] currentTeamPosition;
	
	/// <summary>
	/// The current rotation, kept in the range [0, teamCount) by ChangeTeamPosition and reset to 0
	/// by ChangeTeamOrder.
	/// </summary>
	private int currentOrderIndex = 0;
	public bool movementBlocked = false;

	private bool inputBlocked = false;
	private bool rotationBlocked = false;
	private bool walkingBlocked = false;
	public bool debugGizmos;
	/// <summary>
	/// Set at the end of Init. The Start coroutine waits on it, so Init may be called after Start
	/// has begun.
	/// </summary>
	protected bool inited = false;
	/// <summary>
	/// When set, entries marked dead in teamInfo are still created as members.
	/// </summary>
	public bool ghostMode;
	public float direction;
	public float debugMaxLifePercent;
	public float debugLifePercent;
	/// <summary>
	/// The number of created members, the mercenary included. Each creation adds one, each
	/// AdjustTeam takes one away, and Reinit resets it to 0.
	/// </summary>
	protected int teamCount;
	public float lastTouchTime = 0;

	/// <summary>
	/// Rebuilt on every GetTouchOnTeam call and drawn by OnDrawGizmos.
	/// </summary>
	private Rect _teamClickableArea = new Rect(0f,0f,0f,0f);
	/// <summary>
	/// Fractions of the screen width. A touch left of width * x walks left, and one right of width
	/// * y walks right. For example, on a 1080 px screen the limits are about 359.6 and 720.4 px.
	/// </summary>
	public readonly Vector2 _defaultInputLimits = new Vector2(0.333f, 0.667f);
	public readonly Vector2 _homeCastleInputLimits = new Vector2(0.233f, 0.767f);

	/// <summary>
	/// Four fixed offsets that Resurect and DoXPCeremonyFormation copy into currentTeamPosition by
	/// index, so those loops need at most four counted members.
	/// </summary>
	private Vector2[] ceremonyTeamPosition = new Vector2[4]
	{
		new Vector2(0.75f,0.5f),
		new Vector2(0.25f,0.5f),
		new Vector2(-0.25f,0.5f),
		new Vector2(-0.75f,0.5f)
	};
	
	/// <summary>
	/// True while the timed ApplyKnockBack coroutine runs. Update skips input for that time.
	/// </summary>
	private bool _isKnockBacking = false;
	/// <summary>
	/// Set by DoXPCeremonyFormation and switches PrincessPosition to the ceremony formula.
	/// </summary>
	private bool _xpCeremony = false;

	/// <summary>
	/// True rotates one step back on every tap. False rotates against the current facing direction.
	/// </summary>
	private bool teamSimpleRotate = true;

	/// <summary>
	/// Raised after a rotation the player triggered, not after the rotations made by member
	/// creation or AdjustTeam.
	/// </summary>
	public System.Action EventPlayerRotatedTeam;

	public virtual void Init(TeamInformation teamInfo, IngameModeController modeController, CameraController camController, float posXOffset = 0)
	{
		_swipe = new SwipeDetector();

		// Only non-null entries with a player type count. For example, chars {Melee, null, Archer}
		// gives HeroesNumber 2.
		var count = 0;
		for(int i = 0; i < teamInfo.chars.Length; i++)
		{
			if(teamInfo.chars[i] != null && teamInfo.chars[i].charType != CharType.NotPlayerType)
				count++;
		}
		
		HeroesNumber = count;
		
		// With no playable entry the team runs in ghost mode, sized to every slot, so the creation
		// loop below also builds entries marked dead.
		if (HeroesNumber == 0)
		{
			ghostMode = true;
			HeroesNumber = teamInfo.chars.Length; 
		}
		
		this.teamInfo = teamInfo;
		this.modeController = modeController;
		this.cam = camController;
		if(modeController != null)
		{
			if (modeController.Pacifist)
			{
				HeroesNumber = teamInfo.chars.Length;
				ghostMode = true;
			}
				
			// The spawn x is the mode's spawn point plus the caller's offset. Without a mode
			// controller it is the offset alone.
			teamX = modeController.TeamSpawnX + posXOffset;
		}
		else
		{
			teamX = posXOffset;
		}
		transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(teamX, 0.3f);

		// The pet is created before the members because CreateTeamMember hands the pet to each
		// hero's InitHero.
		if (teamInfo.pet != null && teamInfo.pet.petType != PetType.Invalid)
			pet = CreatePet(teamInfo.pet);
		else
			pet = null;
		c = new Hero[HeroesNumber];
		charsOrdered = new Hero[teamInfo.chars.Length];
		var j = 0;
		for (int i = 0; i < teamInfo.chars.Length; i++)
		{
			Hero h = null;
			if (teamInfo.chars[i] != null)
			{
				// Dead entries are skipped unless ghostMode is set. j packs c while charsOrdered
				// keeps the teamInfo index. For example, {A, dead B, C} gives c = {A, C} and
				// charsOrdered = {A, null, C}. Each CreateTeamMember call also raises teamCount
				// and rebuilds the formation.
				if (!teamInfo.chars[i].dead || ghostMode)
				{
					h = CreateTeamMember(teamInfo.chars[i], i, SchemaMercenary.SourceType.None);
					c[j] = h;
					j++;
				}
			}

			charsOrdered[i] = h;
		}
		
		mercenary = null;
		mercenaryCalled = false;
		
		// The mercenary is not created here; CreateMercenary spawns it later. Only its stored life
		// percentage is seeded.
		if(teamInfo.HasMercenary())
			mercenaryLifePercentage = teamInfo.mercenary.lifePercentage;
			
		// Left empty here; Start fills the slots once inited is true.
		teamList = new Hero[HeroesNumber]; // this is the ordered list of team heroes!!!!
		moveCounter = Time.time;
		
		// The radar gets its owners when members are spawned in Start or Reinit.
		radar = new Radar(this, 0.1f, 0.05f);
		inited = true;
	}

	/// <summary>
	/// Builds one BarbarianHero per enemy specification and no pet. teamInfo is not set here, and
	/// an empty group only logs a warning, giving zero-length arrays.
	/// </summary>
	public virtual void Init(BarbarianMobDescriptor bmd, IngameModeController modeController, CameraController camController, float posXOffset = 0) {
		_swipe = new SwipeDetector();
		HeroesNumber = bmd.enemyGroup.enemySpecifications.Count;
		
		if (HeroesNumber == 0)
		{
			ghostMode = true;
			Debug.LogWarning("Empty team");
		}
		
		this.modeController = modeController;
		this.cam = camController;
		if(modeController != null)
		{
			teamX = modeController.TeamSpawnX + posXOffset;
		}
		else
		{
			teamX = posXOffset;
		}
		transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(teamX, 0.3f);

		pet = null;

		c = new BarbarianHero[HeroesNumber];
		charsOrdered = new BarbarianHero[HeroesNumber];
		short ord = 0;
		
		for (int i = 0; i < bmd.enemyGroup.enemySpecifications.Count; i++)
		{
			BarbarianHero h = null;
			// Every specification becomes a member, so c and charsOrdered hold the same heroes in
			// the same order.
			h = CreateBarbarianMember(bmd.enemyGroup.enemySpecifications[i], i);
			c[ord++] = h;
			charsOrdered[i] = h;
		}

		mercenary = null;
		mercenaryCalled = false;

		teamList = new Hero[HeroesNumber]; // this is the ordered list of team heroes!!!!
		moveCounter = Time.time;
		
		radar = new Radar(this, 0.1f, 0.05f);
		inited = true;
	}

	public void Reinit(TeamInformation teamInfo)
	{
		// Clears the level's dirty flag first, then rebuilds the whole team from the new data,
		// with the same sizing rules as Init.
		LevelManager.GetInstance().IsTeamDirty = false;

		var count = 0;
		for(int i = 0; i < teamInfo.chars.Length; i++)
		{
			if(teamInfo.chars[i] != null && teamInfo.chars[i].charType != CharType.NotPlayerType)
				count++;
		}
		
		HeroesNumber = count;
		
		if (HeroesNumber == 0)
		{
			ghostMode = true;
			HeroesNumber = teamInfo.chars.Length; 
		}
		
		this.teamInfo = teamInfo;
		// Starting from zero makes the first new member's ChangeTeamOrder produce {0} with
		// rotation 0, so no rotation left over from the old team remains.
		teamCount = 0;

		if(modeController != null)
		{
			if (modeController.Pacifist)
			{
				HeroesNumber = teamInfo.chars.Length;
				ghostMode = true;
			}
		}

		// The pet's model container is told first, then the old pet is destroyed before a new one
		// is created from teamInfo.
		if (pet != null) {
			if (pet.ModelContainer != null)
			{
				pet.ModelContainer.NotifyWillBeDestroyed();
			}
			Destroy(pet.gameObject);
		}

		if (teamInfo.pet != null && teamInfo.pet.petType != PetType.Invalid)
			pet = CreatePet(teamInfo.pet);
		else
			pet = null;

		// Old members are destroyed along with their weapon effects. The mercenary is not touched
		// here.
		for(int i = 0; i < c.Length; i++)
		{
			if (c[i] != null)
			{
				c[i].modelContainer.NotifyWillBeDestroyed();
				c[i].DestroyWeaponEffects();
				Destroy(c[i].gameObject);
			}
		}

		c = new Hero[HeroesNumber];
		charsOrdered = new Hero[teamInfo.chars.Length];
		short ord = 0;
		for (int i = 0; i < teamInfo.chars.Length; i++)
		{
			Hero h = null;
			if (teamInfo.chars[i] != null)
			{
				if (!teamInfo.chars[i].dead || ghostMode)
				{
					h = CreateTeamMember(teamInfo.chars[i],i, SchemaMercenary.SourceType.None);
					c[ord++] = h; 
				} 
			}

			charsOrdered[i] = h;
		}

		teamList = new Hero[HeroesNumber];
		moveCounter = Time.time;

		radar = new Radar(this, 0.1f, 0.05f);

		// Repeats the spawn pass of Start, so the rebuilt members are attached, spawned and added
		// to the radar at once.
		int[] order = this.AssignOrder(HeroesNumber);

		for(int i = 0; i < HeroesNumber; i++)
		{
			var slot = order[i];
			// Each hero keeps the same index in teamList as in c. The order only sets the sequence
			// of Spawn calls and which hero's direction is left in lastLookingDirection; for three
			// heroes, slot 1 is spawned last.
			if(c[slot] !=null && c[slot].gameObject.active )
			{
				c[slot].SetTeam(this);
				teamList[slot] = c[slot];
				teamList[slot].gameObject.active = true;
				teamList[slot].Spawn();
				lastLookingDirection = c[slot].CurrentDirection;
				radar.AddOwner(c[slot]);
			}
		}

		if(cam != null)
			cam.SetFocus(CameraTarget);

		if(pet != null)
			pet.ModifyTeam(this);
	}
	
	/// <summary>
	/// Instantiates the prefab for the enemy type, initialises it from the specification and names
	/// it with its level. With mercenarySpawnPosition at zero, the member is placed at the team's
	/// terrain point.
	/// </summary>
	protected virtual BarbarianHero CreateBarbarianMember(BarbarianSpecification bs, int index) {
		GameObject baddyObj = (GameObject)Instantiate(PrefabBankChar.Instance.GetBarbarianCharPrefab(bs.enemyType));

		BarbarianHero newChar = baddyObj.GetComponent<BarbarianHero>();

		Vector3 mercenarySpawnPosition = Vector3.zero;

		newChar.InitHero(bs);
		baddyObj.name = "Barbarian " + (index+1) + ": " + bs.enemyType.ToString() + " Lvl " + bs.GetLevel(LevelManager.GetInstance().modeDescriptor.level);

		if(mercenarySpawnPosition != Vector3.zero) {
			newChar.transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(mercenarySpawnPosition.x, 0.3f);
		} else {
			newChar.transform.position = GetPositionOnTerrain();
		}

		newChar.SetAsEnemy();

		newChar.SetTeam(this);

		// The order matters. ChangeTeamOrder uses the old teamCount to add the new member's slot,
		// the count is then raised, and ChangeTeamPosition(0) sizes the offset array to the new
		// count.
		ChangeTeamOrder();
		teamCount++;
		ChangeTeamPosition(0);

		return newChar;
	}

	/// <summary>
	/// Maps each barbarian enemy type to the matching player char type. Unknown values log a
	/// warning and give NotPlayerType.
	/// </summary>
	private CharType EnemyTypeToCharType(EnemyCharType ect)
	{
		switch(ect)
		{
			case EnemyCharType.BarbarianArcher: return CharType.Archer;
			case EnemyCharType.BarbarianCannoneer: return CharType.Cannoneer;
			case EnemyCharType.BarbarianHealer: return CharType.Healer;
			case EnemyCharType.BarbarianMelee: return CharType.Melee;
			case EnemyCharType.BarbarianMounted: return CharType.Mounted;
			case EnemyCharType.BarbarianPikeman: return CharType.Pikeman;
			case EnemyCharType.BarbarianSummon: return CharType.Summon;
			case EnemyCharType.BarbarianSummoner: return CharType.Summoner;
			case EnemyCharType.BarbarianWizard: return CharType.Wizard;
			default: Debug.LogWarning("Invalid char type"); break;
		}
		
		return CharType.NotPlayerType;
	}

	/// <summary>
	/// Spawns the pet prefab for the pet type at the controller's position and binds it to this
	/// team with the stored level and attribute.
	/// </summary>
	protected Pet CreatePet(PetInformation petInfo) {
		Pet newPet = Instantiate(
			PrefabBankChar.Instance.GetPetPrefab(petInfo.petType), 
			transform.position,
			Quaternion.identity) as Pet;
		newPet.Setup(this, true, petInfo.level, petInfo.attribute, true);

		return newPet;
	}

	/// <summary>
	/// Looks at every alive member, the mercenary included, and is true if any used a skill within
	/// the last 3 seconds.
	/// </summary>
	public bool HasAnyoneUsingSkill() {
		foreach (Hero h in GetAliveMembers()) {
			if (h.UseSkillLastSeconds(3f)) return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null rather than an empty list when nobody qualifies, so callers must check for
	/// null. Each qualifying member adds its primary skill.
	/// </summary>
	public List<Skill> GetCurrentRunningSkills() {
		List<Skill> skills = new List<Skill>();
		if (!HasAnyoneUsingSkill())
			return null;
		foreach (Hero h in GetAliveMembers())
			if (h.UseSkillLastSeconds(3f))
				skills.Add(h.GetPrimarySkill());
		return skills;
	}
	/// <summary>
	/// Places the member at the team anchor by passing a zero position to the overload.
	/// </summary>
	protected virtual Hero CreateTeamMember(CharInformation charInfo, int index, SchemaMercenary.SourceType mercenaryType = SchemaMercenary.SourceType.None) {
		return this.CreateTeamMember(charInfo, index, Vector3.zero, mercenaryType);
	}

	/// <summary>
	/// A negative index marks the mercenary and names it that way. A zero pos means the team's
	/// terrain point. Otherwise only pos.x is used to find a terrain spawn point. The pacifist flag
	/// comes from the level's mode controller.
	/// </summary>
	protected virtual Hero CreateTeamMember(CharInformation charInfo, int index, Vector3 pos, SchemaMercenary.SourceType mercenaryType = SchemaMercenary.SourceType.None) {
		GameObject charObj = (GameObject)Instantiate(PrefabBankChar.Instance.GetPlayerCharPrefab(charInfo.charType));

		Hero newChar = charObj.GetComponent<Hero>();

		newChar.InitHero(charInfo, pet, LevelManager.GetInstance().modeController.Pacifist, mercenaryType);
		if(index < 0)
			charObj.name = "Mercenary: " + charInfo.charType.ToString() + " Lvl " + charInfo.level;
		else
			charObj.name = "Char " + (index+1) + ": " + charInfo.charType.ToString() + " Lvl " + charInfo.level;

		if(pos != Vector3.zero) {
			newChar.transform.position = LevelManager.GetInstance().terrain.GetSpawnPointAtX(pos.x, 0.3f);
		} else {
			newChar.transform.position = GetPositionOnTerrain();
		}

		newChar.SetTeam(this);

		// Same bookkeeping order as in CreateBarbarianMember: the new member takes the next
		// formation slot, and the rotation is baked in and reset.
		ChangeTeamOrder();
		teamCount++;
		ChangeTeamPosition(0);

		return newChar;
	}

	/// <summary>
	/// Creates the mercenary at most once. It returns null when one already exists or teamInfo has
	/// none. The source type comes from the hired mercenary cache only when a hired id is present.
	/// </summary>
	public Hero CreateMercenary(Vector3 pos)
	{
		if(mercenary == null && teamInfo.HasMercenary())
		{
			SchemaMercenary.SourceType sourceMercType = SchemaMercenary.SourceType.None;
			if (!string.IsNullOrEmpty(CacheMercenaries.GetHiredMercenaryId))
				sourceMercType = CacheMercenaries.GetHiredMercenarySourceInfo().Source; 
			
			// The mercenary goes through CreateTeamMember, so it raises teamCount and gets a
			// formation slot. It is not added to teamList.
			mercenary = this.CreateTeamMember(teamInfo.mercenary, -1, pos, sourceMercType);
			mercenaryCalled = true;

			return mercenary;
		}
		
		return null;
	}

	/// <summary>
	/// Counts occupied slots and does not check IsDead, so a member that has died still counts
	/// until AdjustTeam clears its slot.
	/// </summary>
	public int AliveHeroesNumber()
	{
		
		int count = 0;
		for(int i = 0; i < HeroesNumber; i++)
		{
			if(teamList[i] != null)
			{
				count ++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Adds one while a mercenary reference exists.
	/// </summary>
	public int TeamAliveNumber()
	{
		return AliveHeroesNumber() + ((int) (mercenary != null ? 1 : 0));
	}


	/// <summary>
	/// Gives the sequence in which slots are spawned. Zero heroes returns three entries, but the
	/// spawn loop then runs no times.
	/// </summary>
	private int[] AssignOrder(int heroCount)
	{
		
		switch(heroCount)
		{
		case 3:
			return new int[]{0,2,1};
		case 2:
			return new int[]{0,1};
		case 1:
			return new int[]{0};
		case 0:
			return new int[]{0,2,1};
		default:
			return new int[]{0,2,1,3};
		}

	}
	
	// Use this for initialization
	IEnumerator Start() {

		// Start runs as a coroutine and waits one frame at a time until Init has filled c and
		// teamList.
		while(!inited)
		{
			yield return null;
		}

		int[] order = this.AssignOrder(HeroesNumber);

		for(int i = 0; i < HeroesNumber; i++)
		{
			var slot = order[i];
			if(c[slot] !=null && c[slot].gameObject.active )
			{
				c[slot].SetTeam(this);
				teamList[slot] = c[slot];
				teamList[slot].gameObject.active = true;
				teamList[slot].Spawn();
				lastLookingDirection = c[slot].CurrentDirection;
				radar.AddOwner(c[slot]);
			}
		}
		
		// IsTeamCreated reports this flag, which becomes true only after the members are spawned.
		created = true;
		
		if(cam!=null)
			cam.SetFocus(CameraTarget);
		
		if(pet != null)
			pet.ModifyTeam(this);
	}
	
	public bool IsTeamCreated() { return created; }

	//Properties
	
	public Hero GetHero(CharType type)
	{
		// Searches teamList only, so the mercenary is never returned. It returns null when no
		// member has the type.
		return Array.Find(teamList, delegate(Hero member) { return member != null && member.CharType == type; });
	}
	
	public float X {
		get {
			return teamX;	
		}
	}

	public float CenterX {
		get
		{
			return teamX - lastLookingDirection * 0 * separationDistance;
		}
	}

	/// <summary>
	/// With more than one member, this is the span 0.72 to each side of teamX, e.g. teamX 5 gives
	/// (4.28, 5.72). Otherwise it is the zero vector.
	/// </summary>
	public Vector2 TeamOffsets {
		get {
			return	teamCount > 1 ? new Vector2(teamX - separationDistance * 2.4f, teamX + separationDistance * 2.4f) : Vector2.zero;
		}
	}

	/// <summary>
	/// Chooses the offset table: the home castle table first, then the four-hero table when four
	/// are counted, otherwise the default table.
	/// </summary>
	private Vector2[] TeamPosition
	{
		get
		{

			if (LevelManager.GetInstance ().modeDescriptor.mode == IngameMode.HomeCastle)
			{
				return teamPositionInHomeCastle;
			}
			else
			{
				if (teamCount == 4)
				{
					return teamPositionWithFourHeroes;
				}
				else
				{
					return teamPosition;
				}
			}
		}
	}

	/// <summary>
	/// The mean of the alive members' model positions, the mercenary included.
	/// </summary>
	public Vector2 CurrentTeamPos {
		get {
			Vector2 pos = new Vector2();

			int alives = 0;
			foreach (Hero hero in GetAliveMembers()) {
				if(hero != null)
				{
					pos.x += hero.GetModelPosition().x;
					pos.y += hero.GetModelPosition().y;
					alives++;
				}
			}
			
			return pos / alives;
		}
	}
	
	/// <summary>
	/// Passing 3 gives delta = -facing * 2 * 0.3, so the pet stands 0.6 behind the team. For
	/// example, with teamX 10 facing right it stands at x 9.4 (clamped), y 0.8.
	/// </summary>
	public Vector2 PetPosition
	{
		get {
			return new Vector2(GetSuggestedXForCharIndex(petPositionDelta),0.8f);
		}
	}
	
	/// <summary>
	/// Normally this is the midpoint of the members within 2.5 of teamX, nudged by
	/// princessPositionDelta against the facing direction. During the ceremony it is TeamMiddleX
	/// minus 0.3 per alive member, e.g. a middle of 7 with three alive gives 6.1.
	/// </summary>
	public float PrincessPosition
	{
		get {
			if(!_xpCeremony)
			{
                float x = this.MiddleXInsideTeamArea(2.5f);
                return x + princessPositionDelta * lastLookingDirection;
			}
			else
			{
				return TeamMiddleX() - TeamAliveNumber()*0.3f;
			}
		}
	}
	
	public Vector3 GetPositionOnTerrain()
	{
		return	LevelManager.GetInstance().terrain.GetSpawnPointAtX(X,0.3f);
	}

	public Vector3 GetMiddleTeamPositionOnTerrain()
	{
		return LevelManager.GetInstance().terrain.GetSpawnPointAtX(MiddleXInsideTeamArea(1f), 0.3f);
	}

	/// <summary>
	/// A lone hero with no mercenary stands at CenterX with y 0. Otherwise the hero's index is the
	/// number of occupied teamList slots before it, and the mercenary takes the index after all of
	/// them. For example, {null, A, B} plus a mercenary gives A 0, B 1, mercenary 2. An unknown
	/// hero gets the zero vector.
	/// </summary>
	public Vector2 GetMemberPosition(Hero hero)
	{
		int index = 0;

		if (AliveHeroesNumber() == 1 && hero != mercenary && mercenary == null) {
			return new Vector2(CenterX, 0);
		}

		for (int i = 0; i < HeroesNumber; i++)
		{
			if(teamList[i] != null)
			{
				if(hero == teamList[i])
				{
					return GetSuggestedXForTeamMember(index);
				}
				index++;
			}
		}

		if(hero == mercenary)
		{
			return GetSuggestedXForTeamMember(index);
		}
			
		return Vector2.zero;
	}

	/// <summary>
	/// Counts the same way as GetMemberPosition. A hero that is not found gets the count of
	/// occupied slots.
	/// </summary>
	private int GetIndexForHero(Hero h) {
		int index = 0;
		for(int i = 0; i < HeroesNumber; i++)
		{
			if(teamList[i] != null)
			{
				if(h == teamList[i])
				{
					return index;
				}
				index++;
			}
		}
		return index;
	}

	//get fixed position to send pet
	private float GetSuggestedXForCharIndex(float i) {
		float delta =  - lastLookingDirection * (i - 1) * separationDistance;
		return Mathf.Clamp(teamX + delta, 
			LevelManager.GetInstance().modeController.MinCharacterX,	
			LevelManager.GetInstance().modeController.MaxCharacterX);
	}
	
	//get terrain position
	private Vector2 GetSuggestedXForTeamMember(int i)
	{
		int index = i;
		IngameModeController modeController = LevelManager.GetInstance().modeController;
		 
		float px = teamX + currentTeamPosition[index].x;
		px = Mathf.Clamp(px, modeController.MinCharacterX,modeController.MaxCharacterX);

		float py = i < 0 ? 0 : currentTeamPosition[index].y;

		return new Vector2(px, py);
	}

	/// <summary>
	/// Returns the mean walk speed, scaled by the carried object's velocity factor while a hero
	/// holds it. As a side effect it sets _velTeam to that mean times the mean terrain multiplier.
	/// For example, speeds 2 and 3 with terrain 1 and 0.5 return 2.5 and set _velTeam to 1.875.
	/// </summary>
	protected float GetMaxVelocity
	{
		get {
			// An empty teamList returns 0 here and leaves _velTeam unchanged.
			if(teamList == null || teamList.Length == 0) {
				return 0f;
			}
			
			float maxVelMultiplier = 1f;
			
			if(ObjectToCarry.Instance != null && ObjectToCarry.Instance.IsHeroHolding) {
			
				maxVelMultiplier = ObjectToCarry.Instance.teamVelocity;
			}
			
			float total = 0;
			float totalTerrainMovementMultiplier = 0;
			
			var count = 0;
			
			for(int i = 0; i < HeroesNumber; i++)
			{
				var hero = teamList[i]; 
				if(hero != null)
				{
					float walkSpeed = hero.CurrentStats.walkSpeed;
					var mode = LevelManager.GetInstance().modeDescriptor.mode;

					if (mode == IngameMode.HomeCastle) {
						walkSpeed *= _homeCastleVelocityScale;
					}

					total += walkSpeed;
					totalTerrainMovementMultiplier += hero.motionController.MovementTerrainMultiplier;
					count++;
				}
			}			
			float meanMaxVelocity = ((0f < count)?(total/count):(0f))*maxVelMultiplier;
			_velTeam = meanMaxVelocity * ((0f < count)?(totalTerrainMovementMultiplier/count):(0f));
			
			return  meanMaxVelocity;
		}
	}
	
	/// <summary>
	/// The value cached by the last UpdateInput, so it stays fixed while input is skipped. The
	/// ceremony and MoveToPosition move at this speed.
	/// </summary>
	public float MaxVelocity
	{
		get
		{
			return currentMaxVelocity;
		}
	}

	/// <summary>
	/// With one hero it follows slot 0, or this transform. Otherwise it prefers slot 1, then 0,
	/// then 2, and finally this transform. AdjustTeam keeps slot 1 filled so the camera usually
	/// follows it.
	/// </summary>
	public Transform CameraTarget
	{
		get {
			if(HeroesNumber == 1)
			{
				return  teamList[0]==null?transform:teamList[0].modelContainer.transform;
			}
			else
			{
				if(teamList[1] != null)
					return teamList[1].modelContainer.transform;
				else if(teamList[0] != null)
					return teamList[0].modelContainer.transform;
				else if(teamList[2] != null)
					return teamList[2].modelContainer.transform;
				else
					return transform;
			}
		}
	}
	
	public float CurrentDirection {
		get {
			return lastLookingDirection;	
		}
	}

	/// <summary>
	/// Sorts a fresh list of alive members by X ascending. It returns null when none are alive.
	/// </summary>
	public CharController GetLeftmostXChar() {
		List<Hero> members = GetAliveMembers();
		members.Sort(delegate(Hero a, Hero b) {
			             return a.X.CompareTo(b.X);
		             });
        return members.Count > 0 ? members[0] : null;
	}

	public CharController GetRightmostXChar() {
		List<Hero> members = GetAliveMembers();
		members.Sort(delegate(Hero a, Hero b) {
			return b.X.CompareTo(a.X);
		});
        return members.Count > 0 ? members[0] : null;
	}

	/// <summary>
	/// Sorts by X descending and returns the second entry, so it needs at least two alive members
	/// and otherwise returns null.
	/// </summary>
	public CharController GetMiddleXChar() {
		List<Hero> members = GetAliveMembers();
		members.Sort(delegate(Hero a, Hero b) {
			return b.X.CompareTo(a.X);
		});
        return members.Count > 1 ? members[1] : null;
	}

	/// <summary>
	/// Looks up the slot in the last counted order entry. It can return null when that slot is
	/// empty.
	/// </summary>
	public CharController GetLeftmostIndexChar() {
		return teamList[currentTeamOrder[teamCount - 1]];
	}

	public CharController GetRightmostIndexChar() {
		return teamList[currentTeamOrder[0]];
	}

	public CharController GetMiddleIndexChar() {
		return teamList[currentTeamOrder[1]];
	}


	/// <summary>
	/// Input runs only when the team is not knocked back and neither movement nor input is blocked.
	/// The radar and the snap to terrain height run every frame.
	/// </summary>
	protected virtual void Update()
	{
		if(!IsKnockBacking && !movementBlocked && !inputBlocked)
			UpdateInput();
		
		radar.Update();

		transform.position = 
			new Vector3(teamX,
			            LevelManager.GetInstance().terrain.GetYAtX(teamX),
			            0);

		direction = CurrentDirection;
	}
	
	/// <summary>
	/// Signed by this frame's input, so it is zero when the team is not walking.
	/// </summary>
	public float TeamVelocity
	{
		get { return	teamVelocity * lookingDirection; }
	}
	
	public void SetTeamX(float x)
	{
		teamX = x;
	}
	
	private SwipeDetector _swipe;
	private Hero _touchedHero = null;
	private Hero _selected;
	
	/// <summary>
	/// When the pointer is released with a hero selected through GetDragOnHero, it finds the alive
	/// member nearest the release x. It then rotates one step at a time until the selected hero's
	/// target x equals that member's target x.
	/// </summary>
	private void TeamSwapPosition() {
		if (Input.GetMouseButtonUp(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended)) {
			if (_selected != null) {
				Vector3 screenPos = Input.GetMouseButtonUp(0) ? 
					Input.mousePosition : new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);
				Vector3 worldPos = Camera.main.ScreenPointToRay(screenPos).origin;
				Hero[] heroes = GetAliveMembers().ToArray();
				System.Array.Sort(heroes, 	delegate(Hero a, Hero b) {
					if (Distance.X(a.X, worldPos.x) < Distance.X(b.X, worldPos.x)) return -1;
					return 1;
				});
				float targetPos = GetMemberPosition(heroes[0]).x;
				while (GetMemberPosition(_selected).x != targetPos) {
						ChangeTeamPosition(-1);
				}
				_selected = null;
			}
		}		
	}

	/// <summary>
	/// GetMaxVelocity must run before dt is computed, because it refreshes _velTeam. middleX is the
	/// midpoint of the nearby members minus the centre of the formation offsets, so setting teamX
	/// to it lines the formation up on where the heroes really are.
	/// </summary>
	protected virtual void UpdateInput() {
		_swipe.Update();
		lookingDirection = 0;
		
		currentMaxVelocity = GetMaxVelocity;
		float dt = Time.deltaTime * _velTeam * TEAM_SPEED_MULTIPLIER;	
		teamVelocity = MaxVelocity;
		float curDirection = GetWalkInput();
		
		float averageTeamXOffset = LevelManager.GetInstance().modeDescriptor.mode == IngameMode.TutorialBattle ? 
			1.0f : 2.5f;
		
		float middleX = MiddleXInsideTeamArea(averageTeamXOffset) - GetCurrentTeamXOffset();
		
		// Tap rotation is off in pacifist mode and allowed at most once every 0.6 s.
		if(!LevelManager.GetInstance().modeController.Pacifist && 
		   lastTouchTime + 0.6f < Time.time && GetTouchToSpin()) {
			lastTouchTime = Time.time;
			ChangeTeamPositionByInput();
		}
		
		if(curDirection == 0) {
			teamVelocity = 0;
			
			// On the frame walking stops, teamX snaps to the real team centre plus a small lead:
			// with _velTeam 2 facing right, the lead is 0.28.
			if(_lastInput != 0) {
				teamX = middleX + _velTeam * lastLookingDirection * 0.14f;
			}
		} else {
			
			// On a turn, teamX first snaps back to the team centre so the anchor does not stay far
			// ahead in the old direction.
			if(lastLookingDirection != curDirection) {
				teamX = middleX;
			}

			lookingDirection = lastLookingDirection = curDirection;
			moveCounter = Time.time + moveCounterDelay;
			// For example, deltaTime 0.02 with _velTeam 2 gives a step of 0.048 units in the input
			// direction.
			teamX += dt * curDirection;
		}
		
		_lastInput = curDirection;
		teamX = Mathf.Clamp(teamX, 
			LevelManager.GetInstance().modeController.MinCharacterX,
			LevelManager.GetInstance().modeController.MaxCharacterX);
	}
	
	/// <summary>
	/// Walking can be blocked on its own while rotation and tap input still work.
	/// </summary>
	private float GetWalkInput() {
		if (walkingBlocked)
			return 0;
		return GetSidewaysInput();
	}
	
	/// <summary>
	/// Returns 0 while the game is paused, a popup is open or the level is not running. Otherwise
	/// it reads the last touch not acting on a button.
	/// </summary>
	private float GetSidewaysInput()
	{
		if(Time.timeScale == 0 || PopupManager.Instance.IsAnyPopupOpen() || LevelManager.GetInstance().state != IngameState.RUNNING) {
			return 0;
		}
		
		TouchInfo lastNonActingInfo = InputInfo.Instance.GetLastNonActingTouch;
	
		if(IsTouchingLeft(lastNonActingInfo)) {
			return -1;
		} else if(IsTouchingRight(lastNonActingInfo)) {
			return 1;
		}

		return 0;
	}
	
	// refactoring touch detection to avoid havok
	private bool IsTouchingLeft(TouchInfo touch) {

		Vector2 limits = _defaultInputLimits;
		if (LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle) {
			limits = _homeCastleInputLimits;			
		}		
		
		return touch != null 
			&& touch.evt != POINTER_INFO.INPUT_EVENT.BEGAN 
			&& touch.touchPosition.x < Screen.width * limits.x;
	}
	
	// refactoring touch detection to avoid havok
	private bool IsTouchingRight(TouchInfo touch) {

		Vector2 limits = _defaultInputLimits;		
		if (LevelManager.GetInstance().modeDescriptor.mode == IngameMode.HomeCastle) {
			limits = _homeCastleInputLimits;			
		}		
		
		return touch != null 
			&& touch.evt != POINTER_INFO.INPUT_EVENT.BEGAN
			&& touch.touchPosition.x > Screen.width * limits.y;		
	}
	
	private bool GetTouchToSpin() {
		if (_clickOnTeamMode) return GetTouchOnTeam();
		return GetTouchOnHero();
	}
	
	/// <summary>
	/// Works in two phases. A BEGAN touch on a hero's model latches that hero and marks the touch
	/// as acting. A later tap event on the same hero returns true and clears the latch. Losing the
	/// touch on the latched hero clears it without a result.
	/// </summary>
	private bool GetTouchOnHero() {
		
		if(movementBlocked)
		{
			return	false;
		}

		foreach(Hero hero in GetAliveMembers())
		{
			
			if(hero == null || (_touchedHero != null && _touchedHero != hero))
			{
				continue;
			}
			TouchInfo touch = InputInfo.Instance.TouchForObject(Camera.main, hero.modelContainer.gameObject);
			
			if (touch != null)
			{
				if (_touchedHero == null && touch.evt == POINTER_INFO.INPUT_EVENT.BEGAN)
				{
					_touchedHero = hero;
					touch.buttonActing = true;
					break;
				}
				else if (_touchedHero != null && touch.IsTapEvent)
				{
					_touchedHero = null;
					return true; 
				}
			}
			else if (_touchedHero != null)
			{
				_touchedHero = null;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// The rectangle starts at the team middle and grows around each alive hero by the padding, its
	/// top using the hero's height. For example, heroes at x 3 and 4 give the edges 2.76 and 4.24
	/// before the centre offset is applied. It is true only for a BEGAN touch inside the rectangle
	/// in world space.
	/// </summary>
	private bool GetTouchOnTeam()
	{
		if(movementBlocked)
		{
			return	false;
		}

		float leftX = TeamMiddleX();
		float bottomY = LevelManager.GetInstance().terrain.GetYAtX(leftX);
		float rightX = TeamMiddleX();
		float topY = LevelManager.GetInstance().terrain.GetYAtX(rightX);

		foreach(Hero hero in GetAliveMembers())
		{
			leftX = Mathf.Min(leftX, hero.X - _clickableAreaPlusSize.x);
			rightX = Mathf.Max(rightX, hero.X + _clickableAreaPlusSize.x);
			bottomY = Mathf.Min(bottomY, hero.transform.position.y - _clickableAreaPlusSize.y);
			topY = Mathf.Max(topY, hero.transform.position.y + hero.height + _clickableAreaPlusSize.y);
		}
		_teamClickableArea.Set(leftX, bottomY, rightX - leftX, topY - bottomY);
		_teamClickableArea.center = _teamClickableArea.center + _clickableAreaCenterOffset;
		
		TouchInfo info = InputInfo.Instance.GetLastNonActingTouch;
		
		return	(info != null) && 
				   (info.evt == POINTER_INFO.INPUT_EVENT.BEGAN) &&
				   (_teamClickableArea.Contains(info.TouchToWorldPosition));
	}
	
	/// <summary>
	/// Records the hero at the root of the first raycast hit when the pointer is pressed. It
	/// returns false every time; the result is the _selected value it leaves behind.
	/// </summary>
	private bool GetDragOnHero()
	{
		if(movementBlocked)
		{
			return	false;
		}
		
		if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)) {
			Vector3 screenPos = Input.GetMouseButtonDown(0) ? 
				Input.mousePosition : new Vector3(Input.touches[0].position.x, Input.touches[0].position.y);
			
			Ray cameraRay = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit[] hits = Physics.RaycastAll(cameraRay);
			
			if(hits != null && hits.Length > 0 && hits[0].collider.gameObject != null) {
				Hero hero = Hierarchy.GetRoot(hits[0].collider.gameObject.transform).gameObject.GetComponent<Hero>();
				
				if(hero != null) {
					_selected = hero;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// When rotation is allowed, it spawns the rotate feedback, rotates, and only then raises
	/// EventPlayerRotatedTeam.
	/// </summary>
	private void ChangeTeamPositionByInput()
	{
		if(!rotationBlocked)
		{
            RotateTeamFeedback rotateFeedback = Instantiate (PrefabBank.Instance.rotateTeamFeedback) as RotateTeamFeedback;
            rotateFeedback.Init(this);

            if (teamSimpleRotate)
            {
                ChangeTeamPosition(-1);
            }
            else
            {
                ChangeTeamPosition((int)Mathf.Sign(-CurrentDirection));
            }
			if(null != EventPlayerRotatedTeam)
				EventPlayerRotatedTeam();
		}
	}
	
	/// <summary>
	/// Adds the rotation to the member's teamList index, modulo teamCount. For example, index 1
	/// with rotation 2 in a team of 3 gives 0. It returns -1 when no member has the type.
	/// </summary>
	public int CurrentTeamMemberIndex(CharType type)
	{
		int index = Array.FindIndex(teamList, delegate(Hero member) { return member != null && member.CharType == type; });

		if(index < 0) {
			return -1;
		}
		
		index += currentOrderIndex;
		index = index < 0 ? teamCount - 1 : index;
		
		return index % teamCount;
	}
	
	/// <summary>
	/// Wraps the rotation, so -1 from 0 becomes teamCount - 1. For each member, relativeIndex =
	/// (base slot + rotation) % teamCount picks a row. In a team of four, base slots 2 and 3 shift
	/// by +1 and -1 modulo 4. Otherwise relative 2 uses row 3. For example, three members with
	/// rotation 1 get relative {1, 2, 0}, which picks rows {1, 3, 0}.
	/// </summary>
	public void ChangeTeamPosition(int direction)
	{
		// With no members there is nothing to place, and the modulo below would divide by zero.
		if(teamCount == 0) {
			return;
		}
		
		currentOrderIndex = currentOrderIndex + direction;
		currentOrderIndex = currentOrderIndex < 0 ? teamCount - 1 : currentOrderIndex;
		currentOrderIndex %= teamCount;
		
		currentTeamPosition = new Vector2[teamCount];
		
		for(int i = 0; i < teamCount; i++) {
			int relativeIndex = ((currentTeamOrder[i] + currentOrderIndex) % teamCount);

			if(teamCount == 4) {
				if(currentTeamOrder[i] == 2) {
					relativeIndex = relativeIndex == 3 ? 0 : relativeIndex+1;
				} else if(currentTeamOrder[i] == 3) {
					relativeIndex = relativeIndex == 0 ? 3 : relativeIndex-1;
				}
				
				currentTeamPosition[i] = TeamPosition[relativeIndex];
			}
			else
			{
				currentTeamPosition[i] = TeamPosition[(relativeIndex == 2 ? 3 : relativeIndex)];
			}
		}
	}
	
	/// <summary>
	/// Bakes the current rotation into the base order and adds the next slot at the end. For
	/// example, teamCount 2 with rotation 1 gives {1, 0, 2} and resets the rotation to 0. The new
	/// length is teamCount + 1, which matches the count after the caller's increment or before
	/// AdjustTeam's decrement.
	/// </summary>
	protected void ChangeTeamOrder() {
		var length = teamCount + 1;
		int[] newArray = new int[length];
		for(int i = 0; i < teamCount; i++) {
			newArray[i] = (i + currentOrderIndex) % teamCount;
		}
		newArray[teamCount] = teamCount;
		currentTeamOrder = newArray;
		currentOrderIndex = 0;
	}
	
	//Movement
	public bool IsMoving {
		get {
			return Time.time < moveCounter;	
		}
	}

	/// <summary>
	/// Raising HoldPosition to priority 100 and re-sorting the mind makes holding win over other
	/// behaviours, and debuffs are cleared. Each alive member needs a HoldPosition component.
	/// </summary>
	public void BlockMovement() {
		movementBlocked = true;
		foreach (Hero hero in GetAliveMembers()) {
			HoldPosition holdPosition = hero.GetComponent<HoldPosition>();
			holdPosition.Priority = 100;
			hero.mind.SortBehaves();
			hero.RemoveDebuffs();
		}
	}
	
	public void InvisibleToEnemy() {
		
		foreach (Hero hero in GetAliveMembers()) {
			hero.gameObject.layer = 12;
		}
	}
	
	/// <summary>
	/// Puts HoldPosition back to priority 1 and re-sorts. Debuffs removed by BlockMovement are not
	/// restored.
	/// </summary>
	public void UnblockMovement() {
		movementBlocked = false;
		foreach (Hero hero in GetAliveMembers()) {
			HoldPosition holdPosition = hero.GetComponent<HoldPosition>();
			holdPosition.Priority = 1;
			hero.mind.SortBehaves();
		}
	}

	public void BlockInput()
	{
		inputBlocked = true;
	}
	
	public void UnblockInput()
	{
		inputBlocked = false;
	}

	/// <summary>
	/// The target is first shifted by -0.5, then each alive member gets a priority-100 MoveTo with
	/// a spacing factor that counts down 2, 1, 0, ... For example, posX 10 with spacing 1 sends
	/// members to 11.5, 10.5 and 9.5.
	/// </summary>
	public void MoveTo(float posX, float initialDistanceBetweenHeroes = 0f, bool autoDestroy = false) {
		int i = 2; 
		posX-=0.5f;
		foreach (Hero hero in GetAliveMembers()) {
			float distance = initialDistanceBetweenHeroes*i;
			ActionStep moveToStep = hero.gameObject.AddComponent<MoveTo>().Create(100, hero);
			hero.gameObject.GetComponent<MoveTo>().Init(posX + distance, autoDestroy, distance);
			hero.mind.AddActionStep(moveToStep);
			hero.mind.SortBehaves();
			i--;
		}
	}
	
	/// <summary>
	/// Asks each alive member's mind to destroy its MoveTo behaviour.
	/// </summary>
	public void CancelMoveTo() {
		foreach (Hero hero in GetAliveMembers()) {
			ActionStep runAwayStep = hero.GetComponent<MoveTo>();
			hero.mind.DestroyBehaviour(runAwayStep);
		}
	}

	/// <summary>
	/// Blocks movement for the given time, then clears movementBlocked whatever set it, and snaps
	/// teamX to a surviving member of c, preferring index 1. For HeroesNumber outside 1 to 3, teamX
	/// is left as is.
	/// </summary>
	public IEnumerator ApplyKnockBack(float time) {
		movementBlocked = true;
		yield return new WaitForSeconds(time);
		movementBlocked = false;
		switch(HeroesNumber) {
		case 2:
			if(c[1] != null) {
				teamX = c[1].X;
			} else if(c[0] != null) {
				teamX = c[0].X;
			} else {
				Debug.Log("The team is dead!");
			}
			break;
		case 3:
			if(c[1] != null) {
				teamX = c[1].X;
			} else if(c[2] != null) {
				teamX = c[2].X;
			} else if(c[0] != null) {
				teamX = c[0].X;
			} else {
				Debug.Log("The team is dead!");
			}
			break;
		case 1:
			if(c[0] != null) {
				teamX = c[0].X;
			} else {
				Debug.Log("The team is dead!");
			}
			break;
		}
	}

	/// <summary>
	/// The span of one unit to each side of teamX.
	/// </summary>
	public Vector2 GetRangeToMovimentation {
		get {
			return	new Vector2(teamX - 1, teamX + 1);
		}
	}

	/// <summary>
	/// Gives [X - reach, X + reach] with reach = attackDistance * scale for the first teamList
	/// member of that type, or the zero vector when there is none.
	/// </summary>
	public Vector2 CheckAttackRange(CharType type, float scale = 1f) {
		Hero h = GetHero(type);
		
		if(h != null) {
			return new Vector2(h.X - h.status.currentStats.attackDistance * scale, h.X + h.status.currentStats.attackDistance * scale);
			
		}
		return Vector2.zero;
	}

	/// <summary>
	/// Joins the ranges of all alive non-healers, using the zero vector as "no range yet". For
	/// example, a member at 2 with reach 1 and one at 5 with reach 0.5 give (1, 5.5).
	/// </summary>
	public Vector2 GetTeamAttackRange(float scale = 1f) {
		Vector2 ret = Vector2.zero;
		foreach(Hero h in GetAliveMembers()) {
			if(h.CharType == CharType.Healer) { //Healer dont attack
				continue;
			}
			
			Vector2 point = new Vector2(h.X - h.status.currentStats.attackDistance * scale, h.X + h.status.currentStats.attackDistance * scale);
			if(ret.magnitude == 0) {
				ret = point;
			} else {
				ret = new Vector2(Mathf.Min(ret.x,point.x), Mathf.Max(ret.y,point.y));
			}
		}
		
		return ret;
	}


	/// <summary>
	/// The midpoint of the lowest and highest X among alive members that are not mind-controlled.
	/// For example, 2, 3 and 6 give 4, and no such member gives 0.
	/// </summary>
	public float TeamMiddleX() {
		
		Vector2 ret = Vector2.zero;
		foreach(Hero h in GetAliveMembers()) {
			if(h.HasBuff(EffectType.MindControl)) {
				continue;
			}
			
			if(ret.magnitude == 0) {
				ret = new Vector2(h.X,h.X);
			} else {
				ret = new Vector2(Mathf.Min(ret.x,h.X), Mathf.Max(ret.y,h.X));
			}
		}
		
		return Mathf.Lerp(ret.x,ret.y,0.5f);
	}

	/// <summary>
	/// Like TeamMiddleX, but it also skips stunned members and those farther than offset from the
	/// anchor, and falls back to X. For example, X 5 with offset 2.5 and members at 4, 6 and 9
	/// gives 5.
	/// </summary>
	public float MiddleXInsideTeamArea(float offset) {
		Vector2 ret = Vector2.zero;
		foreach (Hero h in GetAliveMembers())
		{
			if(	h.HasBuff(EffectType.MindControl) || 
				h.HasBuff(EffectType.Stun) ||
				h.X < this.X-offset ||
				h.X > this.X+offset)
			{
				continue;
			}
		
			if (ret.magnitude == 0)
			{
				ret = new Vector2(h.X,h.X);
			}
			else
			{
				ret = new Vector2(Mathf.Min(ret.x,h.X), Mathf.Max(ret.y,h.X));
			}
		}
		
		if (ret.magnitude == 0)
		{
			return X;
		}
		
		return Mathf.Lerp(ret.x,ret.y,0.5f);
	}
	
	/// <summary>
	/// The midpoint of the formation x offsets for as many entries as there are alive members, with
	/// 0 as a starting bound. For example, offsets 0.4, 0 and -0.7 give -0.15. With one member or
	/// none it is 0.
	/// </summary>
	private float GetCurrentTeamXOffset() {
		Vector2 ret = Vector2.zero;
		int aliveHeroes = GetAliveMembers().Count;
		for (int i = 0; i < aliveHeroes && aliveHeroes > 1; i ++)
		{
			ret = new Vector2(Mathf.Min(ret.x, currentTeamPosition[i].x),
			                  Mathf.Max(ret.y, currentTeamPosition[i].x));
		}
		return Mathf.Lerp(ret.x, ret.y, 0.5f);
	}

	/// <summary>
	/// Pushes teamX with a speed that falls linearly from full to zero over the time, so the total
	/// shift is about range * time / 2. For example, range 4 and time 0.5 move about 1 unit. Input
	/// is skipped while it runs.
	/// </summary>
	public IEnumerator ApplyKnockBack(float range, float direction, float time) {
		_isKnockBacking = true;
		float t = 0;
		while(t <= time) {
			float scale = Mathf.InverseLerp(time, 0f, t);
			t+= Time.deltaTime;
			teamX += range*direction*Time.deltaTime * scale;
			yield return null;
		}
		_isKnockBacking = false;
	}

	public bool IsKnockBacking {
		get { return _isKnockBacking; }
	}

	/// <summary>
	/// The alive count is passed as the index, which here only affects the object's name. The new
	/// hero fills the first empty teamList slot. In c it replaces, and destroys, a member of the
	/// same type, or else takes the first empty entry. CreateTeamMember has already raised
	/// teamCount before the ceremony offsets overwrite the formation.
	/// </summary>
	public void Resurect(CharType hero) {
		ressurectCount++;
		Hero resurectedHero = CreateTeamMember(CacheTeamInfo.GetCharInformationForHero(hero), 
		                                       GetAliveMembers().Count);
		resurectedHero.InvisibleToEnemy = true;
		int index = Array.FindIndex(teamList, delegate(Hero member) { return member == null; });
		if(index >= 0) {
			teamList[index] = resurectedHero;
		} 
		
		index = Array.FindIndex(c, delegate (Hero member) { return member != null && member.CharType == hero; });
		if(index >= 0) {
			Destroy(c[index].gameObject);
			c[index] = resurectedHero;
		} else {
			index = Array.FindIndex(c, delegate(Hero member) {return member == null; });
			if(index >= 0) {
				c[index] = resurectedHero;
			}
		}
		
		for(int i = 0; i < currentTeamPosition.Length; i++) {
			currentTeamPosition[i] = new Vector2(ceremonyTeamPosition[i].x, ceremonyTeamPosition[i].y);
		}
	}

	/// <summary>
	/// Called once per death, so teamCount drops by one. Dead slots are nulled, the mercenary's
	/// life is saved before its reference is dropped, and the order and formation are rebuilt for
	/// the smaller count.
	/// </summary>
	public void AdjustTeam() {
		teamCount--;

		for(int i = 0; i < teamList.Length; i++) {
			if(teamList[i] != null && teamList[i].IsDead()) {
				teamList[i] = null;
			}
		}
		
		if(mercenary != null && mercenary.IsDead()) {
			UpdateMercenaryLife();
			mercenary = null;
		}
		
		ChangeTeamOrder();
		ChangeTeamPosition(0);
		
		short countNull = 0;
		
		for(int i = 0; i < HeroesNumber; i++) 
		{
			if(teamList[i] == null)
				countNull++;
		}

		// When every slot is empty, the level is notified (not for AI teams), the team object is
		// deactivated and the radar flushed.
		if(countNull == HeroesNumber) {
			if (!(this is AITeamController))
				LevelManager.GetInstance().NotifyTeamDeath();
			gameObject.SetActiveRecursively(false);
			radar.Flush();
			return;
		}
		
		// Moves a survivor into slot 1, from slot 0 or else from slot 2, so the camera can follow
		// slot 1.
		if(HeroesNumber > 1 && teamList[1] == null) {
			if(teamList[0] != null) {
				teamList[1] = teamList[0];
				teamList[0] = null;
			} else {
				teamList[1] = teamList[2];
				teamList[2] = null;
			}
		}
		
		if(cam != null) {
			cam.target = CameraTarget;
		}
		
		
		UpdateMercenaryLife();

	}
	
	/// <summary>
	/// Copies the live mercenary's life only after the mercenary has been called.
	/// </summary>
	public void UpdateMercenaryLife()
	{
		if (mercenary != null && mercenaryCalled)
		{
			mercenaryLifePercentage = mercenary.status.LifePercentageMax;
		}
	}
	
	/// <summary>
	/// True when every slot is empty or dead; an empty teamList also counts as dead. The mercenary
	/// is not considered.
	/// </summary>
	public bool IsDead {
		get {
			foreach(Hero h in teamList) {
				if(h != null && !h.IsDead()) {
					return false;
				}
			}	
			return true;
		}
	}

	public float GetTeamTotalMaxLife() {
		float result = 0f;
		foreach (Hero hero in GetAliveMembers()) {
			result += hero.GetMaxLife ();
		}
		return result;
	}

	public float GetTeamTotalLife() {
		float result = 0f;
		foreach (Hero hero in GetAliveMembers()) {
			result += hero.GetCurrentLife ();
		}
		return result;
	}

	public float GetTeamDamageTakenLastSeconds(float seconds) {
		float result = 0f;
		foreach (Hero hero in GetAliveMembers()) {
			result += hero.GetMemory().DamageTakenLastSeconds(seconds);
		}
		return result;
	}

	/// <summary>
	/// Blinds the radar, then stuns each alive member and gives it a priority-1000 RunAway in the
	/// given direction. The pet runs the same way.
	/// </summary>
	public void MoveOutOfScreen(WalkDirection direction) {
		radar.IsBlind = true;
		List<Hero> aliveMembers = GetAliveMembers();
		
		foreach (Hero hero in aliveMembers) {
			AddRunAway(hero, direction);
		}
		
		if (mercenary != null) {
			AddRunAway(mercenary, direction);
		}
		
		if(pet!=null) {
			pet.RunAway(direction);
		}
	}

	/// <summary>
	/// The new RunAway component is given its direction before it is added to the mind, and the
	/// mind is re-sorted so the run starts.
	/// </summary>
	private void AddRunAway(CharController charController, WalkDirection walkDirection) {
		charController.Stun();
		ActionStep runAwayStep = charController.gameObject.AddComponent<RunAway>().Create(1000, charController);
		charController.gameObject.GetComponent<RunAway>().SetDirection(walkDirection);
		charController.mind.AddActionStep(runAwayStep);
		
		charController.mind.SortBehaves();
	}


	/// <summary>
	/// The default of float.MaxValue keeps the stun until RemoveAllStun lifts it.
	/// </summary>
	public void StunAll(float seconds = float.MaxValue)
	{
		foreach(CharController h in GetAliveMembers())
		{
			h.Stun(seconds);
		}
	}
	
	public void RemoveAllStun()
	{
		foreach(CharController h in GetAliveMembers())
		{
			h.RemoveStun();
		}
	}

	/// <summary>
	/// Also zeroes lookingDirection so TeamVelocity reads 0 at once.
	/// </summary>
	public void BlockAllMovement(float seconds = float.MaxValue)
	{
        movementBlocked = true;
        lookingDirection = 0;
        StunAll(seconds);
	}
	
	public void UnblockAllMovement()
	{
        RemoveAllStun();
        movementBlocked = false;
	}
	
	public void BlockRotation()
	{
		rotationBlocked = true;
	}
	
	public void UnblockRotation()
	{
	    rotationBlocked = false;
	}

	public void BlockWalking()
	{
		walkingBlocked = true;
	}
	
	public void UnblockWalking()
	{
		walkingBlocked = false;
	}
	
	/// <summary>
	/// Switches to the ceremony offsets, faces right and pins IsMoving to true. It then walks teamX
	/// toward the camera's x at MaxVelocity until within 0.1, and only then disables input. It
	/// needs cam to be set.
	/// </summary>
	public IEnumerator DoXPCeremonyFormation() {
		_xpCeremony = true;
		for(int i = 0; i < currentTeamPosition.Length; i++) {
			currentTeamPosition[i] = new Vector2(ceremonyTeamPosition[i].x, 
				ceremonyTeamPosition[i].y);
		}
		lookingDirection = lastLookingDirection = 1;
		moveCounter = float.MaxValue;
		
		float destiny = cam.transform.position.x;
		float dir = Mathf.Sign(destiny - X);
		
		while (Distance.X(destiny, X) > 0.1f) {
			teamX += MaxVelocity * Time.deltaTime * dir;
			yield return null;
		}
		
		InputInfo.Instance.EnableInput = false;
	}
	
	
	/// <summary>
	/// Walks teamX toward destiny at MaxVelocity times the multiplier. When the next step would
	/// overshoot it lands exactly on destiny. For example, 0.15 left with a step of 0.2 snaps to
	/// the end.
	/// </summary>
	public IEnumerator MoveToPosition(float destiny, float speedMultiplier = 1f) {
		while (Distance.X(destiny, teamX) > 0.1f) {
			float targetVectorX = (destiny - teamX);
			float dir = Mathf.Sign(targetVectorX);
			
			float step = MaxVelocity * speedMultiplier * Time.deltaTime * dir;
			
			if (Mathf.Sign(targetVectorX - step) * dir < 0)
			{
				teamX = destiny;
				break;
			}	
			
			teamX += step;
			yield return null;
		}
	}
	
	/// <summary>
	/// Builds a new list on each call from the non-null, non-dead slots, with a living mercenary
	/// added last.
	/// </summary>
	public List<Hero> GetAliveMembers() {
		List<Hero> aliveMembers = new List<Hero>(Array.FindAll(teamList, delegate(Hero member) { return member != null && member != null && !member.IsDead(); }));
		if (mercenary != null && !mercenary.IsDead()) {
			aliveMembers.Add(mercenary);	
		}
		return aliveMembers;
	}

	/// <summary>
	/// Counts over the whole teamList, so empty slots count as dead.
	/// </summary>
	public int GetDeadMembersCount()
	{
		List<Hero> deadList = new List<Hero>(Array.FindAll(teamList,delegate(Hero member) { return member == null || member.IsDead(); }));
		
		return deadList.Count;
	}
	
	/// <summary>
	/// Healers in teamList are left out, while a living mercenary is added whatever its type.
	/// </summary>
	public List<Hero> GetAllDPS() {
		List<Hero> dpsMembers = new List<Hero>(Array.FindAll(teamList, delegate(Hero member) { return member != null && member != null && !member.IsDead() && !(member.charType == CharType.Healer); }));
		if (mercenary != null && !mercenary.IsDead()) {
			dpsMembers.Add(mercenary);	
		}
		return dpsMembers;
	}	

	/// <summary>
	/// Average level over all non-empty chars entries, living or dead.
	/// </summary>
	public float GetAverageLevel() {
		// For example, levels 3, null and 5 give (3 + 5) / 2 = 4.
		int total = 0;
		int filled = 0;
		for(int i = 0; i < teamInfo.chars.Length; i++) {
			if(teamInfo.chars[i] == null)
				continue;
			total += teamInfo.chars[i].level;
			filled++;
		}
		
		return (float)total/(filled);
	}

	/// <summary>
	/// Returns the hired id only after the mercenary has been called, otherwise null.
	/// </summary>
	public string GetMercenaryId() {
		if(teamInfo.HasMercenary() && mercenaryCalled)
		{
			return CacheMercenaries.GetHiredMercenaryId;
		}
		return null;
	}
	
	/// <summary>
	/// Refreshes the stored value from the live mercenary before returning it, and returns 0 when
	/// no mercenary was called.
	/// </summary>
	public virtual float GetMercenaryLife() {
		if(teamInfo.HasMercenary() && mercenaryCalled)
		{
			UpdateMercenaryLife();
			return mercenaryLifePercentage;
		}
		return 0;
	}
	
	/// <summary>
	/// Sums the alive members' max-life percentages and divides by 3. For example, 1.0 and 0.5 give
	/// 0.5.
	/// </summary>
	public float TeamMaxLifePercentage()
	{
		float lifePercentage = 0;
		foreach(CharController h in GetAliveMembers())
		{
			lifePercentage += h.GetMaxLifePercentage();
		}
		return	lifePercentage/3;
	}
	
	/// <summary>
	/// Returns one minus the mean life percentage of the alive members, so 0.8 and 0.6 give 0.3.
	/// </summary>
	public float TeamLifePercentage()
	{
		float lifePercentage = 0;
		List<Hero> aliveMembers = GetAliveMembers();
		foreach(CharController h in aliveMembers)
		{
			lifePercentage += h.GetLifePercentage();
		}
		return	1 - lifePercentage/aliveMembers.Count;
	}
	
	/// <summary>
	/// Draws the anchor, the midpoint of nearby members in gray, and in black the stop point
	/// UpdateInput would snap to. For each member it draws its real x in green and its target x in
	/// blue, and the clickable rectangle in white.
	/// </summary>
	protected virtual void OnDrawGizmos()
	{
		if(!debugGizmos)
		{
			return;
		}

		float averageTeamXOffset = LevelManager.GetInstance().modeDescriptor.mode == IngameMode.TutorialBattle ? 
			1.0f : 2.5f;

		float x = X;
		float y = LevelManager.GetInstance().terrain.GetYAtX(X);
		Gizmos.DrawWireSphere(new Vector3(x,y,0), 0.1f);
		
		Gizmos.color = Color.gray;
		x = MiddleXInsideTeamArea(averageTeamXOffset);
		y = LevelManager.GetInstance().terrain.GetYAtX(MiddleXInsideTeamArea(averageTeamXOffset));
		Gizmos.DrawWireSphere(new Vector3(x,y,0), 0.07f);
		
		Gizmos.color = Color.black;
		x = MiddleXInsideTeamArea(averageTeamXOffset) - GetCurrentTeamXOffset();
		y = LevelManager.GetInstance().terrain.GetYAtX(MiddleXInsideTeamArea(averageTeamXOffset));
		Gizmos.DrawWireSphere(new Vector3(x,y,0), 0.07f);
		
		
		
		for(var i = 0; i < teamList.Length; i++)
		{
			if(teamList[i] == null)
				continue;
			
			Gizmos.color = Color.green;
			
			Gizmos.DrawLine(new Vector3(teamList[i].X, y - 0.1f,0), new Vector3(teamList[i].X, y + 0.1f,0));

			Gizmos.color = Color.blue;
			Gizmos.DrawLine(new Vector3(GetMemberPosition(teamList[i]).x,y - 0.1f,0),new Vector3(GetMemberPosition(teamList[i]).x,y + 0.1f,0));
			
		}

		if (_clickOnTeamMode)
		{
			Gizmos.color = Color.white;
			Gizmos.DrawWireCube(_teamClickableArea.center, new Vector3(_teamClickableArea.width, _teamClickableArea.height, 0));
		}
	}
}
