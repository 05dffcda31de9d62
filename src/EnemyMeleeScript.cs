using UnityEngine;

public class EnemyMeleeScript : MonoBehaviour
{
    /// <summary>
    /// A hit on the weak spot kills the enemy, weak spot and all.
    /// </summary>
    public void CollisionDetected(WeakspotScript weakspot)
    {
        Destroy(gameObject);
    }
}
