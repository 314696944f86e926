/*
 * Stacks up to two list contents in one scroll-list cell, with slot 0 above the centre and slot 1
 * below. Taps are routed to the first child whose collider bounds the pointer ray hits.
 */
using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class ContentContainer : BaseContent
{
	private BaseContent[] contents = new BaseContent[2];

	
	/// <summary>
	/// The index must be 0 or 1, because the array has two slots.
	/// </summary>
	public void AddContent(BaseContent content, int index){
		contents[index] = content;
		content.transform.parent = transform;
		// The offset is half the child's height, so a child 100 high sits at y = 50 in slot 0 and
		// at y = -50 in slot 1.
		content.transform.localPosition = new Vector3(0, content.GetComponent<UIListItem>().height * 0.5f * (index == 0 ? 1 : -1), 0.1f);
		
		// The container takes the width of each child it adds, so the last one added sets it.
		GetComponent<UIListItem>().width = content.GetComponent<UIListItem>().width;
	}
	
	public override void InputEvents (ref POINTER_INFO info)
	{
		if(info.evt == POINTER_INFO.INPUT_EVENT.TAP){
			for(int i = 0; i < contents.Length; i++){
				if(contents[i] != null){
					if(contents[i].GetComponent<Collider>().bounds.IntersectRay(info.ray)){
						contents[i].InputEvents(ref info);
						break;
					}
				}
			}
		}
		
		base.InputEvents (ref info);
	}
	
	protected override void ContentSelected(ref POINTER_INFO info){
		for(int i = 0; i < contents.Length; i++){
			if(contents[i] != null){
				if(contents[i].GetComponent<Collider>().bounds.IntersectRay(info.ray)){
					contents[i].GetComponent<UIListItem>().OnInput(ref info);
					break;
				}
			}
		}
	}
}
