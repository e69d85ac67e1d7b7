/*
 * Builds the customise screen and runs it until it closes. Start spawns one category row for each
 * configured customise setting, filling it with the non-giveaway inventory items for that
 * setting's categories and a localised title. It then sizes the grid's RectTransform to fit the
 * rows, scrolls to the top and records that the FTUE has been seen. Each equipped item marks the
 * session as changed, refreshes every row and plays a sound. The system back button plays the exit
 * animation, and when that finishes the screen is popped, inventory notifications are marked read
 * and the Config callback runs.
 */
using Core.Analytics;
using Core;
using Core.Events;
using Core.Localisation;
using Core.Notifications;
using Core.Utils;
using Core.XP;
using Evrario;
using EvrarioObjects;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CustomiseScreen : UI.XPBarScreen
{
    private const string ANIM_CUSTOMISESCREENENTRY = "CustomiseScreenEntry";
    private const string ANIM_CUSTOMISESCREENEXIT = "CustomiseScreenExit";

    private const string AUDIO_BACK = "AUDIO_XP_AUDIO_BACK";
    private const string AUDIO_ITEM_EQUIPPED = "AUDIO_XP_CUSTOMIZE_ITEM_EQUIPPED";

    

    //types
    [SerializeField]
    private GameObject m_catagoryGO;

    //transform
    [SerializeField]
    private GridLayoutGroup m_horzontalScrollTransform;

    [SerializeField]
    private ScrollRect m_scrollview;
    [SerializeField]
    private float m_scrollviewOffset;

    //misc
    private List<Category> m_catagoryCells;
    /// <summary>
    /// Optional; it is invoked only when Config has set it to a non-null value.
    /// </summary>
    private Action m_closeCallback;
    /// <summary>
    /// Set by ItemEquipped and never reset, so any equip since Start makes the back press send the
    /// analytics event.
    /// </summary>
    private bool m_hasUserChangedItems;

    protected override void Start()
    {
        base.Start();

        HideXPBar(true);

        UIEvents.ItemEquipped += ItemEquipped;
        // Both subscriptions are removed in OnDestroy, so they live exactly as long as the screen.
        GeneralEvents.SystemBackPressed += OnBackButtonPressed;

        m_catagoryCells = new List<Category>();

        GameSettings settings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSettings = settings.xpSystemSettings;

        float catagoryOffset = 0;

        if (xpSettings.customiseSettings != null)
        {
            for (int i = 0; i < xpSettings.customiseSettings.Length; ++i)
            {
                //create lists
                List<InventoryItem> items = MonoSingleton<XPManager>.Instance.GetAllNonGiveAwayItems(xpSettings.customiseSettings[i].customiseCategories);
                string sectionTitle = TextManager.Get(xpSettings.customiseSettings[i].customiseCategoriesLocalisationName);
                //pass them into a catagory
                SpawnCatagory(items, sectionTitle);

                //assign offset based on the number of lists created
                catagoryOffset += m_horzontalScrollTransform.cellSize.y + m_horzontalScrollTransform.spacing.y;
            }

            // Spacing lies only between rows, so one spacing is taken back off. For example, 3
            // rows with cell height 200 and spacing 20 give 3*220 - 20 = 640. With null settings
            // the offset stays 0 and only m_scrollviewOffset is applied.
            catagoryOffset = catagoryOffset - m_horzontalScrollTransform.spacing.y;
        }

        ResizeRectTransform(0, catagoryOffset);
        ResetScrollView();

        SaveDataManager.SetBool("has_seen_ftue", true);
    }

    private void ItemEquipped()
    {
        m_hasUserChangedItems = true;

        RefreshCategoryList();

        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AUDIO_ITEM_EQUIPPED, (int)Core.Audio.AudioManager.Channels.EFFECTS, 1f);
    }

    public void Config(Action closeCalback)
    {
        m_closeCallback = closeCalback;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        UIEvents.ItemEquipped -= ItemEquipped;
        GeneralEvents.SystemBackPressed -= OnBackButtonPressed;
    }

    private void SpawnCatagory(List<InventoryItem> items, string title)
    {
        GameObject go = Instantiate(m_catagoryGO, m_horzontalScrollTransform.transform);

        Category catagory = go.GetComponent<Category>();
        // Each row is given the shared scroll view.
        catagory.Config(items, title, m_scrollview);

        m_catagoryCells.Add(catagory);
    }

    private void ResizeRectTransform(float x, float y)
    {
        RectTransform rect = m_horzontalScrollTransform.GetComponent<RectTransform>();
        // The height is the row total plus the serialized extra offset, so 640 + 100 gives 740.
        // The width argument is passed straight into sizeDelta.
        float extraOffset = y + m_scrollviewOffset;
        rect.sizeDelta = new Vector2(x, extraOffset);
    }

    private void RefreshCategoryList()
    {
        for (int i = 0; i < m_catagoryCells.Count; ++i)
        {
            m_catagoryCells[i].Refresh();
        }
    }

    private void ResetScrollView()
    {
        // A normalised position of 1 is the top of the ScrollRect.
        m_scrollview.verticalNormalizedPosition = 1;
    }

    public void OnBackButtonPressed()
    {
        MonoSingleton<Core.Audio.AudioManager>.Instance.PlayOneShot(AUDIO_BACK, (int)Core.Audio.AudioManager.Channels.EFFECTS, 1f);

        if (m_hasUserChangedItems)
        {
            Dispatcher.SendEvent("costmetics_changed", "location", "menu");
        }

        // The screen is popped only from the animation's completion callback, not here.
        m_uiAnimator.PlayAnimation(ANIM_CUSTOMISESCREENEXIT, OnExitAnimFinished, 0f, false);
    }

    private void OnExitAnimFinished()
    {
        MonoSingleton<UI.ScreenManager>.Instance.PopScreen();
        // Every cell has been seen now, so the new items lose their badges.
        MonoSingleton<NotificationRefresher>.Instance.SetNotificationsRead(new Notification[] { new Notification(string.Empty, InventoryItemManager.INVENTORY) });

        if (m_closeCallback != null)
        {
            m_closeCallback();
        }
    }
}
