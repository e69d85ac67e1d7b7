using UnityEngine;

/// <summary>
/// Slots are indexed by this enum's integer values, so reordering or inserting entries renumbers
/// everything after the change.
/// </summary>
public class SharedSystems
{
    public enum Systems
    {
        KANGA,               // Don't remove. Must be zero
        OS_MESSAGES,         // Don't remove. Must be one
        HTTP_REQUEST,        // Don't remove. Must be two
        HTTP_RESPONSE,       // Don't remove. Must be three
        HTTP_PRETTY_RESPONSE,// Don't remove. Must be four
        SERVER_OBJECT,        // Don't remove. Must be five
        SERVER_CACHE,		// Don't remove. Must be six
        ANALYTICS,          // Don't remove. Must be seven
        UA_ANALYTICS,       // Don't remove. Must be eight
        AUDIO,              // Sound manager
        SCREEN_MANAGER,     // The canvas scene manager
        POPUP_MANAGER,      // Popup manager
        DRAG_AND_DROP,
        QUEST,				// Quest manager
        UIIMAGE_PICKER,     // An easy image picker
        CAMERA_FEED,        // Grab web cam input
        CORE,               // Core classes
        WEB_IMAGE,          // DOWNLOAD IMAGES FROM WEBSITE
        FACEBOOK_HELPER,	// FACEBOOK INTEGRATION
        MARKET,				// FOR IN APP PURCHASING AND VIDEO / REGULAR AD SYSTEM
        ADS,				// ADVERTISING SYSTEM
        GDPR,               // GDPR CONSENT MODULE
        TEXT_MANAGER,       // TEXT OUTPUT THE DESIRED LANGUAGE
        APPS_FLYER,         // ANALYTICS
        DEBUG_UTILS,
        MENU_MEDIATOR,
        NOTIFICATIONS,     // Use OneSignal for handling push notifications
        SAVE_DATA,         // Saves data to the users device device
        EVERYPLAY,          // RECORDS FOOTAGE
        CROSS_PROMOTION,
        GAME_SETTINGS,      // LOADS THE PLINKO SETTINGS JSON FILE AND PROVIDES THEM TO THE PLINKO GAME
        MUTATION_HISTORY,
        SPECIAL_OFFER,
        /// <summary>
        /// MAX_SYSTEMS equals the count of entries above it only while it stays last; add new
        /// systems before it.
        /// </summary>
        MAX_SYSTEMS
    };
}
