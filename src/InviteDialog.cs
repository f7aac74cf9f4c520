/*
 * Dialog listing Facebook friends who can be invited, one selectable row each, and sending invites
 * to the selected ones. A loading hud shown in OnInit stays up until OnEnterEnd builds the rows.
 * Rows report selection changes through the "SetDoInviteBtn" event, which toggles the invite
 * button. Pressing invite collects the selected ids, closes the dialog and blocks input until the
 * invite callback returns.
 */
using UnityEngine;
using System.Collections.Generic;
using SYVORIX.UIFrame;
using FullInspector;
using System.Linq;
using UnityEngine.UI;
using RalbeVex.Public;

public class InviteDialog : AY_DialogView
{
	public RectTransform InvitePool;
	public GameObject InvitePrefab;
	public GameObject Invitebtn;
	public GameObject InviteMask;
	List<string> inviteIDs = new List<string> ();
	List<U_InvitePrefab> AllInvitePrefabs = new List<U_InvitePrefab> ();
		
	public override void OnInit ()
	{
		AY_ViewUtil.TransformFullParent (this.rectTransform);
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (true, 8, false);
		viewManager.AddListener ("SetDoInviteBtn", SetDoInviteBtn);
		base.OnInit ();
	}

	public override void OnEnterEnd ()
	{
		base.OnEnterEnd ();
		UpdateInvitePanel ();
	}

	protected override void InitButton ()
	{
		BtnActions.Add ("btn_DoInvite", BtnDoInvite);
		base.InitButton ();
	}

	void BtnDoInvite ()
	{
		DoInvite ();
	}

	void UpdateInvitePanel ()
	{
		AllInvitePrefabs.Clear ();
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetEnable ();
		// Releases the loading hud raised in OnInit now that the friend list is at hand.
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (false, 8, false);
		var aFriends = AY_Facebook.fbInvitableFriends.Values.ToArray ();
		U_InvitePrefab prefab = null;
		for (int i = 0, length = aFriends.Length; i < length; i++) {
			prefab = Instantiate (InvitePrefab).GetComponent<U_InvitePrefab> ();
			U_InvitePrefab.Init (prefab);
			prefab.transform.SetParent (InvitePool, true);
			prefab.transform.localScale = Vector3.one;
			U_InvitePrefab.Update (prefab, aFriends [i]);
			AllInvitePrefabs.Add (prefab);
		}
		InvitePool.anchoredPosition = new Vector2 (InvitePool.sizeDelta.x, 0);
		SetDoInviteBtn ();
	}

	public void SetDoInviteBtn ()
	{
		// The button shows as soon as one row is selected; with no rows, or none selected, the
		// mask covers it instead.
		for (int i = 0; i < AllInvitePrefabs.Count; i++) {
			if (AllInvitePrefabs [i].isSelected) {
				InviteMask.SetActive (false);
				Invitebtn.SetActive (true);
				return;
			}
		}
		InviteMask.SetActive (true);
		Invitebtn.SetActive (false);
	}

	public void DoInvite ()
	{
		inviteIDs.Clear ();
		// Each selected friend's id is gathered and its toggle reset, so the rows come back
		// unselected.
		for (int i = 0; i < AllInvitePrefabs.Count; i++) {
			if (AllInvitePrefabs [i].isSelected) {
				inviteIDs.Add (AllInvitePrefabs [i].aFriend.fbId);
				U_InviteToggle.SetSelected (AllInvitePrefabs [i].selectToggle, false);
			}
		}
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.DefCloseDialog ();
		Invite ();
	}

	void Invite ()
	{
		// Input stays blocked and the hud up until the invite callback runs, whatever its success
		// flag.
		SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetDisable (0);
		SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (true, 8, false);
		AY_Facebook.InviteFriends (string.Format ("Word Smart - Brain Training Game", AY_Facebook.me.name),
			"Find hidden words! Be a real Word Puzzle Expert!"
			, inviteIDs
			, success=>{
				SYVORIX.UIFrame.AY_ViewManager.defaultInstance.SetEnable ();
				SYVORIX.UIFrame.AY_ViewManager.SetLoadingHud (false, 8, false);
			}
		);
	}
}
