using UnityEngine;

using Game.AI;

/// <summary>
/// Every timeTimeBetweenAttempts seconds, looks for the first eligible member whose primary skill
/// the assistant approves and that can be given a target.
/// </summary>
public class TeamUseSkillBehaviour : TeamActionStep
{
    private float _timeBetweenAttempts;
    private float _counter;

    private Hero _heroToAct;
    private Vector3 _targetPosition;
    private CharController _target;
    private float _suggestedX;
    private int _suggestedFormation;

	public TeamUseSkillBehaviour(int priority, float timeBetweenAttempts, AITeamController team) : base(priority, team) {
		_timeBetweenAttempts = timeBetweenAttempts;
		// The first attempt comes one interval after construction, not right away.
		_counter = Time.time + _timeBetweenAttempts;
		_targetPosition = Vector3.zero;
		_target = null;
	}

	public override bool Think ()
	{
        if (_counter < Time.time && _teamController.radar.HasEnemies) {
            // The timer resets before any member is checked, so a failed scan also waits a full
            // interval.
            _counter = Time.time + _timeBetweenAttempts;
            foreach (var h in _teamController.GetAliveMembers ()) {
                // Mercenaries and members that are mind controlled or silenced are never chosen.
                if (h.IsMercenary || h.HasBuff(EffectType.MindControl) || h.HasBuff(EffectType.Silence)) continue;

                if (CheckSkillForCharacter(h) == true) {
                    _heroToAct = h;
                    // CheckSkillForCharacter faz o trabaho de pedir uma escolha para o Assistant, retornando o valor dela com um int se eh possivel levar em conta ou nao
                    if (_teamController.GetSkillAssistant().TryToAssignTarget(h.GetPrimarySkill().GetType(), out _target, out _targetPosition, h) == true) {
                        // retornou true, colocamos o action como algo possivel de executar
                        return true;
                    }
                }
            }

            // retornou false, ninguem pode ser uma boa opcao
        }

		return false;
	}

	public override void Act ()
	{
        // This assumes Think returned true on this tick. _heroToAct is null before the first
        // success.
        _heroToAct.UseSkill(_targetPosition, _target);
	}

    public bool CheckSkillForCharacter(Hero h)
    {
        // This adds the previous formation suggestion to the previous x. The out call below
        // overwrites _suggestedX in any case.
        _suggestedX += _suggestedFormation;

        int dicisio;
        // The assistant's decision value acts as a percent chance: 70 means the skill is used in
        // 70 of 100 rolls. Values of 100 or more always pass, and 0 or less never pass.
        if (h.motionController.IsAnySkillReady() == true
            && this._teamController.GetSkillAssistant().TryEvaluatingSkill(h.GetPrimarySkill().GetType(), out dicisio, out _suggestedX, out _suggestedFormation, h) == true 
			&& Random.Range(0, 100) < dicisio) {
            // nesse momento o character recebe a chance de ser tratado sozinho. Primeiro ele checa se pode usar alguma skill, depois checa com o assistant se eh "sensato" o uso.
            // caso esteja tudo certo, retornamos true
            return true;
        }
        return false;
    }

}
