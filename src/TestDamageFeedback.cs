/*
 * Keyboard harness for damage feedback. In Update, key 1 takes a pooled jumping number and shows
 * 99 damage on target, as a critical hit while Shift is held. Key 2 spawns the static feedback
 * prefabs under this object, and key 3 spawns the movable ones under the last jumping number. Each
 * spawned prefab is scaled to FEEDBACK_SIZE and destroyed after LIFE_TIME seconds.
 */
using UnityEngine;

public class TestDamageFeedback : MonoBehaviour {
	
	public Transform target;
	public GameObject[] staticFeedbacks;
	public GameObject[] movableFeedbacks;
	public float LIFE_TIME = 1.0f;
	public float FEEDBACK_SIZE = 0.25f;
	private Transform currentJNTransform;
	
	// Update is called once per frame
	private void Update ()
	{	
		if(Input.GetKeyDown(KeyCode.Alpha1))
		{
			CreateJumpingNumber();
			JumpingNumber j = currentJNTransform.GetComponent<JumpingNumber>();
			if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			{
				j.SetupDamageCritical(99, target);
			}
			else
			{
				j.SetupDamage(99, target);	
			}
		}
		if(Input.GetKeyDown(KeyCode.Alpha2))
		{
			InstantiatePrefabs(staticFeedbacks);	
		}
		if(Input.GetKeyDown(KeyCode.Alpha3))
		{
			// Key 1 must have been pressed earlier, because currentJNTransform is only set by
			// CreateJumpingNumber.
			InstantiatePrefabs(movableFeedbacks, true);	
		}
	}
	
	private void CreateJumpingNumber()
	{
		currentJNTransform = ObjectPool.instance.Create("JumpingNumber", Vector3.zero).GetComponent<Transform>();
	}
	
	private void InstantiatePrefabs(GameObject[] feedbacks, bool jnParent = false)
	{
		if(feedbacks == null)	return;
		
		foreach(GameObject go in feedbacks)
		{
			GameObject f = (GameObject) Object.Instantiate(go);
			if(jnParent == false)
			{
				Hierarchy.ParentToAndResetLocals(f.transform, transform);
			}
			else
			{
				Hierarchy.ParentToAndResetLocals(f.transform, currentJNTransform);
			}
			f.transform.localScale = new Vector3(FEEDBACK_SIZE, FEEDBACK_SIZE, FEEDBACK_SIZE);
			
			Object.Destroy(f, LIFE_TIME);
		}
	}
}
