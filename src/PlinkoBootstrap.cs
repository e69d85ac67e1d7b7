/*
 * Boots the game from a single scene object. Awake sets the frame rate, debugging, the Facebook
 * SDK and text, then brings up the server, player, settings, market, ads, analytics, screen and
 * GDPR singletons in a fixed order before showing the splash screen. After boot, the object
 * flushes analytics and the server queue when the app pauses, and reactivates Facebook and locks
 * the ad screen when it resumes. It also freezes time while Facebook hides the game and turns the
 * Escape key into a system back event.
 */
using System;
using Core;
using Core.Ads;
using UnityEngine;
using UnityEngine.UI;
using Core.Resources;
using Core.Server;
using Core.Utils;
using Core.Menu;

using Ping = Core.Server.Ping;

using Core.Message;

using Core.Utils.DebugMenu;

using Core.Debugging;

using PlinkoServerObject;
using UI;
using Core.Localisation;
using Core.Data;
using Core.Analytics;
using Core.Events;
using Core.GDPR;
using Facebook.Unity;
using Evrario;
using Kanga.Market;

public class PlinkoBootstrap : MonoSingleton<PlinkoBootstrap>
{   
    [SerializeField] private GameObject m_themeManager;
    [SerializeField] private Canvas m_canvas;
    [SerializeField] private Core.GDPR.GDPRData m_gdprData;

    protected override void Init()
    {
        
    }

    protected override void Awake()
    {
        base.Awake();

        // Only iPhone builds get a 60 fps target; other platforms keep their default.
        if ( Application.platform == RuntimePlatform.IPhonePlayer )
        {
            Application.targetFrameRate = 60;
        }

        Debugger.Init( typeof( PlinkoSystems.Systems ), null );
        const string name = "UnversionedClass";
        // The class is created only if a type of that name exists in the build, so boot goes on
        // either way.
        var type = Type.GetType( name );
        if ( type != null )
        {
            var inst = Activator.CreateInstance( type );
        }

        // If the SDK is already up, only the activation event is sent.
        if ( !FB.IsInitialized )
        {
            // Initialize the Facebook SDK
            FB.Init( FBInitCallback, FBOnHideUnity );
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        
        TextManager.Initialize();

        PlinkoServer.Instance.Touch();
        PlayerHandler.Instance.Touch();
        PlinkoGameSettingsManager.Instance.Touch();
        PlinkoSaveData.Instance.Touch();
        MenuObserver.Instance.Touch();
        RateAppManager.Instance.Touch();
        CrossPromotionManager.Instance.Touch();
        // Item grants kept from an earlier run go out first, so the inventory asked for next lists them. The other two
        // ask the server at once, so the catalogue and the offers are in before a screen or a game over reads them.
        MutationHistoryManager.Instance.Touch();
        InventoryItemManager.Instance.Touch();
        Evrario.Market.SpecialOfferManager.Instance.Touch();

        AppDelegateLoudspeaker.Instance.SetReadyForMessages();

        CrossPromotionInterstitialPopup.ConfigureCrossPromotionAds( CrossPromotionLocations.INTERSTITIAL,
                                                                    CrossPromotionLocations.BOOT_INTERS );
        CrossPromotionBanner.ConfigureCrossPromotionBannerAds( CrossPromotionLocations.BANNER );

        // Analytics starts anonymous when there is no authenticated player id, and tied to that id
        // otherwise.
        if ( string.IsNullOrEmpty( PlinkoServer.Instance.AuthDetails.authPlayerId ) )
        {
            Handler.Initialize( null );
        }
        else
        {
            Handler.Initialize( PlinkoServer.Instance.AuthDetails.authPlayerId );
        }

        AssignEventsToAnalyticsHandler();

        LocalPushNotification.CancelAllLocalNotifications();

        PopupTracker.Instance.Touch();
        S3Manager.Instance.Touch();
        AdsManager.Instance.Touch();
        // The ads manager asks the game settings whether an interstitial may show at a given
        // location.
        AdsManager.Instance.SetCanShowIntersitialAtLocationDelegate(MonoSingleton<GameSettingsUtils>.Instance.CanShowInterstitialAtLocation);
        ProductManager.Instance.RegisterProducts( new PlinkoProducts() );
        DeviceSettingsManager.Instance.Touch();

        if ( m_themeManager != null )
        {
            Instantiate( m_themeManager );
        }

        // The root canvas is set before any screen is shown, starting with the splash screen
        // below.
        ScreenManager.Instance.SetRootCanvas( m_canvas );

        LevelManager.Instance.FetchLevels();

        GameManager.Instance.ShowSplashScreen();

        AdsManager.Instance.SetBannerPosition(AdsManager.BannerPosition.BOTTOM);
        // Banners stay off on devices that the slow-device check flags.
        AdsManager.Instance.EnableBannerAds( !SlowDeviceCheck.IsSlowDevice() );

        AdsManager.Instance.LoadInterstitial();

        // The GDPR data must be set before the check that uses it.
        GDPRManager.Instance.SetGDPRData( m_gdprData );
        GDPRManager.Instance.CheckGPDR();

        AppsFlyerSetup.Instance.Touch();
        AppsFlyerSetup.Instance.InitialiseAppsFlyer();
    }

    protected override void Start()
    {
        base.Start();
    }

    private void AssignEventsToAnalyticsHandler()
    {
    }

    public void OnApplicationPause( bool paused )
    {
        GameEvents.SendPauseEvent( paused );        
        // Pausing flushes the analytics session and the server queue, so queued data is sent
        // before the app is suspended.
        if ( paused )
        {
            Handler.FlushSession();
            Evrario.Server.Instance.FlushQueue();
        }
        else
        {

            if (FB.IsInitialized) {
                FB.ActivateApp();
            }

            AdsManager.Instance.LockScreen();            
        }
    }

    private void FBInitCallback()
    {
        if ( FB.IsInitialized )
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log( "Failed to Initialize the Facebook SDK" );
        }
    }

    private void FBOnHideUnity( bool isGameShown )
    {
        // A time scale of 0 stops time-based game updates while Facebook UI covers the game; 1
        // restores normal speed.
        if ( !isGameShown )
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    protected override void Update()
    {
        base.Update();

        // On Android the hardware back button arrives as Escape, so it raises the same back event.
        if ( Input.GetKeyDown( KeyCode.Escape ) )
        {
            GeneralEvents.SendSystemBackPressedEvent();
        }
    }

}
