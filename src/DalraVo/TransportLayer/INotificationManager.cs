/*
 * Declares the notification service's contract. Three events report a received notification, an
 * opened notification and finished setup. The methods cover setup, the user's privacy consent, how
 * notifications show while the app is in focus, the permission and subscription state, and
 * location sharing. Apart from CGOSPermissionSubscriptionState, which groups three state objects,
 * the classes declared here have no members and carry no data.
 */
using System;

namespace DalraVo.TransportLayer
{
    public interface INotificationManager
    {
        event Action<CGOSNotification> OnNotificationReceived;
        event Action<CGOSNotificationOpenedResult> OnNotificationOpened;
        event Action OnInitialized;

        void Initialize(NotificationManagerConfig notificationManagerConfig);
        bool IsInitialized();
        void SetRequiresUserPrivacyConsent(bool requiresUserPrivacyConsent);
        void UserDidProvideConsent(bool consentProvided);
        bool UserProvidedConsent();
        void InFocusDisplayType(CGOSInFocusDisplayOption displayOption);
        CGOSPermissionSubscriptionState GetPermissionSubscriptionState();
        void PromptLocation();
        void SetLocationShared(bool shared);
    }

    public class NotificationManagerConfig
    {
    }

    public class CGOSNotification
    {
    }

    public class CGOSNotificationOpenedResult
    {
    }

    public enum CGOSInFocusDisplayOption
    {
        None,
        InAppAlert,
        Notification
    }

    public class CGOSPermissionSubscriptionState
    {
        public CGOSPermissionState permissionStatus;
        public CGOSSubscriptionState subscriptionStatus;
        public CGOSEmailSubscriptionState emailSubscriptionStatus;
    }

    public class CGOSPermissionState
    {
    }

    public class CGOSSubscriptionState
    {
    }

    public class CGOSEmailSubscriptionState
    {
    }
}
