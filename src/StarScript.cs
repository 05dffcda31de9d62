/*
 * Shows the assigned sprite at Start only when easy mode or aim assist is on.
 */
using UnityEngine;

public class StarScript : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    void Start()
    {
        if (SettingsScript.easyMode || SettingsScript.aimAssist) {spriteRenderer.enabled = true;}
        else{spriteRenderer.enabled = false;}
    }
}
