/*
 * Search panel that sends guild or player searches through GuildManager and lists the results
 * cached in CacheGuildInternal. Init must set the fill callback and search type before any search.
 * Results are not passed along: after a request succeeds, FillWithCachedContent reads only the
 * count from the matching cache, and the fill callback reads the rows. _firstTimeSearch chooses
 * between the suggestion heading and the normal heading, which OnEnable applies.
 */
using UnityEngine;
using System.Collections;

public class SearchList : MonoBehaviour
{
	public UITextField				_textField;
	public UIButton					_searchButton;
	public UIPoolScrollList			_scrollList;
	public GameObject				_activityIndicator;
	public SpriteText				_noResultsLabel;

	public GameObject				_contentPrefab;

	public GameObject				_suggestionLabel;
	public GameObject				_normalLabel;

	private SearchRequest.SearchType _searchType;
	/// <summary>
	/// True while a search or suggestions request is waiting; OnSearchClick ignores clicks during
	/// it.
	/// </summary>
	public bool IsProcessingRequest { get; protected set; }

	/// <summary>
	/// True while suggestions rather than search results are shown.
	/// </summary>
	private bool			_firstTimeSearch = true;

	/// <summary>
	/// Text of the last search sent. OnSearchClick sends nothing while the field still equals it.
	/// </summary>
	private string			_lastText = string.Empty;

	public void SetSearchWord(string word)
	{
		_lastText = word;
	}

	public string LastText
	{
		get{ return _lastText; }
	}

	private void Awake()
	{
		_scrollList._itemPrefab = _contentPrefab;
		
		_searchButton.scriptWithMethodToInvoke = this;
		_searchButton.methodToInvoke = "OnSearchClick";
		
		// Validation trims the text, so input of only spaces becomes empty and falls back to
		// suggestions.
		_textField.SetValidationDelegate(ValidationText);
		_textField.scriptWithMethodToInvoke = this;
		// The text field calls the same handler as the search button.
		_textField.methodToInvoke = "OnSearchClick";
   
		_activityIndicator.SetActiveRecursively(false);
		_noResultsLabel.gameObject.SetActiveRecursively(false);
	}

	private void Start()
	{
		_textField.Text = _lastText;
	}

	public void Init(System.Action<IUIListObject, int> eventFillData, SearchRequest.SearchType searchType)
	{
		_scrollList.EventFillData = eventFillData;
		_searchType = searchType;
	}

	public void FillWithCachedContent(bool isSuggested)
	{
		_firstTimeSearch = isSuggested;
		// Called directly to switch the heading to match isSuggested.
		OnEnable();
		
		int count = 0;		
		// Search type Search reads either the suggested or the searched guild cache, and Name
		// reads the player cache. Any other type leaves count at 0 and shows the no-results label.
		if(_searchType == SearchRequest.SearchType.Search)
		{
			if(isSuggested)
			{
				if(CacheGuildInternal.SuggestedGuildsResultCache != null)
				{
					count = CacheGuildInternal.SuggestedGuildsResultCache.Length;
				}
			}
			else
			{
				if(CacheGuildInternal.GuildSearchResultCache != null)
				{
					count = CacheGuildInternal.GuildSearchResultCache.Length;
				}
			}
		}
		else if(_searchType == SearchRequest.SearchType.Name)
		{
			if(CacheGuildInternal.PlayerSearchResultCache != null)
			{
				count = CacheGuildInternal.PlayerSearchResultCache.Length;
			}
		}
		
		// With no results the list is not reinitialized; SearchGuild clears it before its request.
		if(count > 0)
		{
			_noResultsLabel.gameObject.SetActiveRecursively(false);
			_scrollList.Init(count);
			_scrollList.RefreshListItems();
		}
		else
		{
			_noResultsLabel.gameObject.SetActiveRecursively(true);
		}
	}

	private string ValidationText(UITextField field, string text, ref int insertionPoint)
	{
		string newText = text.Trim();
		return newText;
	}

