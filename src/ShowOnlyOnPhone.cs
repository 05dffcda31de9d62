/*
 * Deactivates its object in Awake unless the shared phone flag is set.
 */
using UnityEngine;

public class ShowOnlyOnPhone : MonoBehaviour
{
    void Awake()
    {
        gameObject.SetActive(SettingsScript.playingOnPhone);
    }
}
