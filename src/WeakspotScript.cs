/*
 * When a player sword or bullet enters, tells the parent's enemy script, trying the melee script
 * first and the ranged one second.
 */
using UnityEngine;

public class WeakspotScript : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player Sword" || collision.gameObject.tag == "Player Bullet")
        {
            try
            {
                // A NullReferenceException from this melee call sends the hit to the parent's
                // ranged script instead.
                transform.parent.GetComponent<EnemyMeleeScript>().CollisionDetected(this);
            }
            catch(System.NullReferenceException)
            {
                transform.parent.GetComponent<EnemyRangedScript>().CollisionDetected(this);
            }
        }
    }

}
