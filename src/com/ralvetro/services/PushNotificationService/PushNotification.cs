using MelvoVel.Foundation;
using UnityEngine;
using UnityEngine.UI;

namespace com.ralvetro.services.PushNotificationService
{
    /// <summary>
    /// Popup that shows a currency grant received by push notification and credits it.
    /// </summary>
    public class PushNotification : MonoBehaviour
    {
        public static PushNotification Instance;
        public static bool isNotificationPopUpOpen;

        [SerializeField] private GameObject panel;
        [SerializeField] private Text title;
        [SerializeField] private Text message;
        [SerializeField] private Text amount;

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// A grant left pending because a view was open is shown once, as soon as the menu is the
        /// current view, no view change is running and no modal or popup is open.
        /// </summary>
        private void Update()
        {
            UiView view = UiManager.GetCurrentUiView();
            if (PushNotificationHandler.isPushNotificationPending && !isNotificationPopUpOpen && !ModalManager.isOpenModal
                && !UiManager.isViewOnTransition && view != null && view.name.view == UiViewName.Menu)
            {
                ShowNotification();
            }
        }

        /// <summary>
        /// Shows the handler's grant, adds it to the balance and clears it, so it is granted once.
        /// </summary>
        public void ShowNotification()
        {
            PushNotificationHandler.isPushNotificationPending = false;
            title.text = PushNotificationHandler.title;
            message.text = PushNotificationHandler.message;
            amount.text = PushNotificationHandler.amount.ToString();
            Inventory.AddCurrency(PushNotificationHandler.amount);
            PushNotificationHandler.ResetVariables();
            panel.SetActive(true);
            isNotificationPopUpOpen = true;
        }

        public void HideNotification()
        {
            panel.SetActive(false);
            isNotificationPopUpOpen = false;
        }
    }
}
