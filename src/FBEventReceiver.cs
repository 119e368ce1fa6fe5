/*
 * Listens, while enabled, to FBActionHandler's static event and turns each FB_EVENTS value into
 * UI, inventory or analytics work. A successful login loads scores and pending requests and hides
 * the connect button; a failed login or logout shows it again and hides the rows. Gift events add
 * or take 25 currency, failures show a shared localized OK modal, and several successes are
 * reported to analytics.
 */
using UnityEngine;

public class FBEventReceiver : MonoBehaviour
{
    void OnEnable()
    {
        // Paired with OnDisable. A new delegate with the same target and method removes the one
        // added here, so a disabled receiver gets no events.
        FBActionHandler.fbEventHandler += new FBActionHandler.FBEventHandler(FBEventReceived);
    }

    void OnDisable()
    {
        FBActionHandler.fbEventHandler -= new FBActionHandler.FBEventHandler(FBEventReceived);
    }

    /// <summary>
    /// One localized network-problem modal, shared by every failure case below.
    /// </summary>
    void ErrorPopup()
    {
        ModalManager.DisplayOKModal(
            MelvoVel.Foundation.LocaleManager.Translate("ok"),
            MelvoVel.Foundation.LocaleManager.Translate("oops"),
            MelvoVel.Foundation.LocaleManager.Translate("there_was_a_problem_connection_to_the_network"),
            ModalIconName.Fail,
            null);
    }

    void FBEventReceived(FB_EVENTS events)
    {
        Debug.Log("Event Name " + events.ToString());
        switch (events)
        {
            case FB_EVENTS.LOGIN_SUCCESS:
                AnalyticsService.Report("Facebook_Logged_In");
                // LoadScore starts the score query; GetRequests then collects pending gift
                // requests.
                FBActionHandler.Instance.LoadScore();
                FBActionHandler.Instance.GetRequests();
                FBActionHandler.Instance.connect.SetActive(false);
                break;
            case FB_EVENTS.LOGIN_FAILED:
                FBActionHandler.Instance.ShowFriendListUI(false);
                FBActionHandler.Instance.connect.SetActive(true);                
                FBActionHandler.Instance.DeleteInfo();
                break;
            case FB_EVENTS.LOGOUT:
                FBActionHandler.Instance.ShowFriendListUI(false);
                FBActionHandler.Instance.connect.SetActive(true);                
                FBActionHandler.Instance.DeleteInfo();
                break;
            case FB_EVENTS.GIFT_SEND_SUCCESS:
                // Sending a gift costs 25 currency, matching the 25 that GIFT_RECEIVE_SUCCESS adds
                // below.
                Inventory.TakeItem("currency", 25);
                AnalyticsService.Report("Facebook_Gift_Given");
                break;
            case FB_EVENTS.GIFT_SEND_FAILED:
                ErrorPopup();
                break;
            case FB_EVENTS.CHALLENGE_SUCCESS:
                AnalyticsService.Report("Facebook_Challenged");
                break;
            case FB_EVENTS.CHALLENGE_FAILED:
                ErrorPopup();
                break;
            case FB_EVENTS.FRIEND_SCORE_SUCCESS:
                FBActionHandler.Instance.connect.SetActive(false);
                break;
            case FB_EVENTS.FRIEND_SCORE_FAILED:                
                break;
            case FB_EVENTS.FRIEND_LIST_SUCCESS:                
                break;
            case FB_EVENTS.FRIEND_LIST_FAILED:                
                break;
            case FB_EVENTS.SCORE_SEND_SUCCESS:                
                break;
            case FB_EVENTS.SCORE_SEND_FAILED:
                break;
            case FB_EVENTS.CONNECTION_FAILURE:                
                ErrorPopup();
                break;
            case FB_EVENTS.SHARE_FAILED:
                ErrorPopup();
                break;
            case FB_EVENTS.INVITE_SUCCESS:
                AnalyticsService.Report("Facebook_Invited");
                break;
            case FB_EVENTS.INVITE_FAILED:
                ErrorPopup();
                break;
            case FB_EVENTS.GIFT_RECEIVE_SUCCESS:
                Inventory.AddCurrency(25);
                break;
        }
    }
}
