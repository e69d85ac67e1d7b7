/*
 * When a ball leaves this trigger, the parent peg's instance ID is removed from the ball's
 * recorded hits.
 */
using UnityEngine;

public class SlowPegExitCol : MonoBehaviour {

    void OnTriggerExit2D(Collider2D coll)
    {
        Ball ball = coll.gameObject.GetComponent<Ball>();
        int id = this.gameObject.transform.parent.gameObject.GetInstanceID();
        if (coll.gameObject.tag == "BALL" && ball.HasBallCollidedBefore(id))
        {
            ball.RemoveHitPeg(id);
        }
    }

}
