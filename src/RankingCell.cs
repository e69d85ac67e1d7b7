/*
 * Fills one leaderboard row with a player's name and score. It then loads the profile picture in
 * two steps: a Graph API call for the picture URL, and a download of that URL into the raw image.
 */
using Core.Utils;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankingCell : BaseBehaviour
{
   

    #region Member Variables

    [SerializeField]
    Text m_nameField = null;

    [SerializeField]
    Text m_score = null;

    [SerializeField]
    RawImage m_profilePic = null;


    #endregion

    #region Public Functions

    public void Configure(FBLeaderboardData.Data data, int rank)
    {
        m_nameField.text = data.user.name;
        m_score.text = data.score.ToString();

        // redirect=false makes the Graph API answer with JSON that holds the picture URL under
        // data.url, not the image itself. ProfilePhotoCallback reads that URL.
        FB.API(data.user.id + "/picture?type=normal&redirect=false", HttpMethod.GET, ProfilePhotoCallback);
    }



    #endregion

    #region Private Functions

    private void ProfilePhotoCallback(IGraphResult result)
    {
        // Goes on only when there is no error and the request wasn't cancelled; otherwise the
        // picture keeps whatever texture it already had.
        if (!(string.IsNullOrEmpty(result.Error) && !result.Cancelled))
        {
            return;
        }

        IDictionary data = result.ResultDictionary["data"] as IDictionary;
        string url = data["url"] as string;
        StartCoroutine(FetchProfilePic(url));
    }

    private IEnumerator FetchProfilePic(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        m_profilePic.texture = www.texture;
    }



    #endregion

}
