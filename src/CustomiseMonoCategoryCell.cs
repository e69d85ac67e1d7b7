/*
 * Fills one row of a table with inventory item cells. The first Init builds a fixed pool of nCells
 * item cells plus as many tinted placeholder images. Every Init then maps the items from
 * firstIndex onward onto that pool. A slot shows an item cell where an item exists and a
 * placeholder past the end of the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EvrarioObjects;
using Prinovio;
using Evrario.Market;
using Core.Utils;
using Evrario;
using Core.Audio;
using Core.Analytics;
using EvrarioPurchasing;
using EvrarioRequests;
using UI;
using System;
using Core.XP;

public class CustomiseMonoCategoryCell : TableViewCell
{
    [SerializeField] InventoryItemCellBase m_cellModel;
    [SerializeField] Transform m_container;

    InventoryItemCellBase[] m_levelCells;
    GameObject[] m_dummy;

    [SerializeField]
    Color m_dummyColor;

    public void Init(int firstIndex, int nCells, List<InventoryItem> inventoryItems)
    {
        // The arrays are sized only on the first call, so later calls must pass an nCells no
        // larger than the first.
        if (m_levelCells == null)
        {
            m_levelCells = new InventoryItemCellBase[nCells];
            m_dummy = new GameObject[nCells];
            for (int i = 0; i < nCells; i++)
            {
                m_levelCells[i] = Instantiate(m_cellModel, m_container);
                // Each cell and its placeholder are added to m_container in turn, so the siblings
                // run cell, placeholder, cell and so on. Only one of each pair is active, which
                // keeps each slot's position in the layout.
                m_dummy[i] = new GameObject();
                Image img = m_dummy[i].AddComponent<Image>();
                img.color = m_dummyColor;
                m_dummy[i].name = "DummyObject";
                m_dummy[i].transform.parent = m_container;
            }
        }

        GameSettings settings = MonoSingleton<Evrario.GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSettings = settings.xpSystemSettings;
        // This is read on every Init and passed to each cell that gets configured.
        bool useVideo = xpSettings.watchVideoToEquip;

        for (int i = 0; i < nCells; i++)
        {
            // Example: firstIndex 6, nCells 3 and 7 items put item 6 in the first slot and
            // placeholders in the other two.
            int index = i + firstIndex;

            if (index < inventoryItems.Count)
            {
                m_levelCells[i].gameObject.SetActive(true);
                m_dummy[i].SetActive(false);

                m_levelCells[i].Config(inventoryItems[index], useVideo);
            }
            else
            {
                m_levelCells[i].gameObject.SetActive(false);
                m_dummy[i].SetActive(true);
            }
            
        }
    }
}
