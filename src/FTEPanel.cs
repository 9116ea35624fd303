/*
 * Steps through a list of tutorial messages for one state. Init(State) turns on the parent group
 * for that state, and ShowSubState then picks the matching FTEMessage, shows its parent and first
 * message, and hides every other entry. Each ShowNextMessage call shows the next message on its
 * own. After the last message it sets status to Complete.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FTEPanel : BasePanel
{
	[Serializable]
	public struct FTEMessage
	{
		public State state;

		public GameObject parent;

		public List<GameObject> messages;

		/// <summary>
		/// Index of the message shown last; ShowNextMessage starts from this value plus one.
		/// </summary>
		public int lastMessageIndex;
	}

	public enum State
	{
		Batting,
		FirstTraining,
		SecondTraining,
		ThirdTraining,
		FirstCombine,
		SecondCombine,
		ThirdCombine,
		StartingLineup
	}

	public enum Status
	{
		Complete,
		Active
	}

	public GameObject battingParent;

	public GameObject firstTrainingParent;

	public GameObject combineParent;

	public GameObject startingLineupParent;

	public GameObject clickArea;

	public UILabel messageLabel;

	public List<FTEMessage> fteMessages;

	private State state;

	public Status status = Status.Active;

	/// <summary>
	/// FTEMessage is a struct, so this field holds a copy. Advancing lastMessageIndex changes only
	/// this copy, not the entry in fteMessages.
	/// </summary>
	private FTEMessage currentMessage;

	public static FTEPanel Create()
	{
		return PanelHelper.Create<FTEPanel>(UIRoot.Scaling.ConstrainedOnMobiles);
	}

	public ClickListener CreateClickListener()
	{
		ClickListener clickListener = new ClickListener();
		clickListener.Attach(clickArea);
		return clickListener;
	}

	public void Init(State state)
	{
		this.state = state;
		switch (state)
		{
		case State.Batting:
			battingParent.SetActive(true);
			break;
		case State.FirstTraining:
		case State.SecondTraining:
		case State.ThirdTraining:
			firstTrainingParent.SetActive(true);
			break;
		case State.FirstCombine:
		case State.SecondCombine:
		case State.ThirdCombine:
			combineParent.SetActive(true);
			break;
		case State.StartingLineup:
			startingLineupParent.SetActive(true);
			break;
		}
		ShowSubState();
	}

	/// <summary>
	/// Sets only the label text; no group or message is shown.
	/// </summary>
	public void Init(string message)
	{
		messageLabel.text = message;
	}

	public void ShowNextMessage()
	{
		// With three messages and lastMessageIndex 0, two calls show messages 1 and 2, and the
		// third call sets Complete while message 2 stays visible.
		int num = currentMessage.lastMessageIndex + 1;
		if (num < currentMessage.messages.Count)
		{
			for (int i = 0; i < currentMessage.messages.Count; i++)
			{
				currentMessage.messages[i].SetActive(i == num);
			}
			currentMessage.lastMessageIndex = num;
		}
		else
		{
			status = Status.Complete;
		}
	}

	private void ShowSubState()
	{
		foreach (FTEMessage fteMessage in fteMessages)
		{
			// If more than one entry matches, every match is shown and the last one becomes
			// currentMessage.
			if (fteMessage.state == state)
			{
				currentMessage = fteMessage;
				fteMessage.parent.SetActive(true);
				fteMessage.messages[0].SetActive(true);
			}
			else
			{
				fteMessage.parent.SetActive(false);
			}
		}
	}
}
