using UnityEngine;

/// Used to inform the type of army the player is using
/// Only a preset of team configuration are available. First digit represents
/// the ammount of heroes in team, second represents melee, third ranged
public enum TeamConfiguration {
	///H=Hero M=Melee R=Ranged
	
	HMM			= 21,
	/// <summary>
	/// Digits read from the right: ones = heroes, tens = melee, hundreds = ranged; e.g. HRR = 201
	/// is 1 hero and 2 ranged.
	/// </summary>
	HRR		    = 201,
	HRM			= 111,
	MMM			= 30,
	MMR			= 120,
	RRM			= 210,
	RRR			= 300,
	/// <summary>
	/// With at most three units, each digit stays within 0 to 3, so every value is unique.
	/// </summary>
	HM			= 11,
	HR			= 101,
	MM			= 20,
	RR			= 200,
	MR		    = 110,
	H			= 1,
	M			= 10,
	R			= 100,
	/// <summary>
	/// Undefined is 0, so a default value means no team.
	/// </summary>
	Undefined	= 0
};
