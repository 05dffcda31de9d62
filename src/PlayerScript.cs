/*
 * Drives the player each frame by running movement, aiming, teleport and the damage flash in that
 * order. Movement stores moveDirection, and the teleport step reads it later in the same frame, so
 * DoMoving must run before DoTeleporting. Start resets the shared statics health and
 * ScoreScript.gameScore, and the code reads the SettingsScript flags throughout. Contact with
 * enemy-tagged objects lowers health, with a gap of protection after each hit, and loads the end
 * scene at zero. On-screen buttons set flags that the next teleport uses up.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem.LowLevel;

public class PlayerScript : MonoBehaviour
{
    [SerializeField] private InputAction playerKeyboardMovement;
    [SerializeField] private InputAction playerGamepadMovementX;
    [SerializeField] private InputAction playerGamepadMovementY;
    [SerializeField] private InputAction playerGamepadLookX;
    [SerializeField] private InputAction playerGamepadLookY;
    [SerializeField] private InputAction playerTeleport;
    [SerializeField] private InputAction playerLongTeleport;
    [SerializeField] private Joystick joystick;
    [SerializeField] private float moveSpeed;
    private Vector2 moveDirection;
    /// <summary>
    /// Eased movement vector. SmoothDamp moves it toward the raw input, and it is then scaled by
    /// moveSpeed and deltaTime.
    /// </summary>
    public Vector3 proposedPosition = Vector3.zero;
    private Vector3 smoothInputVelocity = Vector3.zero;
    [SerializeField] private float moveIntegration;
    [SerializeField] private float teleportDistance;
    [SerializeField] private float teleportCooldown;
    /// <summary>
    /// Counts up each frame. A teleport is allowed only while it is strictly above
    /// teleportCooldown, and a long teleport sets it negative.
    /// </summary>
    private float teleportTimer;
    public float longTeleportDistanceMult;
    [SerializeField] private float longTeleportCooldownMult;
    private Vector3 teleportDirection;
    /// <summary>
    /// Set by the UI button handlers below and cleared when a teleport fires.
    /// </summary>
    private bool teleportButtonDown;
    private bool longTeleportButtonDown;
    private Vector3 mousePos;
    /// <summary>
    /// Last gamepad look vector longer than the 0.175 deadzone, reused when the stick is released.
    /// </summary>
    private Vector3 lastMousePos;
    private Vector3 positionToEnemy;
    private float idealRotation;
    private float rotationToEnemy;
    private Vector3 positionToMouse;
    private float rotationToMouse;
    private Transform minEnemyTransform;
    private float minEnemyDistance;
    private float currentEnemyDistance;
    [SerializeField]private int minSnapAngle;
    [SerializeField] private float maxSnapDistance;
    private SpriteRenderer spriteRenderer;
    [SerializeField] private float damageTime = 0.5f;
    /// <summary>
    /// One value shared by every instance and read by other classes. Start resets it to 5.
    /// </summary>
    [SerializeField] public static int health;
    [SerializeField] private SpriteRenderer normalSwordRenderer;
    [SerializeField] private SpriteRenderer easySwordRenderer;
    private SpriteRenderer swordRenderer;
    [SerializeField] private GameObject teleportIndicator;
    private SpriteRenderer teleportIndicatorRenderer;
    [SerializeField] private GameObject sword;
    [SerializeField] private GameObject easySword;
    /// <summary>
    /// Time since the last counted hit. A new hit counts only once this reaches three times
    /// damageTime.
    /// </summary>
    [SerializeField] private float damageTimer;
    /// <summary>
    /// Cycles from -damageTime/2 up past damageTime to drive the blink.
    /// </summary>
    [SerializeField] private float flashTimer;
    /// <summary>
    /// Number of blinks finished since the last hit. Blinking stops at 3.
    /// </summary>
    [SerializeField] private int flashCounter;

    void Start()
    {
        // Each action must be enabled before ReadValue returns input.
        playerKeyboardMovement.Enable();
        playerGamepadMovementX.Enable();
        playerGamepadMovementY.Enable();
        playerGamepadLookX.Enable();
        playerGamepadLookY.Enable();
        playerTeleport.Enable();
        playerLongTeleport.Enable();
        // Only one sword is active, and swordRenderer points at its renderer so that the flash
        // code tints the visible one.
        if (SettingsScript.easyMode)
        {
            easySword.SetActive(true);
            sword.SetActive(false);
            swordRenderer = easySwordRenderer;
        }
        else
        {
            sword.SetActive(true);
            easySword.SetActive(false);
            swordRenderer = normalSwordRenderer;
        }
        spriteRenderer = GetComponent<SpriteRenderer>();
        teleportIndicatorRenderer = teleportIndicator.GetComponent<SpriteRenderer>();
        teleportIndicatorRenderer.color = new Color(0, 0, 0, 0);
        // Starting at the cooldown lets the first frame's increment pass the strict > check, so a
        // teleport is ready at once.
        teleportTimer = teleportCooldown;
        ScoreScript.gameScore = 0;
        health = 5;
        // Starts the damage window as already expired, so the first contact costs health.
        damageTimer = damageTime * 3;
        flashTimer = 1.5f;
        flashCounter = 0;

        // With no "Settings" object in the scene, the shared flags fall back to these defaults.
        if (GameObject.Find("Settings") == null)
        {
            SettingsScript.easyMode = false;
            SettingsScript.aimAssist = false;
            SettingsScript.teleportLocator = true;
            SettingsScript.playingOnPhone = false;
        }

        if (SettingsScript.playingOnPhone)
        {
            // DeltaAngle never exceeds 180 in size, so a 180° limit snaps toward the target in
            // almost any direction, within 30 units.
            minSnapAngle = 180;
            maxSnapDistance = 30;
        }
    }

    // Update is called once per frame
    void Update()
    {
        DoMoving();
        DoAiming();
        DoTeleporting();
        DoFlashing();
    }

    private void DoMoving()
    {
        // With no gamepad, a non-zero on-screen joystick takes priority and returns early.
        // Otherwise keyboard input is used.
        if (Gamepad.all.Count == 0 ) 
        {
            moveDirection = new Vector2(joystick.Horizontal, joystick.Vertical);
            if (moveDirection != Vector2.zero)
            {
                // SmoothDamp eases toward the input over about moveIntegration seconds instead of
                // jumping to it.
                proposedPosition = Vector3.SmoothDamp(proposedPosition, moveDirection, ref smoothInputVelocity, moveIntegration);
                transform.position += proposedPosition * (Time.deltaTime * moveSpeed);
                return;
            }
            // If the keyboard input is also zero, the smoothing below decays toward zero, so the
            // player slows to a stop.
            moveDirection = playerKeyboardMovement.ReadValue<Vector2>();
        }
        else {moveDirection = new Vector2(playerGamepadMovementX.ReadValue<float>(), playerGamepadMovementY.ReadValue<float>());}

        proposedPosition = Vector3.SmoothDamp(proposedPosition, moveDirection, ref smoothInputVelocity, moveIntegration);

        // Example: settled input (1,0), moveSpeed 5 and deltaTime 0.02 give 0.1 units per frame.
        transform.position += proposedPosition * (Time.deltaTime * moveSpeed);
    }

    private void DoAiming()
    {
        if (Gamepad.all.Count == 0)
        {
            mousePos = Camera.main.ScreenToWorldPoint(Mouse.current.position.ReadValue());
            positionToMouse = mousePos - transform.position;
        }
        else
        {
            positionToMouse = new Vector2(playerGamepadLookX.ReadValue<float>(), playerGamepadLookY.ReadValue<float>());
            print(positionToMouse);
            // A released stick keeps the last facing. Small deflections are used for this frame
            // but are not stored.
            if (positionToMouse == Vector3.zero)
            {
                positionToMouse = lastMousePos;
            }
            else if (positionToMouse.magnitude > 0.175f)
            {
                    lastMousePos = positionToMouse;
            }
                
            // Only the direction matters for the angle. A zero vector stays zero, and Atan2(0,0)
            // then gives 0°.
            positionToMouse.Normalize();
        }
        rotationToMouse = Mathf.Atan2(positionToMouse.y, positionToMouse.x) * Mathf.Rad2Deg;
        // Maps Atan2's -180..180 range onto 0..360. For example, -90 becomes 270.
        rotationToMouse = (rotationToMouse + 360) % 360;
        
        if (SettingsScript.aimAssist)
        {
            DoEnemyTargetting();
            if (minEnemyTransform != null)
            {
                positionToEnemy = minEnemyTransform.position - transform.position;

                rotationToEnemy = Mathf.Atan2(positionToEnemy.y, positionToEnemy.x) * Mathf.Rad2Deg;
                rotationToEnemy = (rotationToEnemy + 360) % 360;

                print(Mathf.Abs(Mathf.DeltaAngle(rotationToMouse, rotationToEnemy)));
                print(minSnapAngle);
                print(minEnemyDistance);
                print(maxSnapDistance);
                
                // Snaps to the nearest weakspot only if the shortest angular gap is below
                // minSnapAngle and the target is within maxSnapDistance. For example, 350° and 10°
                // differ by 20°.
                if (Mathf.Abs(Mathf.DeltaAngle(rotationToMouse, rotationToEnemy)) < minSnapAngle && minEnemyDistance < maxSnapDistance) {idealRotation = rotationToEnemy;}
                else {idealRotation = rotationToMouse;}
            }
            else {idealRotation = rotationToMouse;}
        }
        else {idealRotation = Mathf.Atan2(positionToMouse.y, positionToMouse.x) * Mathf.Rad2Deg;}
        
        // Subtracting 90 turns the object's local up axis toward the target. For example, 0°
        // (along +X) becomes a Z rotation of -90.
        transform.rotation = Quaternion.Euler(0, 0, idealRotation - 90);
    }

    private void DoEnemyTargetting()
    {
        // Searches the scene for every weakspot each frame.
        GameObject[] enemiesDetected = GameObject.FindGameObjectsWithTag("Enemy Weakspot");
        // Only the distance is reset, not minEnemyTransform. When nothing is found the distance
        // stays Infinity, so the snap distance test fails.
        minEnemyDistance = Mathf.Infinity;
        foreach (GameObject currentEnemy in enemiesDetected)
        {
            currentEnemyDistance = Vector3.Distance(currentEnemy.transform.position, transform.position);
            // A later candidate must be at least 0.05 units closer to replace the current one, so
            // near-ties keep the earlier match.
            if (currentEnemyDistance + 0.05f < minEnemyDistance) 
            {
                minEnemyTransform = currentEnemy.transform;
                minEnemyDistance = currentEnemyDistance;
            }
        }
    }

    private void DoTeleporting()
    {
        teleportTimer += Time.deltaTime;
        // The indicator is white only while the cooldown is running and the locator setting is on.
        // It is transparent once a teleport is ready.
        if (teleportTimer > teleportCooldown) {teleportIndicatorRenderer.color = new Color(0, 0, 0, 0);}
        else if (SettingsScript.teleportLocator) {teleportIndicatorRenderer.color = Color.white;}

        if ((playerTeleport.ReadValue<float>() > 0 || teleportButtonDown) && teleportTimer > teleportCooldown)
        {
            // Uses the unsmoothed input direction at unit length. With no input the direction is
            // zero, so the position does not change but the cooldown still restarts.
            teleportDirection = moveDirection.normalized;
            if (playerLongTeleport.ReadValue<float>() > 0)
            {
                teleportDirection *= longTeleportDistanceMult;
                // Example: cooldown 1 and multiplier 3 give a timer of -2, so the next teleport
                // waits 3 seconds instead of 1.
                teleportTimer = (-teleportCooldown * longTeleportCooldownMult) + teleportCooldown;
            }
            else {teleportTimer = 0;}
            transform.position += teleportDirection;    

            // Clearing both flags makes one button press give exactly one teleport.
            teleportButtonDown = false;
            longTeleportButtonDown = false;
        }

        else if (longTeleportButtonDown && SettingsScript.playingOnPhone && teleportTimer > teleportCooldown)
        {
            teleportDirection = moveDirection.normalized;
            teleportDirection *= longTeleportDistanceMult;
            teleportTimer = (-teleportCooldown * longTeleportCooldownMult) + teleportCooldown;
            transform.position += teleportDirection;    

            teleportButtonDown = false;
            longTeleportButtonDown = false;
        }
        
        
    }

    private void DoFlashing()
    {
        // Tints the sprites translucent while the timer is between 0 and damageTime, for up to
        // three blinks, and only after the first 3 seconds of game time.
        if (flashTimer > 0 && flashTimer < damageTime && flashCounter < 3 && SettingsScript.gameTimer > 3)
        {
            FlashWhite();
        }
        else if (flashTimer > damageTime)
        {
            // With damageTime 0.5, each cycle is normal from -0.25 to 0, translucent from 0 to
            // 0.5, then resets here, about 0.75 s in all.
            ReturnColour();
            flashCounter++;
            flashTimer = -damageTime/2;
        }
        // Both timers advance after the checks, so changes take effect on the next frame.
        damageTimer += Time.deltaTime;
        flashTimer += Time.deltaTime;
    }

    private void FlashWhite()
    {
        spriteRenderer.material.color = new Color(1, 1, 1, 0.33f);
        swordRenderer.material.color = new Color(1, 1, 1, 0.33f);
    }

    private void ReturnColour ()
    {
        spriteRenderer.material.color = Color.white;
        swordRenderer.material.color = Color.white;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Enemy Bullet")
        {
            // With damageTime 0.5, hits closer together than 1.5 s are ignored. Resetting
            // flashCounter restarts the three blinks.
            if (damageTimer >= damageTime * 3)
            {
                damageTimer = 0;
                flashCounter = 0;
                health--;
            }
            // Checked even when a hit is ignored. Health is clamped to 0 and the cursor is shown
            // before the end menu loads.
            if (health < 1) 
            {
                health = 0;
                Cursor.visible = true;
                SceneManager.LoadScene("EndMenu");
            }   
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Health")
        {
            // Health is capped at 5, but the pickup is destroyed even at full health.
            if (health < 5)
            {
                health++;
            }
            Destroy(collision.gameObject);
        }
    }

    /// <summary>
    /// Called by the on-screen teleport button. DoTeleporting uses the flag up.
    /// </summary>
    public void TeleportButtonPressed()
    {
        teleportButtonDown = true;
    }

    /// <summary>
    /// Phone long-teleport button. Used by the second branch in DoTeleporting.
    /// </summary>
    public void LongTeleportButtonPressed()
    {
        longTeleportButtonDown = true;
    }
}
