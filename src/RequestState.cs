/*
 * Request states with implicit values: Ready (0), Executing, Successful and Failed (3).
 */
using UnityEngine;

public enum RequestState
{
	Ready,
	Executing,
	Successful,
	Failed
}
