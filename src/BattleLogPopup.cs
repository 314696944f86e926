/*
 * Shows the battle log in a single popup, created lazily through Instance. Init registers the
 * popup with PopupManager, unless a popup of this type is already registered, and starts SetList.
 * SetList waits on CacheAttackers and then adds one BattleLogCell per attacker. Awake starts the
 * in animation. ClosePopup plays the out animation, whose finish event destroys the object, and
 * OnDestroy clears the static instance and unregisters the popup.
 */
using System.Collections;
using UnityEngine;

public class BattleLogPopup : MonoBehaviour
{
	public UIScrollList _scrollList;
	public UIButton _closeButton;
	public SpriteText _emptyLabel;
	public InOutAnimation _inOutAnimation;
	public GameObject _activityIndicator;

	private static BattleLogPopup _instance = null;

	public static BattleLogPopup Instance
	{
		get
		{
			// Reading Instance creates the popup from the prefab whenever none exists.
			if (_instance == null)
			{
				_instance = Instantiate(MapPrefabBank.Instance.battleLogPopup) as BattleLogPopup;
			}
			return _instance;
		}
	}

	private void OnDestroy()
	{
		_instance = null;
		PopupManager.UnregisterPopup(this);
	}

	public void Init()
	{
		if (PopupManager.Instance.GetPopupOfType<BattleLogPopup>() != null)
		{
			return;
		}

		PopupManager.Instance.RegisterPopup(this, false, true);

		_closeButton.scriptWithMethodToInvoke = this;
		_closeButton.methodToInvoke = "ClosePopup";

		_emptyLabel.gameObject.SetActiveRecursively(false);

		StartCoroutine(SetList());
	}

	private IEnumerator SetList()
	{
		// Cells are built only after the CacheAttackers wait coroutine finishes, so the activity
		// indicator stays visible until then.
		yield return StartCoroutine(CacheAttackers.WaitForMercenariesList(this));

		SchemaAttackers[] attackers = CacheAttackers.GetAttackers();
		if (attackers != null && attackers.Length > 0)
		{
			_emptyLabel.gameObject.SetActiveRecursively(false);
			foreach (SchemaAttackers attacker in attackers)
			{
				BattleLogCell cell = BattleLogCell.CreateCell(attacker);
				_scrollList.AddItem(cell.gameObject);
			}
			// The unseen count is reset only when entries were shown; this lets the BattleLogCount
			// badge hide itself.
			CacheAttackers.RessetLogCount();
		}
		else
		{
			_emptyLabel.gameObject.SetActiveRecursively(true);
		}

		_activityIndicator.SetActiveRecursively(false);
	}

	private void Awake()
	{
		_inOutAnimation.SampleInAnimationStart();
		_inOutAnimation.PlayInAnimation(0f);
		_inOutAnimation.EventOutAnimationFinished += OnOutAnimationFinished;
	}

	public void ClosePopup()
	{
		_inOutAnimation.PlayOutAnimation(0f);
	}

	private void OnClose()
	{
		Destroy(gameObject);
	}

	private void OnOutAnimationFinished()
	{
		_inOutAnimation.EventOutAnimationFinished -= OnOutAnimationFinished;
		OnClose();
	}
}
