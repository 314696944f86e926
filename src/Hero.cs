/*
 * Drives a hero character whose movement, radar and death handling depend on whether it belongs to
 * a team. InitHero sets flags, stats and starting life. InitializeActions then picks the collision
 * layer, radar and AI mind. Team members walk at the team's speed, stay near its centre and hand
 * their death over to the team. MindControl switches between the team's shared radar and the
 * hero's own secondRadar, adding or removing a TempFollowTarget step.
 */
using UnityEngine;
using System.Collections;

public class Hero : CharController{
	public CharType charType;
	public TeamController team;
	public SkillId skillId;

	private Radar secondRadar;						// For the Summoner, the secondRadar is used when this Hero is leading the team.

	public override CharType CharType {get{ return charType;}}

	public SchemaMercenary.SourceType MercenaryType {
		get;
		protected set;
	}

	public bool IsMercenary {
		get { return MercenaryType != SchemaMercenary.SourceType.None; }
	}

	public bool InvisibleToEnemy{
		get;
		set;
	}

	protected override void Awake(){
		base.Awake();
		MercenaryType = SchemaMercenary.SourceType.None;
	}

	public void InitHero(CharInformation charInformation) {
		InitHero(charInformation, null, false);
	}

	/// <summary>
	/// MercenaryType, CastShadow and skillId are set before Init. Starting life is set only for
	/// non-pacifists, with dead characters at 0 and flagged as ghosts, and antiGravity can only
	/// turn AntiGravity on.
	/// </summary>
	public virtual void InitHero(CharInformation charInformation, Pet pet, bool pacifist, SchemaMercenary.SourceType mercenaryType = SchemaMercenary.SourceType.None, bool antiGravity = false, bool castShadow = true) {
		InvisibleToEnemy = false;
		MercenaryType = mercenaryType;
		CastShadow = castShadow;
		skillId = charInformation.skill;
		Init(charInformation.GetCharStats(), charInformation.inventory, pet);
		ghost = charInformation.dead;		// A dead character is a ghost
		if (!pacifist) {
			if (charInformation.dead) {
				status.InitializeLifePercentage(0f);
			}
			else {
				status.InitializeLifePercentage(charInformation.lifePercentage);
			}
		}
		this._pacifist = pacifist;

		if(antiGravity) {
			AntiGravity = true;
		}
	}

	protected override void Update(){
		TestUpdate();
	}
	protected override void InitializeActions(){
		// InvisibleToEnemy overrides isEnemy when choosing the layer.
		if(!InvisibleToEnemy){
			if(!isEnemy){
				gameObject.layer = 8;
			}else{
				gameObject.layer = 10;
			}
		}else{
			gameObject.layer = 12;
		}

		// Team members share team.radar, so blinding a member below blinds that shared radar for
		// the whole team; secondRadar exists only for team members.
		if (team == null) {
			radar = new Radar(this, 0.3f);
		} else {
			radar = team.radar;
			secondRadar = new Radar(this, 0.3f);
		}

		if (InvisibleToEnemy || _pacifist) {
			radar.IsBlind = true;
		}

		// Summons and escorted characters get no mind.
		if( CharType != CharType.Summon && CharType != CharType.Escorted){
			mind = gameObject.AddComponent<HeroBehaviourAIBased>();
			(mind as HeroBehaviourAIBased).CreateBehaves();
		}
	}

	public override bool UseSkill(Vector3 targetPos, CharController target){
		// Falls back to a factor of 1 when no SkillEffectLayer exists.
		float slowdownFactor = SkillEffectLayer.Instance == null ? 1f : SkillEffectLayer.Instance.slowdownFactor;

		return motionController.UseSkillWithFade(targetPos, target, slowdownFactor, true);
	}

	protected override void HandleDeath() {
		// Team members are only deactivated so the team can adjust, summons fade out through
		// DisapearSummon, and all others use the base handling.
		if(team != null){
			gameObject.active = false;
			team.AdjustTeam();
		}
		else if(CharType == CharType.Summon){
			StartCoroutine(DisapearSummon());
		}
		else{
			base.HandleDeath();
		}
	}

	private IEnumerator DisapearSummon(){
		// Waits out the death animation, hides the summon and shows the summon effect, then
		// destroys the object 3 seconds later.
		yield return new WaitForSeconds(animationController.death.length);
		gameObject.SetActiveRecursively(false);
		modelContainer.NotifyWillBeDestroyed();
		VisualEffectsUtil.CreateVFXOnPosition(PrefabBank.Instance.particles.summonerSummonTarget, GetModelPosition(), 3, 1);
		Destroy(gameObject, 3);
	}

	public override void Spawn() {
		// A position of exactly Vector3.zero is treated as unplaced and replaced by a spot on the
		// team's terrain.
		if (team != null && transform.position == Vector3.zero) {
			transform.position = team.GetPositionOnTerrain();
		}
		base.Spawn();
	}

	public Skill GetPrimarySkill() {
		return motionController.HeroSkillController.skills[0];
	}

	public Targetable GetPrimarySkillLastTarget() {
		return motionController.HeroSkillController.skills[0].LastTarget;
	}

	public Vector3 GetPrimarySkillLastTargetPos() {
		return motionController.HeroSkillController.skills[0].LastTargetPos;
	}

	public override bool CanMoveTo(float x) {
		// Without a team any x is allowed; otherwise x must be under 1 unit from team.CenterX, as
		// Distance.X measures it.
		return team == null? true : Distance.X(x, team.CenterX) < 1;
	}

	public override float GetWalkSpeed() {
		return team != null? team.MaxVelocity : base.GetWalkSpeed();
	}

	public override bool IsMovementBlocked() {
		return team != null && team.movementBlocked;
	}

	public override bool IsMoving {
		get {
			// Team members also count as moving while the surrender bar shows.
			return base.IsMoving ||
			 	(IngameInterface.Instance != null && IngameInterface.Instance.ShowingSurrenderBar &&
			 	team != null && team is TeamController);
		}
	}

	public void SetTeam(TeamController team) {
		this.team = team;
	}

	public Vector2 GetMemberPosition() {
		if (team == null) {
			return Vector2.zero;
		}

		return team.GetMemberPosition(this);
	}

	public override void MindControl(bool active) {
		if (charType != CharType.Summon) {
			if (active) {
				radar = secondRadar;
				// This adds the PlayerFollowTarget Action that makes the Summoner follow the end trigger when he is leading the team.
				if( (this.GetComponent<PlayerFollowTarget>() == null) || (this.GetComponent<FollowTarget>() == null)){
					this.gameObject.AddComponent<TempFollowTarget>().Create((int)ActionType.FOLLOW_TARGET,this as CharController);
					this.mind.AddActionStep( this.GetComponent<TempFollowTarget>() );
				}
			}
			else {
				radar = team.radar;
				if(this.GetComponent<TempFollowTarget>() != null ){
					this.mind.DestroyBehaviour(this.GetComponent<TempFollowTarget>());
				}
			}
			mind.SortBehaves();
		}

		base.MindControl(active);
	}
}
