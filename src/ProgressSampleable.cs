/*
 * Base for components that pose themselves for a progress value and for the finished state.
 */
using UnityEngine;

public abstract class ProgressSampleable : MonoBehaviour 
{
	public abstract void SampleAtProgress( float progress );
	
	public abstract void SampleAtEnd();
}
