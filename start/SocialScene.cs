// The social parts of the scenes and prefabs the game loads (see GameHost): the chat window with its message row
// and the row's options question; the guild popups with their tabs, list rows, crest popup and leave
// confirmation; the Facebook panel, the friends' invitation rewards and counters. No art: blank parts.
using System;
using System.Linq;
using UnityEngine;

public partial class GameHost
{
	/// <summary>The chat prefab: the window's parts, its message row (a list item, touched through its collider,
	/// with its labels, options button and question) and the preview row.</summary>
	private static GameObject ChatPrefab()
	{
		// The server handler wakes first: the manager's Awake hides the window through it.
		GameObject prefab = Prefab("Chat", typeof(ChatServerHandler), typeof(ChatManager));
		ChatManager chat = (ChatManager)Assemble(prefab.GetComponent<ChatManager>(), 3);
		chat._serverHandler = prefab.GetComponent<ChatServerHandler>();
		chat._messagePrefab = Assembled<ChatContent>("chatContent");
		chat._messagePrefab.gameObject.AddComponent<UIListItem>();
		chat._messagePrefab.gameObject.AddComponent<BoxCollider>();
		foreach (ChatContent row in new[] { chat._messagePrefab, chat._preview })
		{
			row._muteButton.gameObject.AddComponent<BoxCollider>();
			foreach (UIButton answer in new[] { row._chatQuestion._yesButton, row._chatQuestion._noButton, row._chatQuestion._recruitButton })
				answer.spriteText = Part<SpriteText>(answer, "Label", typeof(MeshRenderer));
			row._chatQuestion._inOutAnimation._inAnimation = new AnimationClip { name = "questionIn" };
			row._chatQuestion._inOutAnimation._outAnimation = new AnimationClip { name = "questionOut" };
			foreach (GameObject part in new[] { row._messageContent._nameDotIcon, row._messageContent._guildCrest.gameObject })
				if (part.GetComponent<Renderer>() == null) part.AddComponent<MeshRenderer>();
		}
		return chat.gameObject;
	}
}
