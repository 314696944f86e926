using System;
using UnityEngine;
using Object=UnityEngine.Object;

public class ContentList : MonoBehaviour 
{
	public UIScrollList scrollList;
	public PageDots pageDots;
	public GameObject containerPrefab;
	
	public void Init(BaseContent[] contents){
		if(scrollList.Count > 0){
			scrollList.ClearList(false);
		}
		
		foreach(BaseContent content in contents){
			scrollList.AddItem(content.gameObject);
		}
		
		// Forces the list to lay out the new items this frame before repositioning them.
		scrollList.LateUpdate();
		scrollList.RepositionItems();
	}
	
	/// <summary>Add the passed in elements to the content list. 
	/// This method will group two contents in a single content unit and provide a pair for the UIScroll list to line up.</summary>
	public void InitWithContentContainer(BaseContent[] contents){
		//clears old list
		if(scrollList.Count > 0){
			scrollList.ClearList(false);
		}
		
		//create new container
		ContentContainer[] containers = new ContentContainer[Mathf.CeilToInt(contents.Length / 2f)];
		// index walks pairs: container i gets contents 2i and, if present, 2i+1; five contents
		// give three containers, the last holding one.
		for(int i = 0, index = 0; i < containers.Length; i++, index += 2){
			containers[i] = (Instantiate(containerPrefab) as GameObject).GetComponent<ContentContainer>();
			
			containers[i].AddContent(contents[index], 0);

			if(index + 1 < contents.Length)
			{
				containers[i].AddContent(contents[index + 1], 1);
			}
		}
		
		//add the list
		foreach(ContentContainer container in containers){
			scrollList.AddItem(container.gameObject);
		}
	}
	
	public void Clear(){
		scrollList.ClearList(true);
	}
	
	public void BlockInput(bool block){
		scrollList.controlIsEnabled = !block;
	}
	
	public void FocusContentAtIndex(int index){
		// Assumes every item has the first item's width; with a 600 viewable width and 200 wide
		// items, three columns fit.
		float numCols = scrollList.viewableArea.x / (scrollList.GetItem(0) as UIListItem).width;
		float numItemsWhichCanNotBeShown = (scrollList.Count - numCols);
		if(numItemsWhichCanNotBeShown > 0)
		{
			// Maps the index onto the 0 to 1 scroll range; with 10 items and 3 columns, index 7
			// reaches the end. Lists that fit entirely never scroll.
			scrollList.ScrollPosition = Mathf.Clamp01(index / numItemsWhichCanNotBeShown);
		}
	}
	
	public void FocusContentAtElement(BaseContent content){
		scrollList.ScrollToItem(content.GetComponent<UIListItem>(), 0);
	}
}
