/*
 * Listens, while its object is enabled, for the FB_EVENTS raised by FBActionHandler and reacts to
 * them. On login success it grants a first-login incentive, shows the friend panel outside
 * gameplay, and loads scores and requests. Failures open a localized network error popup. Gift
 * events add or remove 25 units of "vc", one unit every 0.08 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using static Notification;

public class FBEventReceiver : MonoBehaviour {

	void OnEnable ()
	{
		// Subscribing in OnEnable and unsubscribing in OnDisable keeps the static event from
		// calling a disabled or destroyed receiver.
		FBActionHandler.fbEventHandler += FBEventReceived;		
	}
	
	void OnDisable ()
	{
		FBActionHandler.fbEventHandler -= FBEventReceived;	
	}

	public IEnumerator GiftReceived(int count)
	{
		// Gives one unit per step rather than all at once, so 25 units take about 2 seconds (25 ×
		// 0.08).
		for(int i=0;i<count;i++)
		{
			IStore.Give("vc",1); 
			yield return new WaitForSeconds(0.08f);
		}
	}
	
	public IEnumerator GiftSent(int count)
	{
		for(int i=0;i<count;i++)
		{
			// Mirrors GiftReceived, taking one unit per step.
			IStore.Take("vc",1);
			yield return new WaitForSeconds( 0.08f );
		}
	}
	
	void FBEventReceived (FB_EVENTS events)
	{
		switch(events)
		{
			case FB_EVENTS.LOGIN_SUCCESS:

				IncentiveService.Instance.Give25RubyForFirstTimeFBLogin();

				// The friend panel opens only when the player is not in gameplay.
				if(!GlobalData.isInGamePlay)
					FBActionHandler.Instance.fbParentFriendList.SetActive(true);

				ContextMenu.Instance.fbLoginButton.SetActive(false);
				
				// Every successful login reloads the leaderboard and fetches pending requests.
				FBActionHandler.Instance.LoadScore();
				FBActionHandler.Instance.GetRequests();

				break;
			
			case FB_EVENTS.LOGIN_FAILED:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				FBActionHandler.Instance.friendList.SetActive(false);
				ContextMenu.Instance.fbLoginButton.SetActive(true);
				break;
			
			case FB_EVENTS.LOGOUT:
				FBActionHandler.Instance.friendList.SetActive(false);
				ContextMenu.Instance.fbLoginButton.SetActive(true);
				// ShowFriendListUI acts only when rows exist, so the direct SetActive above is
				// what hides the list when it is empty.
				FBActionHandler.Instance.ShowFriendListUI(false);
				break;
			
			case FB_EVENTS.GIFT_SEND_SUCCESS:
				StartCoroutine(GiftSent(25));
				break;
			
			case FB_EVENTS.GIFT_SEND_FAILED:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				break;
			
			case FB_EVENTS.CHALLENGE_SUCCESS:
				break;
			
			case FB_EVENTS.CHALLENGE_FAILED:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				break;
			
			case FB_EVENTS.FRIEND_SCORE_SUCCESS:
				// The list is shown only on the home menu outside gameplay, because scores may
				// arrive after the player has left that menu.
				if(!GlobalData.isInGamePlay && ContextMenu.Instance.homeMenuParent.activeSelf)
				{
					FBActionHandler.Instance.ShowFriendListUI(true);
				}
				break;
			
			case FB_EVENTS.FRIEND_SCORE_FAILED:
				break;
			
			case FB_EVENTS.FRIEND_LIST_SUCCESS:
				break;
			
			case FB_EVENTS.FRIEND_LIST_FAILED:
				break;
			
			case FB_EVENTS.SCORE_SEND_SUCCESS:
				// Reloads the leaderboard after a score is sent, so the new score appears.
				FBActionHandler.Instance.LoadScore();
				break;
			
			case FB_EVENTS.SCORE_SEND_FAILED:
				break;

			case FB_EVENTS.CONNECTION_FAILURE:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				break;

			case FB_EVENTS.SHARE_FAILED:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				break;
				
			case FB_EVENTS.INVITE_FAILED:
				Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), 
								 Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_connection_to_the_network)), TYPE.ERROR);
				break;

			case FB_EVENTS.GIFT_RECEIVE_SUCCESS:
				// Adds the same 25 units that FBActionHandler shows in the gift notification.
				StartCoroutine(GiftReceived(25));
				break;
		}
	}
}
