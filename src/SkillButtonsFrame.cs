/*
 * Builds the row of skill buttons for a team: one for each living hero in order, then one for a
 * living mercenary. Each button is instantiated from PrefabBank and hung under the next free slot
 * transform. Buttons beyond the number of slots are not created. The frame also plays the slots'
 * in and out animations and keeps the mercenary button pointed at the team's current mercenary.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillButtonsFrame : MonoBehaviour
{
	public Transform[] slots;

	private List<SkillButton> _buttons;

	/// <summary>
	/// Counts every entry in teamInfo.chars, including null or dead ones that get no button.
	/// </summary>
	private int _heroCount;

	private SkillButton _mercenarySkillButton;

	/// <summary>
	/// Index into _buttons and slots. Dead heroes are skipped, so indexes close up: with three
	/// heroes, the middle one dead, the mercenary lands at 2.
	/// </summary>
	private int _mercenarySlot;

	private TeamController _team;

	/// <summary>
	/// Heroes are added before the mercenary, and all buttons exist before AttachSkillButtons
	/// places them.
	/// </summary>
	public void Init(TeamController team)
	{
		_team = team;
		TeamInformation teamInformation = _team.teamInfo;
		CharInformation[] chars = teamInformation.chars;
		_heroCount = chars.Length;
		_buttons = new List<SkillButton>();
		AddHeroButtons(chars);
		AddMercenaryButton(teamInformation);
		AttachSkillButtons();
	}

	private void AddHeroButtons(CharInformation[] charInfos)
	{
		for (int i = 0; i < _heroCount; i++)
		{
			if (charInfos[i] != null && !charInfos[i].dead)
			{
				// charsOrdered is read with the same index as chars.
				Hero hero = _team.charsOrdered[i];
				CreateAndAddSkillButton(hero, charInfos[i].charType, charInfos[i].skill);
			}
		}
	}

	private void AddMercenaryButton(TeamInformation teamInfo)
	{
		if (teamInfo.HasMercenary() && !teamInfo.mercenary.dead)
		{
			_mercenarySkillButton = CreateAndAddSkillButton(_team.mercenary, teamInfo.mercenary.charType, teamInfo.mercenary.skill);
			_mercenarySlot = _buttons.Count - 1;
		}
		else
		{
			_mercenarySkillButton = null;
		}
	}

	/// <summary>
	/// Returns null once every slot is taken.
	/// </summary>
	private SkillButton CreateAndAddSkillButton(Hero hero, CharType charType, SkillId skill)
	{
		if (_buttons.Count < slots.Length)
		{
			SkillButton skillButton = CreateSkillButton(_buttons.Count, hero, charType, skill);
			_buttons.Add(skillButton);
			return skillButton;
		}
		return null;
	}

	private SkillButton CreateSkillButton(int index, Hero hero, CharType charType, SkillId skill)
	{
		SkillButton skillButton = UnityEngine.Object.Instantiate(PrefabBank.Instance.skillButton) as SkillButton;
		skillButton.Setup(hero, charType, skill);
		return skillButton;
	}

	private void AttachSkillButtons()
	{
		for (int i = 0; i < _buttons.Count && i < slots.Length; i++)
		{
			// Resets the local position and scale so each button sits exactly on its slot.
			Hierarchy.Hang(slots[i], _buttons[i]);
			_buttons[i].transform.localPosition = Vector3.zero;
			_buttons[i].transform.localScale = Vector3.one;
		}
	}

	public void PlayInAnimation()
	{
		// Runs only for button indexes below the hero count whose button has a hero.
		for (int i = 0; i < _buttons.Count && i < _heroCount; i++)
		{
			if (_buttons[i].Hero != null)
			{
				slots[i].GetComponent<InOutAnimation>().PlayInAnimation(0f);
			}
		}
	}

	public void PlayOutAnimation()
	{
		for (int i = 0; i < _buttons.Count; i++)
		{
			slots[i].GetComponent<InOutAnimation>().PlayOutAnimation(0f);
			// Also clears each button's aiming feedback and disables it.
			slots[i].GetComponentInChildren<SkillButton>().RemoveFeedback();
		}
	}

	public void PlaySkillButtonInAnimation(int index)
	{
		slots[index].GetComponent<InOutAnimation>().PlayInAnimation(0f);
	}

	public void PlayMercenarySkillButtonInAnimation()
	{
		slots[_mercenarySlot].GetComponent<InOutAnimation>().PlayInAnimation(0f);
	}

	private void Update()
	{
		// Re-points the mercenary button every frame, so a replaced mercenary keeps a working
		// button.
		if (_mercenarySkillButton != null && _team.mercenary != null)
		{
			_mercenarySkillButton.SetHero(_team.mercenary);
		}
	}
}
