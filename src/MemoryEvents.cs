/*
 * Immutable event records stored in Memory. Each carries the time it happened and a single float
 * position. Subclasses add a skill target, dealt damage, or damage taken together with its
 * source's name and position. LogEvent prints the fields for debugging.
 */
using UnityEngine;

public class MemoryEvent
{
	public readonly float EventTime;
	public readonly float Position;

	public MemoryEvent(float EventTime, float Position)
	{
		this.EventTime = EventTime;
		this.Position = Position;
	}

	public virtual void LogEvent()
	{
		Debug.Log("EventTime: " + EventTime + " Position: " + Position);
	}
}

public class MemoryEventGeneric : MemoryEvent
{
	public readonly string Info;

	public MemoryEventGeneric(float EventTime, float Position, string Info) : base (EventTime, Position)
	{
		this.Info = Info;
	}

	public override void LogEvent()
	{
		Debug.Log("EventTime: " + EventTime + " Position: " + Position + " Info: " + Info);
	}
}

public class SkillEvent : MemoryEvent
{
	public readonly Vector3 TargetPosition;

	/// <summary>
	/// The base position is fixed at 0; the skill's location is kept only in TargetPosition.
	/// </summary>
	public SkillEvent(float EventTime, Vector3 Position) : base(EventTime, 0)
	{
		this.TargetPosition = Position;
	}
}

public class CombatEventAttack : MemoryEvent
{
	/// <summary>
	/// Has no LogEvent override, so the base version prints it without the damage.
	/// </summary>
	public readonly float Damage;

	public CombatEventAttack(float EventTime, float Position, float DamageDone) : base(EventTime, Position)
	{
		this.Damage = DamageDone;
	}
}

public class CombatEventDamage : MemoryEvent
{
	public readonly float OtherPosition;
	/// <summary>
	/// Memory keys its per-attacker totals and aggressor list by this name.
	/// </summary>
	public readonly string OtherName;
	public readonly float DamageTaken;

	public CombatEventDamage(float EventTime, float Position, float OtherPosition, string OtherName, float DamageTaken)
		: base(EventTime, Position)
	{
		this.OtherPosition = OtherPosition;
		this.DamageTaken = DamageTaken;
		this.OtherName = OtherName;
	}

	public override void LogEvent()
	{
		Debug.Log("EventTime: " + EventTime + " Position: " + Position + " OtherPosition: " + OtherPosition + " DamageTaken: " + DamageTaken + " OtherName: " + OtherName);
	}
}
