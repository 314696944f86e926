/*
 * Sets a SpriteText label to one randomly picked gameplay tip from a fixed list when the component
 * starts.
 */
using UnityEngine;

public class LoadingPhrase : MonoBehaviour {
	
	/// <summary>
	/// Holds the 49 tips. The array is static, so every LoadingPhrase shares it, and readonly only
	/// fixes the reference, not the elements. Adding a tip means appending a string literal; the
	/// trailing comma after the last entry adds no element.
	/// </summary>
	static readonly string[] phrases = {
		"Attacking from high ground deals additional damage.",
		"Each region has weaknesses and strengths. Try different heroes and gears!",
		"Invade others' castles to pillage their silver and stone! Have fun!",
		"Beware the Snowlanders, they are known for slowing down their prey.",
		"Mountain creatures have a lot of life to make up for their numbers.",
		"Although easily killed, monsters from the Plains hunt in large groups.",
		"The Warlock's attack ignores armor and drains life.",
		"The Wizard's attack bounces through enemies.",
		"The Birdknight's huge hammer damages all enemies within the swing area.",
		"The Healer's healing only recovers the yellow bar displayed after an attack.",
		"The Cannoneer's attack hurts all enemies inside the explosion radius.",
		"The Templar's skill can power-up any hero.",
		"While raiding the Forest, keep an eye open for the Boombarrel.",
		"The Wizard's skill is a great way to get out of dire situations.",
		"Whenever you can, craft new equipment. It's the best way to get stronger.",
		"Build a team that counters the enemy strategy.",
		"Always try to bombard castles to soften up defenses before an invasion.",
		"Leveling up your Weaponsmith will increase the chance of a rare weapon craft.",
		"Every rare craft has unique stats and magical effects.",
		"Honor is gained by successfully invading another player's castle.",
		"While in truce, complete quests to level up and earn an extra buck.",
		"Quests can grant you chests with enough loot to make you a king.",
		"There are five regions: Forests, Mountains, Snowlands, Blight and Plains.",
		"Your castle level is based on the level of your heroes and buildings.",
		"In an Escort quest, defend the wagon at all costs!",
		"The terrible weather forces the Snowlanders to wear heavy armor.",
		"Monsters from the Blight region are capable of draining heroes' life.",
		"A balanced team has a champion to shield, a hero to support and a butcher to kill.",
		"Many heroes are at your disposal. If one falls, let him rest and summon another.",
		"Bolster your castle's defenses at the Keep or it'll be an easy prey for raiders.",
		"Killing monsters might not be necessary to finish a quest. Focus on the objective.",
		"You still gain spoils if you don't destroy the gate when invading another castle.",
		"Spell effects are temporary. Knowing when to retreat is key to victory.",
		"Don't let monsters overwhelm your heroes.",
		"Get a partial invasion victory by either killing all heroes OR destroying the gate.",
		"Achieve a full invasion victory by killing all heroes AND destroying the gate.",
		"All melee heroes try to close the gap with nearby monsters to attack.",
		"When going for a Rescue keep in mind that the princess will slow down your team.",
		"Bring the princess back to the starting point to complete the Rescue quest.",
		"Keep an eye on the mini map at the bottom center of the screen for quest info.",
		"You can reload the catapult at your Keep.",
		"Visit the Warmaster to upgrade your castle's defenses.",
		"Build more floors and upgrade the Silvermint and Stonecutter.",
		"Remember to collect resources whenever possible.",
		"Build and upgrade the Warehouse to increase resource storage capacity.",
		"Monsters are getting restless. There is something inciting them.",
		"The  Warmaster is always trying to invent new gadgets to defend the castle.",
		"A mercenary is a powerful addition to your team.",
		"A pet is the perfect companion of a strong team.",
	};
	
	/// <summary>
	/// Must be assigned in the inspector before Start runs, because Start sets Text on it with no
	/// null check.
	/// </summary>
	public SpriteText _loadingPhraseLabel;

	// Use this for initialization
	void Start () {
		// The pick happens once per Start, so each loading screen instance draws its own tip; a
		// new tip requires the object to start again.
		_loadingPhraseLabel.Text = RandomExtended.Choice(phrases);
	}
}
