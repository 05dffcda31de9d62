/*
 * Keeps one persistent instance and, while in MainGame, copies the sword's static score into
 * gameScore each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScoreScript : MonoBehaviour
{
    public static int gameScore;
    Scene scene;
    private static ScoreScript instance;
    void Awake()
    {
        // The older instance is destroyed and the newest one is kept.
        if (instance != null) Destroy(instance.gameObject);
        instance = this;
        DontDestroyOnLoad(this.gameObject);
    }
    void Start()
    {
        // Read once, so this instance keeps the scene name from when it started.
        scene = SceneManager.GetActiveScene();
    }

    // Update is called once per frame
    void Update()
    {
        if (scene.name == "MainGame")
        {
            gameScore = SwordScript.swordScore;
        }
    }
}
