/*
 * Tracks hero training stored on the first armory entry of the home castle: it reads or reloads
 * that training record, starts one (creating it when absent) and completes one, clearing the slot
 * afterwards. Starting and completing each invoke their own listener delegate and report one unit
 * of TrainHero mission progress.
 */
using System;
using UnityEngine;
using static SchemaCharacter;
using SolveNix.Models;

public static class CacheTrainHeroInfo
{
	private static Action _startTrainingListeners = null;
	private static Action _completeTrainingListeners = null;

	public static TrainHeroInfo GetTrainHeroInfo()
	{
		UpgradeableWrapper<SchemaArmoryFloor> armory = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];
		
		return armory.current.training;
	}
	
	public static void ReloadTrainHeroInfo()
	{
		UpgradeableWrapper<SchemaArmoryFloor> armory = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];
		
		TrainHeroInfo tHero = armory.current.training;
		
		if(tHero != null)
			tHero.Reload();
	}
	
	public static void StartHeroTraining(string charId)
	{
		UpgradeableWrapper<SchemaArmoryFloor> armory = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];

		TrainHeroInfo tHero = armory.current.training;
		
		if(tHero == null)
		{
			tHero = new TrainHeroInfo();
		}
		
		tHero.Start(charId);
		
		// For a newly created record this store is what puts it in the armory; for an existing one
		// it reassigns the same reference.
		CacheHomeCastle.GetBuildingSpecificInfos().Armory[0].current.training = tHero;

		// A delegate field is null while no listener is registered, so it is checked before
		// invoking.
		if (_startTrainingListeners != null)
		{
			_startTrainingListeners.Invoke();
		}
		
		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.TrainHero);
	}
	
	public static void CompleteHeroTraining(string charId = null)
	{
		// Without an id, the stored record's own Complete does the work; with an id, the hero's
		// level is raised directly, e.g. level 4 becomes 5, with 0 passed as the third argument.
		if(charId == null)
		{
			UpgradeableWrapper<SchemaArmoryFloor> armory = CacheHomeCastle.GetBuildingSpecificInfos().Armory[0];
			
			TrainHeroInfo tHero = armory.current.training;
			
			tHero.Complete();
		}
		else
		{
			InternalCharInfo charInfo = CacheTeamInfo.GetCharInfoById(charId);
			
			CacheTeamInfo.SetCharLevel(charId, charInfo.level + 1, 0);
		}
		
		// Cleared in both branches, so the armory holds no training record after completion.
		CacheHomeCastle.GetBuildingSpecificInfos().Armory[0].current.training = null;

		if (_completeTrainingListeners != null)
		{
			_completeTrainingListeners.Invoke();
		}

		CacheMission.TryReportManagementProgress(1, MissionPlayer.Objectives.TrainHero);
	}

	// listeners methods
	public static void AddStartTrainingListener(Action listener)
	{
		// Delegates combine, so adding the same listener twice makes it run twice per event until
		// it is removed once for each add.
		_startTrainingListeners += listener;
	}

	public static void RemoveStartTrainingListener(Action listener)
	{
		_startTrainingListeners -= listener;
	}

	public static void AddCompleteTrainingListener(Action listener)
	{
		_completeTrainingListeners += listener;
	}

	public static void RemoveCompleteTrainingListener(Action listener)
	{
		_completeTrainingListeners -= listener;
	}
}
