/*
 * Keyboard test for the pull skill animations. It sends messages to handlers on the same
 * GameObject: Q casts, W sends and pulls back after time seconds, E ends, and R runs the whole
 * sequence with pauses. With loop set, a new sequence starts whenever none is playing.
 */
using UnityEngine;
using System.Collections;

public class TestPullSkillAnimation : MonoBehaviour
{
    private float time;
    public bool loop;
    private bool playing = false;

	// Use this for initialization
	void Start ()
    {
        time = 0.51f;
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(Input.GetKeyDown(KeyCode.Q))
            SendMessage("SpecialCast");

        if (Input.GetKeyDown(KeyCode.W))
            StartCoroutine(ThereandBackAgain());
            
        if (Input.GetKeyDown(KeyCode.E))
            SendMessage("SpecialEnd");

        if (Input.GetKeyDown(KeyCode.R))
            StartCoroutine(All());
	
        // All sets playing before its first yield, and StartCoroutine runs it up to that yield at
        // once, so this loop starts one sequence and then exits.
        while (loop && !playing)
        {
            StartCoroutine(All());
        }
	}

    private IEnumerator ThereandBackAgain()
    {
        SendMessage("SpecialSending");
        yield return new WaitForSeconds(time);
        SendMessage("SpecialPullBack", time);
    }

    private IEnumerator All()
    {
        playing = true;

        yield return new WaitForSeconds(1f);
        SendMessage("SpecialCast");
        yield return new WaitForSeconds(1f);
        SendMessage("SpecialSending");
        yield return new WaitForSeconds(time);
        SendMessage("SpecialPullBack", time);
        yield return new WaitForSeconds(time);
        SendMessage("SpecialEnd");
        yield return new WaitForSeconds(1f);

        playing = false;
    }
}
