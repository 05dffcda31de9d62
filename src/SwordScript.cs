/*
 * Handles melee attacks. Input thrusts the sword outward along its local Y, and it is pulled back
 * once meleeExtendTime passes. Each weakspot the sword enters adds one to the static swordScore,
 * which ScoreScript copies.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class SwordScript : MonoBehaviour
{
    [SerializeField] private InputAction playerAttack;
    [SerializeField] private float meleeCooldown;
    private float meleeTimer;
    [SerializeField] private float meleeExtendTime;
    [SerializeField] private float meleeExtendDistance;
    private bool extended;
    public static int swordScore;
    private bool attackButtonDown;
    void Start()
    {
        playerAttack.Enable();
        // Starting at the cooldown lets the first attack fire at once.
        meleeTimer = meleeCooldown;
        swordScore = 0;
        if (SettingsScript.playingOnPhone)
        {
            // On phone, reach is 12.5% longer.
            meleeExtendDistance *= 1.125f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        meleeTimer += Time.deltaTime;
        // One timer controls both the cooldown and the retraction, so it restarts on every thrust.
        if ((playerAttack.ReadValue<float>() > 0 || attackButtonDown) && meleeTimer > meleeCooldown)
        {
            print("yes");
            meleeTimer = 0;
            transform.localPosition += new Vector3(0, meleeExtendDistance, 0);
            extended = true;
            attackButtonDown = false;
        }

        // The extended flag makes the retraction happen once per thrust, returning the sword to
        // its rest position.
        if (meleeTimer > meleeExtendTime && extended)
        {
            transform.localPosition -= new Vector3(0, meleeExtendDistance, 0);
            extended = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // One point per trigger entry.
        if (collision.gameObject.tag == "Enemy Weakspot")
        {
            swordScore++;
        }
    }

    public void AttackButtonPressed()
    {
        attackButtonDown = true;
    }
}
