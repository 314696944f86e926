/*
 * A server request that takes a hero type and an index; its execution coroutine ends immediately.
 */
using SchemaUtils;
using System.Collections;
using UnityEngine;

public class SetSkillSelectedForHeroRequest : ServerRequest
{
	public SetSkillSelectedForHeroRequest(CharType charType, int index)
	{
	}

	protected override IEnumerator ExecuteUsingServer(MonoBehaviour owner)
	{
		yield break;
	}
}
