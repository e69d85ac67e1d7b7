/*
 * A bumper bucket whose active turn count is read from the game settings' XL basket value.
 */
using PlinkoCore;
using UnityEngine;

public class XLBucket : BumperBucket {

    protected override void GrabBucketActiveTurns()
    {
        var gameSettings = PlinkoGameSettingsManager.Instance.GetGameSettings();
        m_numberOfTurnsRemaining = gameSettings.basketSettings.xlBasketActiveTurns;
    }

}
