using UnityEngine;
using Core.Audio;
using Core.Utils;
public class CannonExplosive : Cannon
{
    [SerializeField]
    private GameObject m_prefabExplosiveBall;

    /// <summary>
    /// This gets called just before this cannon gets swapped so we do not need
    /// a timeline element as the state will no longer be visible
    /// </summary>
    public override bool ShouldSpecialCannonBeRemoved()
    {
        return true;
    }

    public override CannonController.CannonType GetCannonType()
    {
        return CannonController.CannonType.EXPLOSIVE;
    }

    protected override GameObject CreateBallAtIndex(int index, Vector3 spawnPoint, Transform parent)
    {
        // Only the first ball of a shot is explosive; every later index falls back to the base
        // cannon's ball.
        if (index == 0)
        {
            return Instantiate(m_prefabExplosiveBall, spawnPoint, Quaternion.identity, parent);
        }

        return base.CreateBallAtIndex(index, spawnPoint, parent);
    }

    protected override void Fire()
    {
        // The bomb sound plays after the base fire logic, so it follows the shot rather than
        // preceding it.
        base.Fire();

        AudioManager.Instance.PlayOneShot(AudioClips.P_BOMB_FIRED, volume: 1f);

    }
}
