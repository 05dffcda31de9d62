/*
 * Holds game options as statics read by every script and counts the seconds since Start or the
 * last new game.
 */
using UnityEngine;

public class SettingsScript : MonoBehaviour
{
    public static bool teleportLocator;
    public static bool easyMode;
    public static bool aimAssist;
    public static float gameTimer;
    public static bool playingOnPhone;
    [SerializeField] private bool amIPlayingOnPhone;
    private static SettingsScript instance;
    void Awake()
    {
        // The newest instance replaces the older one.
        if (instance != null) Destroy(instance.gameObject);
        instance = this;
        DontDestroyOnLoad(this.gameObject);
        // Each Awake turns these three options back on, overwriting menu choices.
        easyMode = true;
        teleportLocator = true;
        aimAssist = true;
        // The phone flag comes from this object's inspector setting.
        playingOnPhone = amIPlayingOnPhone;
    }
    void Start()
    {
        gameTimer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        gameTimer += Time.deltaTime;
    }
}
