/*
 * An action step whose Think and Act are delegates passed to Setup, which must run first. Log
 * returns the given name, so AILog groups entries by it.
 */
using UnityEngine;

public class GenericStep : ActionStep
{
	public delegate bool CurrentThink();

	public delegate void CurrentAct();

	public string _name;

	protected CurrentThink _think = null;

	protected CurrentAct _act = null;



	public override bool Think()
	{
		return _think();
	}

	public override void Act()
	{
		_act();
	}

	public GenericStep Setup(int priority, CharController controller, string name, CurrentThink think, CurrentAct act)
	{
		_think = think;
		_act = act;
		_name = name;
		return (GenericStep)Create(priority, controller);
	}

	public override string Log()
	{
		return _name;
	}

}
