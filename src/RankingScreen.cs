using Core.Facebook;
using Core.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class RankingScreen : BaseBehaviour
{

    [SerializeField]
    RankingCell m_cellPrefab = null;

    [SerializeField]
    private RectTransform m_scrollTransform = null;

    private List<RankingCell> m_cells = new List<RankingCell>();

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }


    #region Public Functions

    public void FetchData()
    {
        FacebookHelper.GetLeaderboard(GotLeaderboard, GetLeaderboardError);
    }


    #endregion

    #region Private Functions

    private void GotLeaderboard(string result)
    {
        var data = JsonUtility.FromJson<FBLeaderboardData>(result);

        // Nothing is shown when parsing yields no object.
        if (data == null)
        {
            return;
        }

        // Cells are reused by index and only instantiated when this leaderboard has more entries
        // than before.
        for (int i = 0; i < data.data.Length; ++i)
        {
            RankingCell cell = null;
            if (m_cells.Count > i)
            {
                cell = m_cells[i];
            }
            else
            {
                cell = Instantiate(m_cellPrefab);
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position, which the scroll layout relies on.
                cell.transform.SetParent(m_scrollTransform, false);
                m_cells.Add(cell);
            }

            // The zero-based index is passed as the rank, so the first entry gets 0.
            cell.Configure(data.data[i], i);
        }

        // Cells past this leaderboard's length are left from a longer one before, so they hide;
        // the ones in use show again.
        for (int i = 0; i < m_cells.Count; ++i)
        {
            m_cells[i].gameObject.SetActive(i < data.data.Length);
        }
    }

    private void GetLeaderboardError()
    {
    }

   


    #endregion

    // @button
    public void OnBackClicked()
    {

        gameObject.SetActive(false);
    }
}
