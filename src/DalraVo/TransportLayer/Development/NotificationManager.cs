/*
 * Stands in for a push-notification service without contacting one: most calls only pass a message
 * to Log, whose body is empty. Initialization is tracked in a static flag, so it is shared by
 * every instance, and the first Initialize call raises OnInitialized. Consent is stored per
 * instance, and the permission state is built new on each request.
 */
using System;
using UnityEngine;
namespace DalraVo.TransportLayer.Development
{
    public class NotificationManager : INotificationManager
    {
        public static NotificationManager Instance;
        public event Action<CGOSNotification> OnNotificationReceived;
        public event Action<CGOSNotificationOpenedResult> OnNotificationOpened;
        public event Action OnInitialized;

        private static string extraMessage;
        private bool consentProvided;

        public void Initialize(NotificationManagerConfig notificationManagerConfig)
        {
            // The flag is static, so once any instance has initialized, later calls on any
            // instance skip the event.
            if (!isInitialized)
            {
                Log("Initialized push notification service.");
                isInitialized = true;

                // Handlers attached after the first Initialize call never receive this event, so
                // IsInitialized is the way to check afterwards.
                OnInitialized?.Invoke();
            }
            else
            {
                Log("SDK already initialized.");
            }
        }

        private static bool isInitialized;
        public bool IsInitialized() => isInitialized;

        public void SetRequiresUserPrivacyConsent(bool requiresUserPrivacyConsent)
        {
            Log($"SetRequiresUserPrivacyConsent -> requiresUserPrivacyConsent : {requiresUserPrivacyConsent}");
        }

        public void UserDidProvideConsent(bool consentProvided)
        {
            // This field is per instance, so a different instance still reports false from
            // UserProvidedConsent.
            this.consentProvided = consentProvided;
            Log($"UserDidProvideConsent -> consentProvided : {consentProvided}");
        }

        public bool UserProvidedConsent()
        {
            return consentProvided;
        }

        public void InFocusDisplayType(CGOSInFocusDisplayOption displayOption)
        {
            Log($"InFocusDisplayType -> displayOption : {displayOption}");
        }

        public CGOSPermissionSubscriptionState GetPermissionSubscriptionState()
        {
            // Each call returns new default-built objects and reads no stored state.
            var permissionSubscriptionState = new CGOSPermissionSubscriptionState();
            permissionSubscriptionState.permissionStatus = new CGOSPermissionState();
            permissionSubscriptionState.subscriptionStatus = new CGOSSubscriptionState();
            permissionSubscriptionState.emailSubscriptionStatus = new CGOSEmailSubscriptionState();
            return permissionSubscriptionState;

        }

        public void PromptLocation()
        {
            Log("PromptLocation");
        }

        public void SetLocationShared(bool shared)
        {
            Log($"SetLocationShared -> shared : {shared}");
        }

        /// <summary>
        /// The body is empty, so every message passed here is discarded.
        /// </summary>
        private void Log(string log)
        {
        }
    }
}
