/*
 * Applies a buff once to every listed target when the apply flag is set. Each target gets its own
 * new Buff built from the public fields, and then the flag clears.
 */
using UnityEngine;

public class BuffApply : MonoBehaviour {

    public CharController[] targets;
    public float duration;
    public EffectType buffType = EffectType.ArmorPierce;
    public float numericVariable;
    public float tick = -1f;
    
    public bool apply;
	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(apply)
        {
            foreach (CharController victim in targets)
            {
                victim.AddBuffToMyself(new Buff(duration, buffType, numericVariable, tick));
            }
            apply = false;
        }
    }
}