	private void OnSearchClick()
	{
		if(IsProcessingRequest)
		{
			return;
		}

		// An empty field returns to the cached suggestions without a request.
		if(_textField.Text.Length == 0)
		{
			_lastText = string.Empty;
			FillWithCachedContent(true);
		}
		else if(_lastText != _textField.Text)
		{
			// Repeating the last searched text sends nothing.
			StartCoroutine(SearchGuild(_textField.Text));
		}
	}

	private IEnumerator SearchGuild(string text)
	{
		// The first real search switches the heading from suggestion to normal.
		if(_firstTimeSearch)
		{
			_firstTimeSearch = false;			
			OnEnable();
		}

		_lastText = text;
		_scrollList.ClearList();
		_noResultsLabel.gameObject.SetActiveRecursively(false);
		
		_activityIndicator.SetActiveRecursively(true);
		_searchButton.controlIsEnabled = false;
		IsProcessingRequest = true;

		Coroutine<bool> failure = null;
		if(_searchType == SearchRequest.SearchType.Search)
		{
			failure = GuildManager.Instance.SearchGuild(text);
		}
		else if(_searchType == SearchRequest.SearchType.Name)
		{
			failure = GuildManager.Instance.SearchPlayer(text);
		}

		yield return failure.coroutine;
		
		// On failure the list stays cleared and no label is shown.
		if(failure.Value == false)
		{
			FillWithCachedContent(false);
		}
		
		// Runs whatever the outcome, unless the object is deactivated first, which stops the
		// coroutine; OnDisable then resets the busy state.
		_activityIndicator.SetActiveRecursively(false);
		_searchButton.controlIsEnabled = true;
		IsProcessingRequest = false;
	}

	private IEnumerator SuggestedGuilds()
	{
		_scrollList.ClearList();
		_noResultsLabel.gameObject.SetActiveRecursively(false);

		_activityIndicator.SetActiveRecursively(true);
		_searchButton.controlIsEnabled = false;
		IsProcessingRequest = true;

		Coroutine<bool> failure = GuildManager.Instance.SuggestedGuilds();

		yield return failure.coroutine;

		if(failure.Value == false)
		{
			FillWithCachedContent(true);
		}
		
		_activityIndicator.SetActiveRecursively(false);
		_searchButton.controlIsEnabled = true;
		IsProcessingRequest = false;
	}

	public void Show()
	{
		gameObject.SetActiveRecursively(true);
		_activityIndicator.SetActiveRecursively(false);
		_noResultsLabel.gameObject.SetActiveRecursively(false);

		// Suggestions appear only when the field is empty and matches _lastText. They are fetched
		// once and then reused from the cache.
		if((_searchType == SearchRequest.SearchType.Search) && 
		   string.IsNullOrEmpty(_textField.Text) &&
		   _lastText.Equals(_textField.Text))
		{
			if(CacheGuildInternal.SuggestedGuildsResultCache == null)
			{
				StartCoroutine(SuggestedGuilds());
			}
			else
			{
				FillWithCachedContent(true);
			}
		}
		else if(_lastText.Length > 0 && _scrollList.Count == 0)
		{
			// A previous search with no rows shows the no-results label again, since it was hidden
			// above.
			_noResultsLabel.gameObject.SetActiveRecursively(true);
		}
	}

	public void Hide()
	{
		gameObject.SetActiveRecursively(false);
	}

	void OnDisable()
	{
		// Deactivation stops a running search; clear the busy state so a search can run again.
		if(IsProcessingRequest)
		{
			IsProcessingRequest = false;
			_searchButton.controlIsEnabled = true;
			// Clearing _lastText lets the same text be searched again after the interrupted
			// request.
			_lastText = string.Empty;
		}
	}

	void OnEnable()
	{
		if(_suggestionLabel != null)
		{
			// The suggestion label shows while _firstTimeSearch is true, and the normal label's
			// meshes show otherwise.
			_suggestionLabel.renderer.enabled = _firstTimeSearch;
		}
		if(_normalLabel != null)
		{
			MeshRenderer [] meshRenderers = _normalLabel.GetComponentsInChildren<MeshRenderer>();
			foreach(MeshRenderer mr in meshRenderers)
			{
				mr.enabled = !_firstTimeSearch;
			}
		}
   }
}
